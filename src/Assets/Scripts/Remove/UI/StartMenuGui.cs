/*
 * Draws and drives the title menu: a grid of player-count buttons, a game-mode dialog, and option,
 * setting, info, exit and notification dialogs. Choosing a game saves the player count and mode to
 * PlayerPrefs and loads the game scene. Input arrives either as clicks in OnGUI or as keypad-style
 * codes (8 up, 2 down, 4 left, 6 right, 5 center) passed to KeyActionUp and KeyActionDown. Those
 * move a shared focusedControl tag, which every drawing method reads to pick a focused style. Most
 * state is static, so it survives scene reloads; actions needing a coroutine are flagged there and
 * started on the next Update. Awake must run first because it sets the platform flags, the virtual
 * screen size and the label arrays that OnGUI indexes. A separate path registers the device for
 * push notifications through JSON POST requests, keeps the device ID and silenced setting in
 * PlayerPrefs, and logs each step to a buffer shown in a debug window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Text;
using System;
using Boo.Lang;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

/// <summary>
/// [ExecuteInEditMode] makes Awake, Update and OnGUI also run in the editor, so the menu layout is
/// drawn without entering play mode.
/// </summary>
[Serializable]
[ExecuteInEditMode]
public class StartMenuGui : MonoBehaviour {
	/// <summary>
	/// Applied in OnGUI; custom styles such as NormalButton, FocusedNormalButton and PlayersButton
	/// are looked up by name from this skin.
	/// </summary>
	public GUISkin gSkin;
	/// <summary>
	/// Indexed by langIdx, so it needs an entry for each index Awake can set, 0 to 2.
	/// </summary>
	public Texture[] TextureMainTitle;
	/// <summary>
	/// Also indexed by langIdx, like TextureMainTitle.
	/// </summary>
	public Texture[] TextureGoWeb;
	/// <summary>
	/// Icon of the PL0 button that opens the setting window.
	/// </summary>
	public Texture TextureInfo;
	public Texture TexutureLanking;

	/// <summary>
	/// One label per button PL1 to PL6; the Japanese set is chosen by bJapanese alone, so Korean
	/// uses the English labels here.
	/// </summary>
	private string[] StringPlayers;
	private string[] StringPlayersJp;
	/// <summary>
	/// Three-entry arrays indexed by langIdx: English, Japanese, then English again for the Korean
	/// index.
	/// </summary>
	private string[] strOriginalGame;
	private string[] strBackToTitle;
	private string[] strStageGame;
	/// <summary>
	/// Device model strings that force the landscape layout; Awake compares each one with
	/// PluginSupport.ModelString().
	/// </summary>
	private string[] strModelLandscape;
	/// <summary>
	/// Credit text for the info window; Start picks the resource by platform.
	/// </summary>
	private TextAsset InfoText;

	private const string ACCESS_KEY = "YOUR_ACCESS_KEY";
	/// <summary>
	/// Base address of the notification API; PostRequest and gcmReadMessage append the endpoint
	/// name to it.
	/// </summary>
	[System.NonSerialized]	public static string API_URL = "https://balance.melmerel.jp/api/v1/";
	
	/// <summary>
	/// Set when a game scene load starts; OnGUI then draws a loading label instead of the menu
	/// buttons.
	/// </summary>
	[System.NonSerialized]	public static bool isLoading = false;
	[System.NonSerialized]	public static bool bJapanese = false;
	[System.NonSerialized]	public static bool bKorean = false;
	/// <summary>
	/// 0 by default, 1 for Japanese, 2 for Korean; indexes the three-entry label arrays and the
	/// title textures.
	/// </summary>
	[System.NonSerialized]	public static int langIdx = 0;
	/// <summary>
	/// Chosen in Awake from the device model or activity; switches the virtual screen to 1280 by
	/// 720 and every layout branch to landscape.
	/// </summary>
	[System.NonSerialized]	public static bool bLandscape = false;
	[System.NonSerialized]	public static bool bSTB = false;
	[System.NonSerialized]	public static bool bSTS = false;
	[System.NonSerialized]	public static bool b4au = false;
	[System.NonSerialized]	public static bool bGoogle = false;
	[System.NonSerialized]	public static bool bEnableGooglePlay = false;
	[System.NonSerialized]	public static bool biOS = false;
	[System.NonSerialized]	public static bool bAndroid = false;
	/// <summary>
	/// Set only for bValviliaSTB, after which Awake clears the held-key state.
	/// </summary>
	[System.NonSerialized]	public static bool bGrabMode = false;
	/// <summary>
	/// Direction held for scrolling, 8 up or 2 down; set by KeyActionDown and read in Update while
	/// bKeyPressing is true.
	/// </summary>
	[System.NonSerialized]	public static int nDirectionKeyEvent = 0;
	[System.NonSerialized]	public static bool bKeyPressing = false;
	
	[System.NonSerialized]	public static bool bValviliaSTB = false;
	[System.NonSerialized]	public static bool bShowAd = false;
	/// <summary>
	/// Static, so it survives a scene load; when the menu is entered again, Awake resumes the
	/// suspended banner instead of initialising a new one.
	/// </summary>
	[System.NonSerialized]	public static bool bSuspendedAd = false;

	[System.NonSerialized]	public static bool showInfo = false;
	[System.NonSerialized]	public static Vector2 scrollPosition;

	/// <summary>
	/// Overlay flags: OnGUI draws a modal window for each flag that is set, and Escape in Update
	/// closes them one layer at a time in a fixed order.
	/// </summary>
	[System.NonSerialized]	public static bool bShowGameSelectWindow = false;
	[System.NonSerialized]	public static bool bShowOptionWindow = false;
	[System.NonSerialized]	public static bool bQueryJumpDialog = false;
	[System.NonSerialized]	public static bool bQueryExitDialog = false;

	/// <summary>
	/// Virtual resolution that every GUI coordinate uses; OnGUI scales it to the real screen
	/// through GUI.matrix. It is 640 by 960 portrait unless Awake switches to landscape.
	/// </summary>
	[System.NonSerialized]	public static float SCREEN_WIDTH = 640.0f;
	[System.NonSerialized]	public static float SCREEN_HEIGHT = 960.0f;
	/// <summary>
	/// Focus tag restored when the exit dialog is dismissed.
	/// </summary>
	[System.NonSerialized]	public static string previousFocusedControl = "PL1";
	/// <summary>
	/// Keyboard focus as a three-character tag. It holds a two-letter screen prefix (PL main menu,
	/// OP option, EX exit, GM game select, SW setting, QN notification question, IN info) and one
	/// index character, where A stands for 10.
	/// </summary>
	[System.NonSerialized]	public static string focusedControl =  "PL1";
	/// <summary>
	/// Height of main-menu buttons in virtual pixels; calcButtonTop also uses it as the row pitch.
	/// </summary>
	private float buttonHeight = 85;
	/// <summary>
	/// Info text scroll speed in virtual pixels per second while a direction key is held.
	/// </summary>
	private float scrollUnitBySecond = 500;
	/// <summary>
	/// Last device orientation handled by AdjustOrientation; Update compares against it so it
	/// reacts only to changes.
	/// </summary>
	private DeviceOrientation orientation;

	// GameCenter
	[System.NonSerialized] public static bool bUseGameCenter = false;

	[System.NonSerialized] public static bool bEnableWindow = false;

	/// <summary>
	/// Set on a center key press and required on release, so a release whose press came before this
	/// menu appeared triggers nothing.
	/// </summary>
	private bool bPressedCenter = false;

	// GCM
	[System.NonSerialized] public static bool bEnableDebugWindow = false;
	[System.NonSerialized] public static bool bShowDebugWindow = false;
	[System.NonSerialized] public static bool bShowSettingWindow = false;

	/// <summary>
	/// Server-assigned ID, 0 while unregistered; CreateJsonRequest builds no request other than
	/// register_device without it.
	/// </summary>
	[System.NonSerialized] public static int gcm_deviceID = 0;
	/// <summary>
	/// -1 means unknown and triggers the notification question, 0 means notifications are allowed,
	/// 1 means silenced; persisted in PlayerPrefs.
	/// </summary>
	[System.NonSerialized] public static int gcm_silenced = -1;
	/// <summary>
	/// Set by the static KeyActionUp, which cannot start coroutines; Update sees it and calls
	/// ToggleSilenced.
	/// </summary>
	[System.NonSerialized] public static bool bToggleSilenced = false;
	[System.NonSerialized] public static int nDeviceTokenStatus = 0;
	/// <summary>
	/// -1 means nothing is pending; 0 or 1 is sent by SetSilenced on the next Update and then reset
	/// to -1.
	/// </summary>
	[System.NonSerialized] public static int nSetSilenced = -1;

	[System.NonSerialized] public static string apn_deviceToken;
	/// <summary>
	/// Body of the last successful request. It stays null after a failure or when no request was
	/// sent, which the coroutines below treat as failure.
	/// </summary>
	[System.NonSerialized] public static string gcm_response = null;

	[System.NonSerialized] public static bool bEnableNetworkConnection = false;

	[System.NonSerialized] public static bool bQueryNotificationDialog = false;

	// Debug Log
	[System.NonSerialized] public static bool bFirst = true;
	/// <summary>
	/// Filled by P and shown in the debug window; each request clears it first.
	/// </summary>
	[System.NonSerialized] public static string m_log = string.Empty;

	// Network
	[System.NonSerialized] public static bool bEnableNetworkWindow = false;

	// Achievement
	[System.NonSerialized] public static bool bGPGAuthenticated = false;

	/// <summary>
	/// Runs on every load of the menu scene. Static fields keep their values across loads, so each
	/// flag is reassigned here, and a banner left suspended by a game is resumed rather than
	/// created again.
	/// </summary>
	public void Awake() {
		bEnableNetworkConnection = (Application.internetReachability != NetworkReachability.NotReachable);
		bEnableWindow = true;
		
		// Strings
		isLoading = false;
		StringPlayers = (string[])(new UnityScript.Lang.Array(new object[] {"1 Player","2 Players","3 Players","4 Players","5 Players","6 Players"})).ToBuiltin(typeof(System.String));
		StringPlayersJp = (string[])(new UnityScript.Lang.Array(new object[] {"１人プレイ","２人プレイ","３人プレイ","４人プレイ","５人プレイ","６人プレイ"})).ToBuiltin(typeof(System.String));
		strOriginalGame = (string[])(new UnityScript.Lang.Array(new object[] {"Standard Mode","オリジナルゲーム", "Standard Mode"})).ToBuiltin(typeof(System.String));
		strStageGame = (string[])(new UnityScript.Lang.Array(new object[] {"Stage Mode","ステージゲーム", "Stage Mode"})).ToBuiltin(typeof(System.String));
		strBackToTitle = (string[])(new UnityScript.Lang.Array(new object[] {"Back to title","タイトルに戻る", "Back to title"})).ToBuiltin(typeof(System.String));

		strModelLandscape = (string[])(new UnityScript.Lang.Array(new object[]{ "SmartTVStick"})).ToBuiltin(typeof(System.String));

		biOS = Application.platform == RuntimePlatform.IPhonePlayer;
		bAndroid = Application.platform == RuntimePlatform.Android;
		// The store flavour is detected by comparing the activity name that PluginSupport reports.
		bGoogle = PluginSupport.GetActivityName() == "BalanceActivity";
		b4au = PluginSupport.GetActivityName() == "AuActivity";
		bValviliaSTB = PluginSupport.GetActivityName() == "ValviliaActivity";

		bJapanese = (Application.systemLanguage == SystemLanguage.Japanese);
		bKorean = (Application.systemLanguage == SystemLanguage.Korean);
		
		// Japanese wins if both flags were true; any other language leaves langIdx at its previous
		// value, which is 0 on first load.
		if (bJapanese) {
			langIdx = 1;
		} else if (bKorean) {
			langIdx = 2;
		}
		
		string strModel = PluginSupport.ModelString();
		bSTB = strModel == "SMARTTVBOX";
		bSTS = strModel == "SmartTVStick";

		// SMARTTVBOX is always landscape; other models are landscape only when listed in
		// strModelLandscape.
		if (bSTB) {
			bLandscape = true;
			
		} else {
			for (int i = 0; i < strModelLandscape.Length; i++) {
				if (strModelLandscape[i] == strModel) {
					bLandscape = true;
					break;
				}
			}
		}

		if (bValviliaSTB) {
			bLandscape = true;
			bGrabMode = true;
		}
		
		// Example: on the 1280 by 720 canvas, calcCenterRect(500, 160) lands at (390, 280).
		if (bLandscape) {
			SCREEN_WIDTH = 1280.0f;
			SCREEN_HEIGHT = 720.0f;
		}
		
		if (bGrabMode) {
			bKeyPressing = false;
			nDirectionKeyEvent = 0;
		}
		
		// && binds tighter than ||, so iOS always shows ads while the Android stores show them
		// only in portrait.
		bShowAd = biOS || (bGoogle || b4au) && !bLandscape;

		// bSuspendedAd is set whenever the menu starts a game with ads on, so the next visit
		// resumes the same banner.
		if (bShowAd) {
			if (bSuspendedAd) {
				AdBannerObserver.Resume();
				bSuspendedAd = false;
			} else {
				AdBannerObserver.Initialize();
			}
		}

		// Landscape with a banner has less vertical room, so rows shrink from 85 to 70.
		if (bShowAd && bLandscape) {
			buttonHeight = 70;
		}

		// Same condition as bShowAd, so the sign-in and leaderboard buttons PL7 and PL8 exist
		// exactly where ads are shown.
		bEnableGooglePlay = (bGoogle || b4au) && !bLandscape || biOS;

		// bFirst is static, so registration runs once per process even though Awake runs on every
		// return to the menu. Without a network it waits for a later Awake.
		if (bEnableNetworkConnection && bFirst) {
			bFirst = false;

			gcm_deviceID = PlayerPrefs.GetInt("gcm_deviceID", 0);
			gcm_silenced = PlayerPrefs.GetInt("gcm_silenced", -1);
			
			StartCoroutine(RegisterDevice());

			// -1 means the user was never asked, so the question dialog opens; Escape cannot
			// dismiss it.
			if (gcm_silenced == -1) bQueryNotificationDialog = true;
		}
	}
	
	/// <summary>
	/// Handles a released key given as a keypad digit string: 8 up, 2 down, 4 left, 6 right, 5
	/// center, and 9 is ignored. It splits focusedControl into a screen prefix and an item index.
	/// On 5 it runs the focused item; otherwise it moves and clamps the index and writes the new
	/// tag back. It does nothing once a scene load has cleared bEnableWindow.
	/// </summary>
	public static void KeyActionUp(string strIndex)
	{
		if (!bEnableWindow) return;
		// Any release ends the held-key scroll started by KeyActionDown.
		bKeyPressing = false;
		int numIndex = UnityBuiltins.parseInt(strIndex) ;
		if (numIndex == 9) return;

		// While the info window is open, only center acts here, closing it and focusing the gear
		// button; up and down scroll it through KeyActionDown and Update instead.
		if (showInfo) {
			if (numIndex == 5) {
				showInfo = false;
				focusedControl = "PL0";
			}
		} else {
			int nItemIndex = 0;
			// The tag holds one index character, so A encodes 10, the PLA button.
			if (focusedControl.Substring(2, 1) == "A") {
				nItemIndex = 10;
			} else {
				nItemIndex = UnityBuiltins.parseInt(focusedControl.Substring(2, 1));
			}

			if (focusedControl.Substring(0, 2) == "OP") {
				// Runs the option item, then returns focus to the option button PL9 and closes the
				// window, also for item 4.
				if (numIndex == 5) {
					switch (nItemIndex) {
					case 1:
						Application.OpenURL("http://melmerel.jp?app=balance");
						break;
					case 2:
						if (biOS) {
							Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=417869228&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software");
						} else if (bAndroid) {
							Application.OpenURL("https://market.android.com/details?id=jp.melmerel.BalanceG");
						}
						break;
					case 3:
						if (biOS) {
							Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=417869228&productType=C&pricingParameter=STDQ");
						} else if (bAndroid) {
							PluginSupport.SendMail();
						}
						break;
					case 4:
					default:
						break;
					}

					focusedControl = "PL9" ; // back to 'option'
					bShowOptionWindow = false;
				} else {
					switch (numIndex) {
					case 8:
						nItemIndex--;
						// With b4au only items 3 and 4 are reachable: up from OP3 gives 2, which
						// is skipped to 1 and then clamped back to 3; down from OP4 is clamped to
						// 4.
						if (nItemIndex == 2 && b4au) nItemIndex--;
						break;
					case 2:
						nItemIndex++;
						if (nItemIndex == 2 && b4au) nItemIndex++;
						break;
					}
					if (b4au) {
						if (nItemIndex < 3) nItemIndex = 3;
					} else {
						if (nItemIndex < 1) nItemIndex = 1;
					}
					if (nItemIndex > 4) nItemIndex = 4;
					focusedControl = "OP" + nItemIndex ;
				}
			} else if (focusedControl.Substring(0, 2) == "EX") {
				if (numIndex == 5) {
					// Item 1 quits; any other item restores the focus saved when the dialog
					// opened.
					if (nItemIndex == 1) {
						Application.Quit();
						bQueryExitDialog = false;
					} else if (nItemIndex == 2) {
						focusedControl = previousFocusedControl;
						bQueryExitDialog = false;
					} else {
						focusedControl = previousFocusedControl;
						bQueryExitDialog = false;						
					}
				} else {
					switch (numIndex) {
					case 8:
						nItemIndex--;
						break;
					case 2:
						nItemIndex++;
						break;
					}
					if (nItemIndex < 1) nItemIndex = 1;
					if (nItemIndex > 2) nItemIndex = 2;
					focusedControl = "EX" + nItemIndex ;
				}
			} else if (focusedControl.Substring(0, 2) == "GM") {
				if (numIndex == 5) {
					// Only the items that start a game suspend the banner; item 3 just closes the
					// dialog.
					if (bShowAd && (nItemIndex == 1 || nItemIndex == 2)) {
						AdBannerObserver.Suspend();
						bSuspendedAd = true;
					}
					if (nItemIndex == 1) {
						// Mode 0 is standard and mode 1 is stage, both for one player.
						PlayModeSelect(0); 
					} else if (nItemIndex == 2) {
						PlayModeSelect(1);
					}
					focusedControl = "PL1" ; // "1 Player" of Player Select
					bShowGameSelectWindow = false;					
				} else {
					switch (numIndex) {
					case 8:
						nItemIndex--;
						break;
					case 2:
						nItemIndex++;
						break;
					}
					if (nItemIndex < 1) nItemIndex = 1;
					if (nItemIndex > 3) nItemIndex = 3;
					focusedControl = "GM" + nItemIndex;
				}
			} else if (focusedControl.Substring(0, 2) == "SW") {
				if (numIndex == 5) {
					if (nItemIndex == 1) {
						// Deferred to Update, because this static method cannot start the request
						// coroutine.
						bToggleSilenced = true;
					} else if (nItemIndex == 2) {
						bShowSettingWindow = false;
						showInfo = true;
					} else if (nItemIndex == 3) {
						bShowSettingWindow = false;
						focusedControl = "PL0" ; // back to 'gear'
					}
				} else {
					switch (numIndex) {
					case 8:
						nItemIndex--;
						break;
					case 2:
						nItemIndex++;
						break;
					}
					if (nItemIndex < 1) nItemIndex = 1;
					if (nItemIndex > 3) nItemIndex = 3;
					focusedControl = "SW" + nItemIndex ;
				}
			} else if (focusedControl.Substring(0, 2) == "QN") {
				if (numIndex == 5) {
					if (nItemIndex == 1) {
						// 0 allows notifications and 1 silences them; Update sends the value
						// through SetSilenced.
						nSetSilenced = 0;
					} else if (nItemIndex == 2) {
						nSetSilenced = 1;
					}
					bQueryNotificationDialog = false;
					focusedControl = "PL1" ; // back to 'PL1'
				} else {
					switch (numIndex) {
					case 8:
						nItemIndex--;
						break;
					case 2:
						nItemIndex++;
						break;
					}
					if (nItemIndex < 1) nItemIndex = 1;
					if (nItemIndex > 2) nItemIndex = 2;
					focusedControl = "QN" + nItemIndex;
				}
			} else if (focusedControl.Substring(0, 2) == "PL") {
				// On center, PL0 opens settings, PL9 opens options and PLA opens the policy page,
				// each returning before any move. PL1 opens the game-select dialog, PL2 to PL6
				// start a game with that many players, and PL7 and PL8 do nothing here. Otherwise
				// execution falls through to the move switch, where 5 matches no case and the tag
				// is rewritten unchanged.
				if (numIndex == 5) {
					if (focusedControl.Substring(0, 2) == "PL") {
						if (nItemIndex == 0) {bShowSettingWindow = true; return;}
						if (nItemIndex == 9) {bShowOptionWindow = true; return;}
						if (nItemIndex == 10) {Application.OpenURL("http://img.au-market.com/mapi/policy/1059500000001"); return;}
						if (nItemIndex == 1) {
							bShowGameSelectWindow = true;
						} else if (nItemIndex != 7 && nItemIndex != 8) {
							if (bShowAd) {
								AdBannerObserver.Suspend();
								bSuspendedAd = true;
							}
							PlayersSelect(nItemIndex);
						}
					}
				}
				// The buttons form a two-column grid, so up and down change the index by 2 while
				// left and right change it by 1; above index 8, up moves by 1 only. Example: PL5
				// up gives 3; PL5 down gives 7, or 9 without the sign-in buttons; PL9 up gives 8,
				// or 6 without them.
				switch (numIndex) {
				case 8:	// UP
				case 4: // LEFT
					if (numIndex == 8 && nItemIndex < 9) nItemIndex--;
					nItemIndex--;
					// b4au bSTB/bSTS devices draw no PL9 button, so focus steps over it to PL8 or
					// PLA.
					if (b4au && (bSTB || bSTS) && nItemIndex == 9) nItemIndex--;
					if (!bEnableGooglePlay && (nItemIndex == 7 || nItemIndex == 8)) nItemIndex = 6;
					break;
				case 2: // DOWN
				case 6: // RIGHT
					if (numIndex == 2) nItemIndex++;
					nItemIndex++; // DOWN,RIGHT
					if (!bEnableGooglePlay && (nItemIndex == 7 || nItemIndex == 8)) nItemIndex = 9;
					if (b4au && (bSTB||bSTS)) {
						if (nItemIndex == 9) nItemIndex++;
					}
					break;
				}

				// The upper bound is 10 (PLA) only with b4au, otherwise 9; bValviliaSTB stops at
				// PL6 because only the player buttons are drawn there.
				if (nItemIndex < 0) nItemIndex = 0;
				if (b4au) {
					if (nItemIndex > 10) nItemIndex = 10;
				} else {
					if (nItemIndex > 9) nItemIndex = 9;
				}

				if (bValviliaSTB) {
					if (nItemIndex > 6) nItemIndex = 6;
				}

				// 10 is written as A to keep the tag three characters long.
				if (nItemIndex == 10) {
					focusedControl = "PLA";
				} else {
					focusedControl = "PL" + nItemIndex ;
				}
			}
		}
	}
	
	/// <summary>
	/// Records the first up or down press as the held direction for Update's info scrolling. Later
	/// presses are ignored until KeyActionUp clears bKeyPressing, and left, right and center are
	/// never recorded.
	/// </summary>
	public static void KeyActionDown(string strIndex)
	{
		int numIndex = UnityBuiltins.parseInt(strIndex) ;

		if (!bKeyPressing) {
			switch (numIndex) {
			case 8: case 2: nDirectionKeyEvent = numIndex; bKeyPressing = true; break;
			}
		}
	}

	public void Update() {
		// Re-applies the screen orientation only when the device orientation differs from the last
		// one handled.
		if (orientation != Input.deviceOrientation) AdjustOrientation();

		// Scrolling is time-based: at 60 frames per second each frame moves 500/60, about 8.3
		// virtual pixels.
		if (showInfo && bKeyPressing) {
			switch (nDirectionKeyEvent) {
			case 8:
				scrollPosition.y -= Time.deltaTime * scrollUnitBySecond;
				break;
			case 2:
				scrollPosition.y += Time.deltaTime * scrollUnitBySecond;
				break;
			}
		}
		
		// Escape closes the topmost overlay in this order and returns, so one press closes one
		// layer. With nothing open it toggles the exit dialog, saving the focus tag and later
		// restoring it. The notification question cannot be dismissed this way.
		if (Input.GetKeyUp(KeyCode.Escape)) { // stopApp
			if (bQueryNotificationDialog) return;
			if (showInfo) {
				showInfo = false ;
				focusedControl = "PL0";
				return;
			}
			if (bShowSettingWindow) {
				bShowSettingWindow = false;
				focusedControl = "PL0";
				return;
			}
			if (bShowGameSelectWindow) {
				bShowGameSelectWindow = false;
				focusedControl = "PL1";
				return;
			}
			if (bShowOptionWindow) {
				bShowOptionWindow = false;
				focusedControl = "PL9";
				return;
			}
			if (bShowDebugWindow) {
				bShowDebugWindow = false;
				focusedControl = "PL1";
				return;
			}
			if (bQueryJumpDialog) {
				bQueryJumpDialog = false;
				return;
			}
			if (!bQueryExitDialog) {
				previousFocusedControl = focusedControl;
				bQueryExitDialog = true;
			} else {
				focusedControl = previousFocusedControl;
				bQueryExitDialog = false;
			}
		}

		// Up and down are skipped while the info window is open; OnGUI forwards them from its own
		// key events then.
		if (!showInfo) {
			if (Input.GetKeyUp(KeyCode.UpArrow)) {
				KeyActionUp("8");
			} else if (Input.GetKeyUp(KeyCode.DownArrow)) {
				KeyActionUp("2");
			}
		}
		if (Input.GetKeyUp(KeyCode.LeftArrow)) {
			KeyActionUp("4");
		} else if (Input.GetKeyUp(KeyCode.RightArrow)) {
			KeyActionUp("6");
		} else if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.JoystickButton0)) {
			if (bPressedCenter) KeyActionUp("5");
			bPressedCenter = false;
		}

		if (!showInfo) {
			if (Input.GetKeyDown(KeyCode.UpArrow)) {
				KeyActionDown("8");
			} else if (Input.GetKeyDown(KeyCode.DownArrow)) {
				KeyActionDown("2");
			}
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			KeyActionDown("4");
		} else if (Input.GetKeyDown(KeyCode.RightArrow)) {
			KeyActionDown("6");
		} else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0)) {
			bPressedCenter = true;
		}

		// Menu or Tab opens the debug window only when debug mode is enabled.
		if (bEnableDebugWindow) {
			if (Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(KeyCode.Tab)) {
				bShowDebugWindow = true;
			}
		}

		// Runs requests queued by static code or by the notification dialog; both helpers reset
		// their flag.
		if (bToggleSilenced) ToggleSilenced();
		if (nSetSilenced != -1) SetSilenced();
	}
	
	/// <summary>
	/// Runs after Awake, so bAndroid is already set when the credit resource is chosen.
	/// </summary>
	public void Start() {
		AdjustOrientation();
		if (bAndroid) {
			InfoText = Resources.Load("InfoAndroid") as TextAsset ;
		} else {
			InfoText = Resources.Load("Info") as TextAsset ;
		}
	}

	/// <summary>
	/// On Android the orientation is fixed from bLandscape. Elsewhere it follows the device only
	/// between the two portrait orientations; any other device orientation is recorded but leaves
	/// the screen unchanged.
	/// </summary>
	public void AdjustOrientation() {
		if (bAndroid) {
			if (bLandscape) {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			} else {
				Screen.orientation = ScreenOrientation.Portrait;
			}
		} else {
			orientation = Input.deviceOrientation;
			switch (orientation) {
			case DeviceOrientation.Portrait:
				if (Screen.orientation != ScreenOrientation.Portrait) Screen.orientation = ScreenOrientation.Portrait;
				break;
			case DeviceOrientation.PortraitUpsideDown:
				if (Screen.orientation != ScreenOrientation.PortraitUpsideDown) Screen.orientation = ScreenOrientation.PortraitUpsideDown;
				break;
			}
		}
	}
	
	/// <summary>
	/// X position of a grid button: even indices go in the left column and odd ones in the right,
	/// 300 apart. Example at 640 wide: index 0 gives 320 - 290 = 30 and index 1 gives 330. bSTB and
	/// bValviliaSTB shift the grid 280 further left, and index 6 is moved 80 right.
	/// </summary>
	public int calcButtonLeft(double index) {
		int value = 0;
		if (bLandscape) {
			if (bSTB || bValviliaSTB) {
				value = (int)(SCREEN_WIDTH / 2 - 570 + index % 2 * 300);
			} else {
				value = (int)(SCREEN_WIDTH / 2 - 290 + index % 2 * 300);
			}
		} else {
			value = (int)(SCREEN_WIDTH / 2 - 290 + index % 2 * 300);
		}

		if (index == 6) value += 80;
		return value;
	}
	/// <summary>
	/// Y position of a grid button; the row is index / 2 truncated, so indices 0 and 1 share a row.
	/// Example in portrait with no ad and not iOS: index 3 is row 1, giving 170 + 1 * (85 + 30) +
	/// 30 = 315. Ads push portrait rows down 120 and landscape rows down 40; iOS lifts portrait
	/// rows 70, plus 30 more from index 8.
	/// </summary>
	public int calcButtonTop(double index) {
		int rIndex = (int)(index / 2);
		int value = 0;

		if (bLandscape) {
			value = (int)(180 + rIndex * (buttonHeight + 15));
			if (bShowAd) value += 40;
		} else {
			value = (int)(170 + rIndex * (buttonHeight + 30));
			if (bShowAd) value += 120;

			value += 30;
			if (biOS) {
				value -= 70;
				if (index >= 8) value -= 30;
			}
		}
		return value;
	}
	
	/// <summary>
	/// Example: 500 by 160 on the 640 by 960 canvas gives (70, 400).
	/// </summary>
	public Rect calcCenterRect(int width, int height) {
		return new Rect((SCREEN_WIDTH - width) / 2, (SCREEN_HEIGHT - height) / 2, width, height);
	}

	/// <summary>
	/// Stores the sign-in result, which selects the sign-in or sign-out style of the PL7 button.
	/// </summary>
	public void OnGPGAuthenticated(bool bAuthenticated) {
		bGPGAuthenticated = bAuthenticated;
	}
	
	/// <summary>
	/// Immediate-mode GUI that draws the title, the button grid and every open modal window, and
	/// handles clicks in the same pass, since GUI.Button returns true on the click. Focus only
	/// changes the style name, so the tags compared here must match those KeyActionUp produces.
	/// </summary>
	public void OnGUI() {
		if(gSkin) {
			GUI.skin = gSkin;
			// Scales virtual coordinates to the screen; for example, a 1080 pixel wide screen on
			// the 640 canvas scales x by 1.6875.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,
				new Vector3((float)Screen.width / SCREEN_WIDTH, (float)Screen.height / SCREEN_HEIGHT, (float)1));
		} else {
			Debug.Log("StartMenuGUI:GUI Skin object missing");
		}

		if (bEnableNetworkWindow) {
			if (GUI.Button(new Rect(0, (!bShowAd) ? 5 : 100, buttonHeight, buttonHeight), "N")) {
				if (bShowAd) {
					AdBannerObserver.Suspend();
					bSuspendedAd = true;
				}
				SceneManager.LoadScene("NetStart");
			}
		}

		// Start Menu
		if(bLandscape) {
			GUI.DrawTexture(new Rect(SCREEN_WIDTH / 8, !bShowAd ? 40 : 100, SCREEN_WIDTH / 8 * 6, 100), TextureMainTitle[langIdx], ScaleMode.ScaleToFit) ;
			GUI.Label(new Rect(SCREEN_WIDTH / 2 + 200, !bShowAd ? 135 : 190 ,300, 20), PluginSupport.VersionString(), GUI.skin.GetStyle("version")) ;
		} else if (bShowAd) {
			GUI.DrawTexture(new Rect(SCREEN_WIDTH / 8 - 30, SCREEN_HEIGHT / 10 * 0.5f + 80, SCREEN_WIDTH / 8 * 6, SCREEN_HEIGHT / 10 ), TextureMainTitle[langIdx], ScaleMode.ScaleToFit) ;
			GUI.Label(new Rect(SCREEN_WIDTH - 200 - 30, SCREEN_HEIGHT/10 * 1.5f-15 + 80, 200, SCREEN_HEIGHT / 20), PluginSupport.VersionString(), (GUI.skin.GetStyle("version"))) ;
		} else {
			GUI.DrawTexture(new Rect(SCREEN_WIDTH/8, SCREEN_HEIGHT/10 * 0.5f, SCREEN_WIDTH /8*6, SCREEN_HEIGHT / 10), TextureMainTitle[langIdx], ScaleMode.ScaleToFit) ;
			GUI.Label(new Rect(SCREEN_WIDTH - 200, SCREEN_HEIGHT/10 * 1.5f-15 ,200, SCREEN_HEIGHT / 20), PluginSupport.VersionString(), (GUI.skin.GetStyle("version"))) ;
		}

		// While loading, no menu button is drawn, so no second scene load can start from a click.
		if(isLoading)
			MainScript.ShadowText(new Rect(0, SCREEN_HEIGHT/10*4, SCREEN_WIDTH, SCREEN_HEIGHT/10 ), "Loading..." , GUI.skin.GetStyle("huiGray"), GUI.skin.GetStyle("huiWhite")) ;
		else {
			
			// UI Contros Check by focusedControl of Tag
			string focusedTag = null ;
			string focusedStyle = null;
			
			focusedTag = "PL0" ;
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
			if (bLandscape) {
				if(GUI.Button( new Rect(SCREEN_WIDTH - buttonHeight - 5, (!bShowAd) ? 5 : 100, buttonHeight, buttonHeight), TextureInfo,
				              GUI.skin.GetStyle(focusedStyle))) {
					bShowSettingWindow = true;
				}
			} else if (bShowAd) {
				if(GUI.Button( new Rect(SCREEN_WIDTH / 10 * 9 - 5, 130, SCREEN_WIDTH / 10, SCREEN_WIDTH / 10), TextureInfo,
				              GUI.skin.GetStyle(focusedStyle))) {
					bShowSettingWindow = true;
				}
			} else {
				if(GUI.Button( new Rect(SCREEN_WIDTH / 10 * 9 - 5, 5, SCREEN_WIDTH / 10, SCREEN_WIDTH / 10), TextureInfo,
				              GUI.skin.GetStyle(focusedStyle))) {
					bShowSettingWindow = true;
				}
			}
			if( biOS && bEnableDebugWindow) {
				if(GUI.Button(new Rect(SCREEN_WIDTH / 10 * 9 - 5, 135 + buttonHeight, SCREEN_WIDTH / 10, buttonHeight), "D",
				              GUI.skin.GetStyle(focusedStyle))) {
					bShowDebugWindow = true;
				}
			}
			
			// 1P -  6P Buttons Selection Menu
			for (double index = 0; index < 6; index++) {
				focusedTag = "PL" + (index + 1) ;
				focusedStyle = (focusedTag == focusedControl) ? "FocusedPlayersButton": "PlayersButton";
				if(GUI.Button( new Rect(calcButtonLeft(index), calcButtonTop(index), 280, buttonHeight),
				              (!bJapanese) ? this.StringPlayers[(int)index] : this.StringPlayersJp[(int)index],
				              GUI.skin.GetStyle(focusedStyle)))
				{
					focusedControl = focusedTag;
					// PL1 asks for the mode first; other counts start the game at once in mode 0.
					if (index == 0) {
						bShowGameSelectWindow = true;
					} else {
						if (bShowAd) {
							AdBannerObserver.Suspend();
							bSuspendedAd = true;
						}
						PlayersSelect((int)(index + 1));
					}
				}
			}

			// Login to Leaderboard
			if (bEnableGooglePlay) {
				focusedTag = "PL7";
				focusedStyle = (bGPGAuthenticated == false) ? "BtnGoogleSignIn" : "BtnGoogleSignOut" ;
				if (focusedControl == focusedTag) focusedStyle = "Focused" + focusedStyle;

				// On iOS the sign-in row sits two indices, one row, lower.
				int nOffset = (biOS) ? 2 : 0;

				if(GUI.Button( new Rect(calcButtonLeft(6), calcButtonTop(6+nOffset), 200, 50), string.Empty,
				              GUI.skin.GetStyle(focusedStyle)))
				{
					// SendMessage invokes OnSignIn on the components of this game object.
					GetComponent("GPGScript").SendMessage("OnSignIn");
				}

				focusedTag = "PL8";
				focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
				if(GUI.Button( new Rect(calcButtonLeft(7), calcButtonTop(7+nOffset), 200, 50), 
				              (bJapanese) ? "ランキング" : "LeaderBoard", GUI.skin.GetStyle(focusedStyle)))
				{
					GetComponent("GPGScript").SendMessage("OnShowLeaderBoard");
				}

				MainScript.ShadowText(new Rect(calcButtonLeft(8), calcButtonTop(6+nOffset) + 65, 580, 65)
				           , "Google+にサインインして\nハイスコアのランキングを競おう！"
				           , GUI.skin.GetStyle("labelWhite"), GUI.skin.GetStyle("labelBlack"));
			}

			// No. 9 Option Screen Button
			focusedTag = "PL9";
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
			// Which option and policy buttons appear depends on the platform. iOS shows the option
			// button. b4au and Google builds show it except on bSTB/bSTS devices and also show the
			// PLA policy button. Other builds show the option button, and bValviliaSTB shows
			// neither.
			if (biOS) {
				if(GUI.Button( new Rect((SCREEN_WIDTH - 560) / 2, SCREEN_HEIGHT - 120, 560, 50),
				              TextureGoWeb[langIdx], GUI.skin.GetStyle(focusedStyle))) {
					bShowOptionWindow = true;
				}
			}else if (!bValviliaSTB) {
				if (b4au || bGoogle) {
					if(!bSTB && !bSTS && GUI.Button( new Rect((SCREEN_WIDTH - 560) / 2, SCREEN_HEIGHT - 150, 560, 45),
					              TextureGoWeb[langIdx], GUI.skin.GetStyle(focusedStyle))) {
						bShowOptionWindow = true;
					}

					focusedTag = "PLA";
					focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
					if(GUI.Button( new Rect((SCREEN_WIDTH - 560) / 2 - ((bSTB) ? 280 : 0), SCREEN_HEIGHT - ((!bSTB && !bSTS) ? 95 : 100), 560, 40),
					              (bJapanese) ? "プライバシーポリシーについて" : "about Privacy Policy", GUI.skin.GetStyle(focusedStyle))) {
						Application.OpenURL("http://img.au-market.com/mapi/policy/1059500000001");
					}

				}else if (GUI.Button( new Rect((SCREEN_WIDTH - 560) / 2 - ((bSTB) ? 280 : 0), SCREEN_HEIGHT - 120, 560, 50),
				                          TextureGoWeb[langIdx], GUI.skin.GetStyle(focusedStyle))) {
					bShowOptionWindow = true;
				}
			}

			// These devices draw a help panel on the right half, beside the grid that
			// calcButtonLeft moves left for them.
			if (bSTB) {
				GUI.Button( new Rect(SCREEN_WIDTH / 2 + 30, !bShowAd ? 180 : 220, 540, 440), string.Empty, "HowToButton");
			} else if (bValviliaSTB) {
				GUI.Button( new Rect(SCREEN_WIDTH / 2 + 30, !bShowAd ? 180 : 220, 540, 440), string.Empty, "HowToButton2");
			}
		}
		
		// Company info
		MainScript.ShadowText(new Rect(0, SCREEN_HEIGHT - 30, SCREEN_WIDTH, 20), "(C)2011-2017 MELMEREL CORPORATION. All Rights Reserved.", 
		           GUI.skin.GetStyle("arial24White"),
		           GUI.skin.GetStyle("arial24Black"));

		// Overlays are drawn after the menu so they appear on top of it.
		if (showInfo) {
			Rect r = new Rect();
			if (bLandscape) {
				r = new Rect(SCREEN_WIDTH / 6, 20, SCREEN_WIDTH * 4/6, SCREEN_HEIGHT - 40);
			} else {
				r = new Rect(20, SCREEN_HEIGHT / 10 * 2, SCREEN_WIDTH - 40, SCREEN_HEIGHT / 10 * 7);
			}
			ModalWindowX.ModalWindow(r, string.Empty, DoMyWindow);
		}

		if (bShowDebugWindow) {
			if (bLandscape) {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 3), (int)(SCREEN_HEIGHT - 180)), string.Empty, OnDebugWindow);
			} else {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH - 60), (int)(SCREEN_HEIGHT - 180)), string.Empty, OnDebugWindow);
			}
		}

		if (bShowSettingWindow) {
			if (bLandscape) {
				ModalWindowX.ModalWindow(calcCenterRect(500, 160), string.Empty, OnSettingWindow);
			} else {
				ModalWindowX.ModalWindow(calcCenterRect(500, 160), string.Empty, OnSettingWindow);
			}
		}

		if (bShowGameSelectWindow) {
			if (bLandscape) {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 3), 340), string.Empty, OnGameSelectWindow);
			} else {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 3 * 2), 340), string.Empty, OnGameSelectWindow);
			}
		}

		if (bShowOptionWindow) {
			if (bLandscape) {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 2), 420), string.Empty, OnOptionWindow);
			} else {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 3 * 2), 420), string.Empty, OnOptionWindow);
			}
		}

		if (bQueryJumpDialog) {
			if (bLandscape) {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 3), 300), string.Empty, OnQueryJumpDialog);
			} else {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 3 * 2), 300), string.Empty, OnQueryJumpDialog);
			}
		}

		if (bQueryExitDialog) {
			if (bLandscape) {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 3), 300), string.Empty, OnQueryExitDialog);
			} else {
				ModalWindowX.ModalWindow(calcCenterRect((int)(SCREEN_WIDTH / 3 * 2), 300), string.Empty, OnQueryExitDialog);
			}
		}

		if (bQueryNotificationDialog) {
			if (bLandscape) {
				ModalWindowX.ModalWindow(calcCenterRect(450, 250), string.Empty, OnQueryNotificationDialog);
			} else {
				ModalWindowX.ModalWindow(calcCenterRect(450, 250), string.Empty, OnQueryNotificationDialog);
			}
		}

		// onKeyDown/onKeyUp focusマネージャ
		if (showInfo) {
			if (Event.current.type == EventType.KeyUp) {
				switch (Event.current.keyCode) {
				case KeyCode.UpArrow:
					KeyActionUp("8");
					break;
				case KeyCode.DownArrow:
					KeyActionUp("2");
					break;
				}
			}
			
			if (Event.current.type == EventType.KeyDown) {
				switch (Event.current.keyCode) {
				case KeyCode.UpArrow:
					KeyActionDown("8");
					break;
				case KeyCode.DownArrow:
					KeyActionDown("2");
					break;
				}
			}

		}
	} // End OnGUI

	/// <summary>
	/// Info window body: scrollable credit text followed by the device ID, then a Close button.
	/// Focus stays at IN0 while it is open; closing returns focus to the gear button PL0.
	/// </summary>
	public void DoMyWindow(int windowID) {
		string focusedTag = null;
		string focusedStyle = null;
		string strMessage = null;

		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		strMessage = InfoText.text + "\n--\nid : " + gcm_deviceID;
		GUILayout.Label(strMessage, GUI.skin.GetStyle("infoLabel"));
		GUILayout.EndScrollView();
		
		focusedTag = "IN0";		
		focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
		if (GUILayout.Button("Close", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(50.0f))) {
			showInfo = false;
			focusedControl = "PL0";
		} else {
			focusedControl = "IN0";
		}
	}

	/// <summary>
	/// Setting dialog with buttons SW1 to SW3. Each later button sits in the previous one's else
	/// branch, so after a click the rest are not drawn in that pass. If focus has a non-SW prefix
	/// when the window draws, it moves to SW3, the close button.
	/// </summary>
	public void OnSettingWindow(int windowID) {
		string focusedTag = null;
		string focusedStyle = null;
		// A bullet marks the notification option when gcm_silenced is 0 (allowed).
		string strMessage = (gcm_silenced == 0) ? "● 更新情報などのプッシュ通知を許可" : "　 更新情報などのプッシュ通知を許可";

		focusedTag = "SW1";
		focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
		if (GUILayout.Button(strMessage, GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
			// Called directly, since this instance method can start coroutines, unlike
			// KeyActionUp.
			ToggleSilenced();
			focusedControl = "SW1";

		} else {

				GUILayout.Space(10);

				focusedTag = "SW2";
				focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
				if (GUILayout.Button("クレジット表示", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
					bShowSettingWindow = false;
					showInfo = true;
					focusedControl = "SW2";
				} else {
					GUILayout.Space(30);
					
					focusedTag = "SW3";	
					focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
					if (GUILayout.Button("閉じる", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
						bShowSettingWindow = false;
						focusedControl = "PL0";
					} else if (focusedControl.Substring(0, 2) != "SW") {
						focusedControl = "SW3";
					}
				}
		}
	}
	/// <summary>
	/// Appends one line to the debug log; a null argument adds an empty line.
	/// </summary>
	public static void P(string aText) 
	{
		m_log += aText + "\n";
	}

	/// <summary>
	/// Debug window: shows m_log and offers a button for each request. It shares scrollPosition
	/// with the info window.
	/// </summary>
	public void OnDebugWindow(int windowID) {
		string focusedStyle = "NormalButton";

		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		GUILayout.Label(m_log, GUI.skin.GetStyle("infoLabel"));
		GUILayout.EndScrollView();

		if(GUILayout.Button("show status", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(50.0f))) {
			m_log = string.Empty;
			P ("gcm_deviceID : " + gcm_deviceID);
			P ("gcm_silenced : " + gcm_silenced);
			P ("token :");
			if (bEnableNetworkConnection) {
				P (PluginSupport.GetGcmRegId());
			} else {
				P ("* unable network connection");
			}
		}

		if(GUILayout.Button("register", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
			StartCoroutine(RegisterDevice());
		}
		if(GUILayout.Button("get silenced", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
			StartCoroutine(GetSilenced());
		}
		if(GUILayout.Button("silenced on", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
			StartCoroutine(SetSilencedOn());
		}
		if(GUILayout.Button("silenced off", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
			StartCoroutine(SetSilencedOff());
		}
		if(GUILayout.Button("unregister", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
			StartCoroutine(UnregisterDevice());
		}
		if(GUILayout.Button("mail", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(60.0f))) {
			// The log is escaped so that newlines and symbols survive in the mail body.
			Application.OpenURL("mailto:?subject=logs&body=" + Uri.EscapeDataString(m_log));
		}
	}
	
	/// <summary>
	/// Builds the request body by string concatenation and returns null when nothing should be
	/// sent: offline, register_device without a token, any other method without a device ID, or an
	/// unknown method name. Example for set_silenced_on with ID 12: the access key field, then
	/// ,"deviceID":12,"silenced":true, all inside braces.
	/// </summary>
	public string CreateJsonRequest (string method) {
		// Reachability is re-read on every request, which also updates the offline text in the
		// debug window.
		bEnableNetworkConnection = (Application.internetReachability != NetworkReachability.NotReachable);
		if (!bEnableNetworkConnection) return null;
		
		string strRequest = "{";
		strRequest += "\"accessKey\":\"" + ACCESS_KEY + "\"";
		object token = null;
		
		token = PluginSupport.GetGcmRegId();
		if (method == "register_device") {
			if (token == null) {
				return null;
			}
			strRequest += ",\"token\":\"" + token + "\"";
			strRequest += ",\"platform\":";
			strRequest += "\"android\"";
			strRequest += ",\"store\":";
			
			if (b4au) {
				strRequest += "\"au\"";
			} else {
				strRequest += "\"google\"";
			}
			
			// Sent only when an ID is stored; a first registration omits it.
			if (gcm_deviceID != 0) {
				strRequest += ",\"deviceID\":" + gcm_deviceID;
			}
			
		} else {
			if (gcm_deviceID == 0) {
				return null;
			}
			
			strRequest += ",\"deviceID\":" + gcm_deviceID;
			
			// unregister_device and get_silenced need only the device ID.
			if (method == "unregister_device") {
			} else if (method == "get_silenced") {
			} else if (method == "set_silenced_on") {
				strRequest += ",\"silenced\":true";
			} else if (method == "set_silenced_off") {
				strRequest += ",\"silenced\":false";
			} else {
				return null;
			}
		}
		
		strRequest += "}";
		return strRequest;
	}
	
	/// <summary>
	/// Coroutine that posts the body for method and leaves the reply text in gcm_response, or null
	/// on failure or when CreateJsonRequest returns null. Callers yield on it and then read
	/// gcm_response.
	/// </summary>
	public IEnumerator PostRequest (string method) {
		gcm_response = null;
		m_log = string.Empty;
		
		P("===" + method + "===");
		string strJson = CreateJsonRequest(method);
		// The access key is masked before logging.
		P (strJson == null ? null : strJson.Replace(ACCESS_KEY, "***"));
		if (strJson == null) yield break;
		
		ASCIIEncoding encoding = new ASCIIEncoding();
		Dictionary<String,String> postHeader = new Dictionary<String,String>();

		postHeader.Add("Content-Type", "application/json");
		// ASCII encoding gives one byte per character, so the string length is the body size.
		postHeader.Add("Content-Length", strJson.Length.ToString());
		
		P("--------");
		string strUrl = API_URL;

		// set_silenced_on and set_silenced_off share the set_silenced endpoint, and the silenced
		// field in the body tells them apart; other methods use their own name as the path.
		if (method.IndexOf("set_silenced") >= 0) {
			strUrl += "set_silenced";
		} else {
			strUrl += method;
		}
		
		WWW www = new WWW(strUrl, encoding.GetBytes(strJson), postHeader);
		// Yielding on WWW resumes this coroutine once the request finishes.
		yield return www;
		
		if (www.error != null) {
			P ("error : ");
			P(www.error);
		} else {
			P ("success : ");
			gcm_response = www.text;
		}
	}
	/// <summary>
	/// Registers the device and stores the returned deviceID when it is non-zero. A null response,
	/// which also covers no request being built, clears any stored ID and resets gcm_silenced to
	/// -1. The notification question then returns on the next process start.
	/// </summary>
	public IEnumerator RegisterDevice () {
		yield return StartCoroutine(PostRequest("register_device"));
		P(gcm_response);

		if (gcm_response != null) {
			JSONNode N = JSON.Parse(gcm_response);
			// AsInt gives 0 when the field is absent or not a number, and 0 is treated as no ID.
			int deviceID = N["deviceID"].AsInt;
			if (deviceID != 0) {
				gcm_deviceID = deviceID;
				PlayerPrefs.SetInt("gcm_deviceID", gcm_deviceID);
				PlayerPrefs.Save();
			}
			P("deviceID : " + deviceID);
		} else {
			if (gcm_deviceID != 0) {
				gcm_deviceID = 0;
				PlayerPrefs.SetInt("gcm_deviceID", gcm_deviceID);
				gcm_silenced = -1;
				PlayerPrefs.SetInt("gcm_silenced", gcm_silenced);
				PlayerPrefs.Save();
			}
		}
	}
	/// <summary>
	/// Clears the stored ID only when the server replied.
	/// </summary>
	public IEnumerator UnregisterDevice () {
		yield return StartCoroutine(PostRequest("unregister_device"));
		P(gcm_response);

		if (gcm_response != null) {
			gcm_deviceID = 0;
			PlayerPrefs.SetInt("gcm_deviceID", gcm_deviceID);
			PlayerPrefs.Save();
		}
	}
	public IEnumerator GetSilenced () {
		yield return StartCoroutine(PostRequest("get_silenced"));
		P(gcm_response);

		if (gcm_response != null) {
		}
	}
	/// <summary>
	/// On success stores 1, saves it and passes the setting to PluginSupport.
	/// </summary>
	public IEnumerator SetSilencedOn () {
		yield return StartCoroutine(PostRequest("set_silenced_on"));
		P(gcm_response);

		if (gcm_response != null) {
			gcm_silenced = 1;
			PlayerPrefs.SetInt("gcm_silenced", 1);
			PlayerPrefs.Save();
			PluginSupport.SetGcmSilenced(true);
		}
	}
	/// <summary>
	/// On success stores 0, the allowed state, and passes it to PluginSupport.
	/// </summary>
	public IEnumerator SetSilencedOff () {
		yield return StartCoroutine(PostRequest("set_silenced_off"));
		P(gcm_response);

		if (gcm_response != null) {
			gcm_silenced = 0;
			PlayerPrefs.SetInt("gcm_silenced", 0);
			PlayerPrefs.Save();
			PluginSupport.SetGcmSilenced(false);
		}
	}

	/// <summary>
	/// Any value other than 0, including -1, turns notifications on; 0 turns them off. The flag is
	/// cleared at once, not after the request finishes.
	/// </summary>
	public void ToggleSilenced() {
		if (gcm_silenced != 0) {
			StartCoroutine(SetSilencedOff());
		} else {
			StartCoroutine(SetSilencedOn());
		}
		bToggleSilenced = false;
	}

	/// <summary>
	/// 1 silences and 0 allows; the field returns to -1 so the request is sent once.
	/// </summary>
	public void SetSilenced() {
		if (nSetSilenced == 1) {
			StartCoroutine(SetSilencedOn());
		} else if (nSetSilenced == 0) {
			StartCoroutine(SetSilencedOff());
		}
		nSetSilenced = -1;
	}

	/// <summary>
	/// Static version of the request flow for read_message: it builds its own body and posts it,
	/// logging like PostRequest. It sends nothing offline or without a device ID, and as a static
	/// iterator it runs only when a caller starts it as a coroutine.
	/// </summary>
	public static IEnumerator gcmReadMessage(string messageID) {
		bEnableNetworkConnection = (Application.internetReachability != NetworkReachability.NotReachable);
		if (!bEnableNetworkConnection) yield break;
		if (gcm_deviceID == 0) yield break;
		
		string json = "{";
		json += "\"accessKey\":\"" + ACCESS_KEY + "\"";
		json += ",\"deviceID\":" + gcm_deviceID;
		// messageID is inserted as is, without quotes, so it has to be valid JSON on its own, such
		// as a number.
		json += ",\"messageID\":" + messageID;
		
		json += "}";
		
		m_log = string.Empty;
		P("=== read_message ===");
		string strJson = json;
		P (strJson.Replace(ACCESS_KEY, "***"));
		if (strJson == null) yield break;
		
		ASCIIEncoding encoding = new ASCIIEncoding();
		Dictionary<String,String> postHeader = new Dictionary<String,String>();
		
		postHeader.Add("Content-Type", "application/json");
		postHeader.Add("Content-Length", strJson.Length.ToString());
		
		P("--------");
		string strUrl = API_URL + "read_message";
		
		WWW www = new WWW(strUrl, encoding.GetBytes(strJson), postHeader);
		yield return www;
		
		if (www.error != null) {
			P ("error : ");
			P(www.error);
		} else {
			P ("success : ");
			gcm_response = www.text;
		}	
	}

	/// <summary>
	/// A negative mode only closes the game-select dialog and refocuses PL1. Mode 0 or more saves
	/// one player and the mode, then loads the game scene. bEnableWindow is cleared so KeyActionUp
	/// ignores keys during the load.
	/// </summary>
	public static void PlayModeSelect(int mode) {
		bShowGameSelectWindow = false;

		if (mode >= 0) {
			isLoading = true;			
			PlayerPrefs.SetInt("numPeople", 1);
			PlayerPrefs.SetInt("gameMode", mode);
			SceneManager.LoadScene("TheGame");
			bEnableWindow = false;
		}
		focusedControl = "PL1" ; // "1 Player" of Player Select
	}

	/// <summary>
	/// Starts the game with the given player count in mode 0, using the same scene and PlayerPrefs
	/// keys as PlayModeSelect.
	/// </summary>
	public static void PlayersSelect(int players) {
		isLoading = true;		
		PlayerPrefs.SetInt("numPeople", players);
		PlayerPrefs.SetInt("gameMode", 0);
		SceneManager.LoadScene("TheGame");
		bEnableWindow = false;
	}

	/// <summary>
	/// Confirmation before opening an external store page; it has no focus tags, so it works by
	/// click only.
	/// </summary>
	public void OnQueryJumpDialog(int windowID) {
		GUILayout.Label("auスマートパス外のサイトへ\n移動します。\n\nよろしいですか？\n", GUI.skin.GetStyle("NormalText"));

		if(GUILayout.Button("はい", GUI.skin.GetStyle("NormalButton"), GUILayout.MinHeight(80.0f))) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=jp.melmerel.Flight" );
			bQueryJumpDialog = false;
		} else if(GUILayout.Button("いいえ", GUI.skin.GetStyle("NormalButton"), GUILayout.MinHeight(80.0f))) {
			bQueryJumpDialog = false;
		}
	}

	/// <summary>
	/// Exit confirmation. When it draws, focus moves to EX1 unless it already has the EX prefix; No
	/// restores previousFocusedControl, which Update saved when opening the dialog.
	/// </summary>
	public void OnQueryExitDialog(int windowID) {
		string focusedTag = null;
		string focusedStyle = null;

		GUILayout.Label("キノコバランスを終わります。\nよろしいですか？\n", GUI.skin.GetStyle("NormalText"));

		focusedTag = "EX1";
		focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
		if(GUILayout.Button("はい", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
			Application.Quit();
			bQueryExitDialog = false;
		} else {

			focusedTag = "EX2";
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
			if(GUILayout.Button("いいえ", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
				bQueryExitDialog = false ;
				focusedControl = previousFocusedControl;

			} else if (focusedControl.Substring(0, 2) != "EX") {
				focusedControl = "EX1" ; // "はい" of Exit Dialog
			}
		}
	}

	/// <summary>
	/// Notification question: Yes queues nSetSilenced 0 (allow) and No queues 1, and Update sends
	/// the request. Default focus is QN2.
	/// </summary>
	public void OnQueryNotificationDialog(int windowID) {
		string focusedTag = null;
		string focusedStyle = null;

		GUILayout.Label("キノコバランスの更新情報などを\n通知で受け取ることができます。\n\n通知を有効にしますか？\n", GUI.skin.GetStyle("NormalText"));

		focusedTag = "QN1";
		focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
		if(GUILayout.Button("はい", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
			bQueryNotificationDialog = false ;
			nSetSilenced = 0;
		} else {
			
			focusedTag = "QN2";
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
			if(GUILayout.Button("いいえ", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
				bQueryNotificationDialog = false;
				nSetSilenced = 1;

			} else if (focusedControl.Substring(0, 2) != "QN") {
				focusedControl = "QN2";
			}
		}
	}

	/// <summary>
	/// Mode choice for one player: GM1 standard, GM2 stage, GM3 back. GM3 calls PlayModeSelect with
	/// -1, which only closes the dialog. Default focus is GM1.
	/// </summary>
	public void OnGameSelectWindow(int windowID) {
		string focusedTag = null;
		string focusedStyle = null;

		focusedTag = "GM1";
		focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
		if(GUILayout.Button(strOriginalGame[langIdx], GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
			if (bShowAd) {
				AdBannerObserver.Suspend();
				bSuspendedAd = true;
			}
			PlayModeSelect(0); 

		} else {

			GUILayout.Space(30);
			
			focusedTag = "GM2";
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
			if(GUILayout.Button(strStageGame[langIdx], GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
				if (bShowAd) {
					AdBannerObserver.Suspend();
					bSuspendedAd = true;
				}
				PlayModeSelect(1);
			
			} else {	
				GUILayout.Space(30);
				
				focusedTag = "GM3";
				focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
				if(GUILayout.Button(strBackToTitle[langIdx], GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
					PlayModeSelect(-1); 
					
				} else if (focusedControl.Substring(0, 2) != "GM") {
					focusedControl = "GM1" ; // "A.Standard Game" of Player Select > Game Select
				}
			}
		}
	}

	/// <summary>
	/// Option dialog: each button appears only on some platforms, and a click runs its action,
	/// closes the window and returns focus to PL9. The return stops the remaining buttons from
	/// drawing. OP4, back, is always shown.
	/// </summary>
	public void OnOptionWindow (int windowID) {
		string focusedTag = null;
		string focusedStyle = null;

		if (!b4au) {
			focusedTag = "OP1";		
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";		
			if (GUILayout.Button((!bJapanese) ? "melmerel.jp Home Page" : "melmerel.jp ホームページへ", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
				Application.OpenURL("http://melmerel.jp?app=balance") ;
				bShowOptionWindow = false;
				focusedControl = "PL9";
				return;
			}
		}

		if (biOS) {
			GUILayout.Space(30);			
			focusedTag = "OP2";		
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";		
			if (GUILayout.Button((!bJapanese) ? "Review this Application" : "AppStoreでレビューする", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
				Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=417869228&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software");
				bShowOptionWindow = false;
				focusedControl = "PL9";
				return;
			}
		} else if (bAndroid && bGoogle && !b4au) {
			GUILayout.Space(30);
			focusedTag = "OP2";		
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";		
			if (GUILayout.Button((!bJapanese) ? "Review this Application" : "Marketでレビューする", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
				Application.OpenURL("https://market.android.com/details?id=jp.melmerel.BalanceG");
				bShowOptionWindow = false;
				focusedControl = "PL9";
				return;
			}
		}

		if (biOS) {
			GUILayout.Space(30);
			focusedTag = "OP3";		
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";		
			if (GUILayout.Button((!bJapanese) ? "Gift to a friend" : "友達にプレゼントする", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
				Application.OpenURL("https://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=417869228&productType=C&pricingParameter=STDQ");
				bShowOptionWindow = false;
				focusedControl = "PL9";
				return;
			}
		} else if (bAndroid) {
			GUILayout.Space(30);
			focusedTag = "OP3";		
			focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";		
			if (GUILayout.Button((!bJapanese) ? "Recommend to friend" : "友達にすすめる", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
				PluginSupport.SendMail();
				bShowOptionWindow = false;
				focusedControl = "PL9";
				return;
			}
		}
	
		GUILayout.Space(30);

		focusedTag = "OP4";	
		focusedStyle = (focusedTag == focusedControl) ? "FocusedNormalButton" : "NormalButton";
		if (GUILayout.Button((!bJapanese) ? "Back to title" : "タイトルに戻る", GUI.skin.GetStyle(focusedStyle), GUILayout.MinHeight(80.0f))) {
			bShowOptionWindow = false;
			focusedControl = "PL9";
		} else if (focusedControl.Substring(0, 2) != "OP") {
			// OP1 is not drawn with b4au, so the default focus there is OP3.
			if (b4au) {
				focusedControl = "OP3" ;
			} else {
				focusedControl = "OP1";
			}
		}
	}
}
