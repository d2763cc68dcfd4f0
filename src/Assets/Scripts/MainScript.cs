/*
 * Runs one play scene of a stacking game in which pieces are dropped onto a ship and must come to
 * rest without falling. Awake loads the per-stage piece lists, targets and saved best results.
 * Start and ResetStatus set up a round, and CreatePiece spawns each piece above the stack. Update
 * moves the held piece by mouse or direction keys, releases it, and judges whether the stack has
 * settled before awarding points and spawning the next piece. OnGUI draws the scores, dialogs and
 * the stage grid. Static flags such as focusedControl, bPause and shouldResetStatus let the static
 * key handlers drive the same menus.
 */
using System;
using System.Collections;
using System.IO;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class MainScript : MonoBehaviour
{
	public virtual void Awake()
	{
		// Static flags survive scene reloads, so every one that steers input or dialogs is reset
		// here before this scene uses it.
		bEnableWindow = true;
		// focusedControl is a two-letter group plus an index, such as XX0 for gameplay, PA1–PA4
		// for pause, EX1–EX2 for exit, GO1–GO2 for game over and ST00–ST11 for stage slots. The
		// key handlers branch on its first two characters.
		focusedControl = "XX0";
		isLoading = false;
		bStageGame = false;
		bPause = false;
		bStageSelectWindow = false;
		currentPage = 0;
		currentStage = 0;
		maxStage = 0;
		maxPage = 0;
		// Has one entry per cell of the 3×4 stage-select grid. StageSelectWindow writes whether
		// each cell can take focus, and KeyActionUp reads it to skip dead cells.
		stageSelectMatrix = (bool[]) new Array(new object[12]
		{
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false,
			false
		}).ToBuiltin(typeof(bool));
		// Each label table is indexed by StartMenuGui.langIdx in OnGUI, so all of them need the
		// same three-language order.
		strStage = (string[]) new Array(new object[3]
		{
			"Stage",
			"\u30b9\u30c6\u30fc\u30b8",
			"Stage"
		}).ToBuiltin(typeof(string));
		strClear = (string[]) new Array(new object[3]
		{
			"Cleared!!",
			"\u30af\u30ea\u30a2!!",
			"Cleared!!"
		}).ToBuiltin(typeof(string));
		strAllCount = (string[]) new Array(new object[3]
		{
			"Mushrooms",
			"\u7dcf\u6570",
			"Mushrooms"
		}).ToBuiltin(typeof(string));
		strTargetScore = (string[]) new Array(new object[3]
		{
			"Target Score",
			"\u76ee\u6a19\u30b9\u30b3\u30a2",
			"Target Score"
		}).ToBuiltin(typeof(string));
		strBestScore = (string[]) new Array(new object[3]
		{
			"Best Score",
			"\u30d9\u30b9\u30c8\u30b9\u30b3\u30a2",
			"Best Score"
		}).ToBuiltin(typeof(string));
		strTargetTime = (string[]) new Array(new object[3]
		{
			"Target Time",
			"\u76ee\u6a19\u30bf\u30a4\u30e0",
			"Target Time"
		}).ToBuiltin(typeof(string));
		strBestTime = (string[]) new Array(new object[3]
		{
			"Best Time",
			"\u30d9\u30b9\u30c8\u30bf\u30a4\u30e0",
			"Best Time"
		}).ToBuiltin(typeof(string));
		bJapanese = StartMenuGui.bJapanese;
		bKorean = StartMenuGui.bKorean;
		// Chooses one language's texture set for the private fields that OnGUI draws. Japanese
		// takes precedence if both flags are set, and English is the fallback.
		if (bJapanese)
		{
			textureLoserText = textureLoserTextJp;
			textureTurnText = textureTurnTextJp;
			textureSafe = textureSafeJp;
		}
		else if (bKorean)
		{
			textureLoserText = textureLoserTextKr;
			textureTurnText = textureTurnTextKr;
			textureSafe = textureSafeKr;
		}
		else
		{
			textureLoserText = textureLoserTextEn;
			textureTurnText = textureTurnTextEn;
			textureSafe = textureSafeEn;
		}
		// Creates the play-count key on first run so later reads and increments in ResetStatus
		// start from 0.
		if (PlayerPrefs.HasKey(TOTAL_PLAY_COUNT))
		{
			totalPlayCount = PlayerPrefs.GetInt(TOTAL_PLAY_COUNT);
		}
		else
		{
			totalPlayCount = 0;
			PlayerPrefs.SetInt(TOTAL_PLAY_COUNT, totalPlayCount);
		}
		// UV offsets into a face/body texture sheet. CreatePiece and AllStageClear pick an entry
		// by piece kind, or by player in multiplayer.
		hedMaterialOffsets = (Vector2[]) new Array(new object[8]
		{
			new Vector2((float) 0, (float) 0),
			new Vector2(0.5f, (float) 0),
			new Vector2(0.75f, (float) 0),
			new Vector2(0.25f, (float) 0),
			new Vector2((float) 0, 0.75f),
			new Vector2(0.5f, 0.75f),
			new Vector2(0.25f, 0.75f),
			new Vector2(0.75f, 0.75f)
		}).ToBuiltin(typeof(Vector2));
		// Spawn positions for ship prefabs, indexed by the ShipKind value in ResetStatus. There
		// must be one entry per prefabShips entry that a stage can use.
		shipOffsets = (Vector3[]) new Array(new object[4]
		{
			new Vector3((float) 0, (float) 0, (float) 0),
			new Vector3((float) 0, -0.5f, (float) 0),
			new Vector3((float) 0, (float) 0, (float) 0),
			new Vector3((float) 0, -0.7f, (float) 0)
		}).ToBuiltin(typeof(Vector3));
		// Each element is the ordered list of piece kinds for one stage. Its length is the number
		// of turns needed to clear that stage.
		piecesOfStages = (Array[]) InitPiecesOfStages.Init().ToBuiltin(typeof(Array));
		maxStage = piecesOfStages.Length;
		// Stage select shows ten stages per page. For example, 25 stages give (25-1)/10 = 2, so
		// pages 0 to 2 exist.
		maxPage = (maxStage - 1) / 10;
		targetTimeOfStages = (float[]) InitSettingsOfStages.InitTimeOfStages().ToBuiltin(typeof(float));
		targetScoreOfStages = (int[]) InitSettingsOfStages.InitScoreOfStages().ToBuiltin(typeof(int));
		shipOfStages = (ShipKind[]) InitSettingsOfStages.InitShipOfStages().ToBuiltin(typeof(ShipKind));
		// The four per-stage tables are indexed by the same stage number. A mismatch is only
		// logged, so later indexing can still run past a shorter table.
		if (piecesOfStages.Length != targetTimeOfStages.Length || piecesOfStages.Length != targetScoreOfStages.Length || piecesOfStages.Length != shipOfStages.Length)
		{
			Debug.Log("data count error");
		}
		// Saved arrays may be shorter than the stage count; missing entries become 0. A clear time
		// of 0 means "not cleared" everywhere else in this class.
		scoreOfStages = new int[maxStage];
		clearTimeOfStages = new float[maxStage];
		int[] numArray = PlayerPrefsX.GetIntArray("scoreOfStages");
		float[] floatArray = PlayerPrefsX.GetFloatArray("clearTimeOfStages");
		for (int index = 0; index < maxStage; ++index)
		{
			scoreOfStages[index] = index >= numArray.Length ? 0 : numArray[index];
			clearTimeOfStages[index] = index >= floatArray.Length ? 0.0f : floatArray[index];
		}
	}

	public static string LeaderboardID = "YOUR_LEADERBOARD_ID";
	public static int numPlayers = 1;
	public static float scoreUpdateDelay = 1f;
	/// <summary>
	/// These copy StartMenuGui's values once, when this class's statics are initialized, not on
	/// each use.
	/// </summary>
	public static float SCREEN_WIDTH = StartMenuGui.SCREEN_WIDTH;
	public static float SCREEN_HEIGHT = StartMenuGui.SCREEN_HEIGHT;
	public static bool bLandscape = StartMenuGui.bLandscape;
	public static bool bSTB = StartMenuGui.bSTB;
	public static bool bGrabMode = StartMenuGui.bGrabMode;
	public static bool bValviliaSTB = StartMenuGui.bValviliaSTB;

	private bool bShowDebugScreen;
	public GameObject[] prefabPieces;
	public GameObject[] prefabShips;
	public GUISkin gSkin;
	public Camera cam1;
	public Camera cam2;
	public GameObject cursorCollider;
	public GameObject prefabFlushLight;
	public AudioClip gameOverSound;
	public AudioClip safeSound;
	public AudioClip sutterSound;
	public AudioClip clearedSound;
	private Texture[] textureLoserText;
	public Texture[] textureLoserTextEn;
	public Texture[] textureLoserTextJp;
	public Texture[] textureLoserTextKr;
	private Texture[] textureTurnText;
	public Texture[] textureTurnTextEn;
	public Texture[] textureTurnTextJp;
	public Texture[] textureTurnTextKr;
	private Texture textureSafe;
	public Texture textureSafeEn;
	public Texture textureSafeJp;
	public Texture textureSafeKr;
	public Texture TexutureLanking;
	public Texture TextureCamera;
	public Texture TexturePause;
	public Texture[] textureStars;
	public Texture textureStar;
	public Texture TextureKinokoMini;
	public GameObject prefabPointText;
	public string ssFilePath;

	[NonSerialized]
	public static bool gameOver = false;
	[NonSerialized]
	public static double score = 0;
	[NonSerialized]
	public static double updatePoint = 0;
	[NonSerialized]
	public static bool bPirated = false;
	[NonSerialized]
	public static int faceTextureNo = 0;
	[NonSerialized]
	public static bool bStageClear = false;
	[NonSerialized]
	public static int nDirectionKeyEvent = 0;
	[NonSerialized]
	public static bool bKeyPressing = false;
	[NonSerialized]
	public static float keyTimer = 0f;
	/// <summary>
	/// Keyboard nudge per discrete key press, in world units.
	/// </summary>
	private float movePitch = 0.05f;
	/// <summary>
	/// Seconds a direction key must be held before continuous movement starts.
	/// </summary>
	private float repeatStartTime = 0.5f;
	/// <summary>
	/// Continuous keyboard movement speed once auto-repeat has begun, in units per second.
	/// </summary>
	private float moveUnitBySecond = 2f;
	private bool bPressedCenter = false;
	private float zoomSpeed = 0.1f;
	/// <summary>
	/// Rate factor for the cam1 slerp toward the stack in FixedUpdate.
	/// </summary>
	private float panSpeed = 3f;
	/// <summary>
	/// Upper limit in seconds on waiting for the stack to settle after a release. Past this, the
	/// turn counts as a success even if pieces still move.
	/// </summary>
	private float judgeTime = 7f;
	[NonSerialized]
	public static bool bStageGame = false;
	[NonSerialized]
	public static bool isLoading = false;
	/// <summary>
	/// Time of the last spawn or release. Update and OnGUI measure settle delays, camera switching
	/// and the judge gauge from it.
	/// </summary>
	private float lastTime = 0f;
	/// <summary>
	/// The z = 0 plane that mouse rays are cast against while dragging.
	/// </summary>
	private Plane xyPlane = new Plane(Vector3.forward, Vector3.zero);
	/// <summary>
	/// Invisible collider placed at the new piece. A mouse click must hit it to start a drag.
	/// </summary>
	private GameObject cursorHitTest;
	private GameObject cursor;
	/// <summary>
	/// Keeps the dragged piece two units below the pointer.
	/// </summary>
	private Vector3 cursorOffset = new Vector3((float) 0, (float) -2, (float) 0);
	private bool bDragCursor = false;
	private int turnIndex = 0;
	/// <summary>
	/// Stays set after release, unlike cursor. Update uses "cursor null but currentObject set" to
	/// mean a piece is falling and must be judged.
	/// </summary>
	private GameObject currentObject;
	private float currentMass = 0f;
	private string KEY_HIGH_SCORE = "keyHighScore";
	private double highScore = 0;
	private string TOTAL_PLAY_COUNT = "keyTotalPlayCount";
	private int totalPlayCount = 0;
	private bool scoreUpdate = false;
	private bool highScoreUpdate = false;
	private string KEY_TODDAY_PLAYER_COUNT = "keyTodayPlayerCount";
	private int todayPlayCount = 0;
	private string KEY_TODDAY_PLAYER_COUNT_DATE = "keyTodayPlayerCountDate";
	private DateTime todayPlayCountDate;
	private bool bShowSafeText = false;
	private double numSucceed = 0;
	private string keyMaxSucceed = "MaxSucceed";
	private double maxSucceed = 0;
	private Vector2[] hedMaterialOffsets;
	private Vector3[] shipOffsets;
	private bool bJapanese;
	private bool bKorean;
	private Bounds objectBounds;
	private Bounds cameraBounds;
	private Quaternion cameraFirstRotation;
	private float cam2OriginalFieldOfView = 0f;
	private DeviceOrientation orientation;
	[NonSerialized]
	public static bool bPause = false;
	[NonSerialized]
	public static bool bStageSelectWindow = false;
	[NonSerialized]
	public static bool bQueryExitDialog = false;
	private bool bTweetWindow = false;
	/// <summary>
	/// Keyboard grab cycle in grab mode: Ready after spawn, Grab once a key picks the piece up,
	/// Release when the center key drops it.
	/// </summary>
	private GrabStatus grabStatus = GrabStatus.None;
	private string[] strStage;
	private string[] strClear;
	private string[] strAllCount;
	private string[] strTargetScore;
	private string[] strBestScore;
	private string[] strTargetTime;
	private string[] strBestTime;
	[NonSerialized]
	public static int currentPage = 0;
	[NonSerialized]
	public static int currentStage = 0;
	[NonSerialized]
	public static int maxStage = 0;
	[NonSerialized]
	public static int maxPage = 0;
	/// <summary>
	/// Zero means the stage timer is not running. OnGUI then shows stageFinishTime instead of a
	/// live time.
	/// </summary>
	private float stageStartTime = 0f;
	private float stageFinishTime = 0f;
	private Array[] piecesOfStages;
	/// <summary>
	/// Best clear time per stage. 0 marks an uncleared stage and drives unlocking, stars and the
	/// dashes shown by FormatSeconds.
	/// </summary>
	private float[] clearTimeOfStages;
	private int[] scoreOfStages;
	private float[] targetTimeOfStages;
	private int[] targetScoreOfStages;
	private ShipKind[] shipOfStages;
	private bool bShowStageNo = false;
	private bool bAllStageCleared = false;
	private bool bStageTest = false;
	[NonSerialized]
	public static string previousFocusedControl;
	[NonSerialized]
	public static string focusedControl;
	/// <summary>
	/// Lets the static key handlers ask for a reset, which only the instance can perform. OnGUI
	/// consumes the flag.
	/// </summary>
	[NonSerialized]
	public static bool shouldResetStatus = false;
	[NonSerialized]
	public static bool bEnableWindow = false;
	/// <summary>
	/// Highest stage index that can be chosen. Cleared stages plus the first uncleared one are
	/// selectable.
	/// </summary>
	[NonSerialized]
	public static int maxClearedStage = 0;
	[NonSerialized]
	public static bool[] stageSelectMatrix;
	/// <summary>
	/// Seconds between FPS readings in fpsUpdate.
	/// </summary>
	private float updateInterval = 0.5f;
	private float accum;
	private int frames;
	private float timeleft;
	private string fpsText;

	public virtual void Start()
	{
		lastTime = Time.time;
		// Re-applies screen orientation every second, starting after one second.
		InvokeRepeating("AdjustOrientation", (float) 1, (float) 1);
		timeleft = updateInterval;
		Input.multiTouchEnabled = false;
		// Stage mode can only turn on for a single player. With more players, bStageGame keeps the
		// false that Awake gave it.
		numPlayers = PlayerPrefs.GetInt("numPeople");
		if (numPlayers == 1)
			bStageGame = PlayerPrefs.GetInt("gameMode") == 1;
		if (PlayerPrefs.HasKey(KEY_HIGH_SCORE))
			highScore = PlayerPrefs.GetInt(KEY_HIGH_SCORE);
		// -1 means no Game Center score was obtained.
		int centerHighScore = -1;
		if (Application.platform == RuntimePlatform.IPhonePlayer && StartMenuGui.bUseGameCenter)
			centerHighScore = GameCenter.GetHighScore();
		// Keeps the larger of the local and Game Center high scores. A higher local score is
		// reported back so both sides agree.
		if (centerHighScore != -1)
		{
			if (highScore < centerHighScore)
			{
				highScore = centerHighScore;
				PlayerPrefs.SetInt(KEY_HIGH_SCORE, (int) highScore);
			}
			else if (highScore > centerHighScore && Application.platform == RuntimePlatform.IPhonePlayer && StartMenuGui.bUseGameCenter)
			{
				GameCenter.ReportScore((int) highScore, bPirated);
			}
		}
		if (PlayerPrefs.HasKey(keyMaxSucceed))
			maxSucceed = PlayerPrefs.GetInt(keyMaxSucceed);
		// Saved so every reset can restore cam1's starting aim after FixedUpdate has turned it
		// toward the stack.
		cameraFirstRotation = cam1.transform.rotation;
		cam2OriginalFieldOfView = cam2.fieldOfView;
		cursorHitTest = Instantiate(cursorCollider, Vector3.zero, Quaternion.identity);
		// Must follow cursorHitTest creation, because ResetStatus calls CreatePiece, which moves
		// that object.
		ResetStatus();
		if (bStageGame)
		{
			// Stage mode opens the stage grid first. The round spawned by ResetStatus stays frozen
			// because OnGUI holds timeScale at 0 while the grid is shown.
			bStageSelectWindow = true;
			focusedControl = string.Format("ST{0:00}", 0);
		}
	}

	/// <summary>
	/// Runs when the last piece of a stage has settled. It saves best results, floats the stack
	/// away for three seconds, then advances to the next stage or the finale.
	/// </summary>
	public virtual IEnumerator StageClear()
	{
		bStageClear = true;
		// Elapsed play time for the stage, measured from the first grab.
		stageFinishTime = Time.time - stageStartTime;
		// Zeroing the start time stops the live timer in OnGUI, which then shows stageFinishTime.
		stageStartTime = 0f;
		GetComponent<AudioSource>().PlayOneShot(clearedSound);
		// Best score and best time are saved independently, so a run can improve one without the
		// other.
		if (score > scoreOfStages[currentStage])
		{
			scoreOfStages[currentStage] = (int) score;
			PlayerPrefsX.SetIntArray("scoreOfStages", scoreOfStages);
		}
		// A stored 0 means uncleared, so any finish time replaces it.
		if (clearTimeOfStages[currentStage] == 0 || stageFinishTime < clearTimeOfStages[currentStage])
		{
			clearTimeOfStages[currentStage] = stageFinishTime;
			PlayerPrefsX.SetFloatArray("clearTimeOfStages", clearTimeOfStages);
		}
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
		Rigidbody rb = null;
		int index = 0;
		GameObject[] gs = gos;
		int num1 = gs.Length;
		// The increment clause runs after each body, so gravity is switched off on every piece
		// just fetched. FixedUpdate then pushes those pieces upward while bStageClear is set.
		for (; index < num1; rb.useGravity = false, ++index)
		{
			rb = (Rigidbody) gs[index].GetComponent(typeof (Rigidbody));
		}
		yield return new WaitForSeconds((float) 3);
		// Advances before the pieces are destroyed, so the following ResetStatus builds the next
		// stage's ship and piece list.
		++currentStage;
		gos = GameObject.FindGameObjectsWithTag("Player");
		int num2 = 0;
		GameObject[] gs2 = gos;
		int num3 = gs2.Length;
		for (; num2 < num3; ++num2)
		{
			Destroy(gs2[num2]);
		}
		bStageClear = false;
		// Past the last stage, the finale plays instead of another round.
		if (currentStage >= maxStage)
			StartCoroutine(AllStageClear());
		else
			ResetStatus();
	}

	/// <summary>
	/// Ending sequence after the final stage: clears the ship, shows one large piece that
	/// FixedUpdate lowers, plays a wink, then returns to StartMenu after seven seconds.
	/// </summary>
	public virtual IEnumerator AllStageClear()
	{
		bAllStageCleared = true;
		// Reset so that a later round in this class does not index past the stage tables.
		currentStage = 0;
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Ship");
		int index1 = 0;
		GameObject[] gs1 = gos;
		int num1 = gs1.Length;
		for (; index1 < num1; ++index1)
		{
			Destroy(gs1[index1]);
		}
		cam1.enabled = true;
		cam2.enabled = false;
		cam1.transform.rotation = cameraFirstRotation;
		cam1.fieldOfView = (float) 23;
		// InstantiatePiece maps kind 0 to prefabPieces[0].
		cursor = InstantiatePiece(0, new Vector3((float) 0, (float) 7, (float) 0));
		Component[] comps = cursor.GetComponentsInChildren(typeof (SkinnedMeshRenderer));
		if (comps != null)
		{
			int index2 = 0;
			Component[] comps2 = comps;
			int num2 = comps2.Length;
			for (; index2 < num2; ++index2)
			{
				if ("Head" == ((SkinnedMeshRenderer) comps2[index2]).gameObject.name || "Body" == ((SkinnedMeshRenderer) comps2[index2]).gameObject.name)
					((SkinnedMeshRenderer) comps2[index2]).materials[0].mainTextureOffset = hedMaterialOffsets[6];
			}
		}
		cursor.transform.localScale = new Vector3((float) 4, (float) 4, (float) 4);
		Rigidbody rb = (Rigidbody) cursor.GetComponent(typeof (Rigidbody));
		// Kinematic with no gravity, so only FixedUpdate's fixed downward steps move it. From y =
		// 7 down to 2.5 at 0.04 per step is about 113 steps, or about 2.25 s at a 0.02 s fixed
		// step.
		rb.isKinematic = true;
		rb.useGravity = false;
		yield return new WaitForSeconds((float) 3);
		(cursor.GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationWink();
		yield return new WaitForSeconds((float) 4);
		isLoading = true;
		SceneManager.LoadScene("StartMenu");
		bEnableWindow = false;
	}

	/// <summary>
	/// Saves the current screen as a PNG in persistent storage and stores the path in ssFilePath
	/// for Shutter to share.
	/// </summary>
	public virtual IEnumerator TakeScreenShot()
	{
		// ReadPixels must run after the frame has finished rendering, or it would capture an
		// incomplete image.
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect((float) 0, (float) 0, (float) width, (float) height), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		// The texture is only needed for encoding, so it is freed at once.
		Destroy(tex);
		ssFilePath = RuntimeServices.op_Addition(Application.persistentDataPath, "/Screenshot.png");
		File.WriteAllBytes(ssFilePath, bytes);
	}

	/// <summary>
	/// Starts a new round: clears pieces and ship, restores cameras and counters, builds the ship
	/// for the current mode or stage, and spawns the first piece.
	/// </summary>
	public virtual void ResetStatus()
	{
		focusedControl = "XX0";
		if (bStageGame)
		{
			ShowStageNo();
			stageFinishTime = stageStartTime = 0.0f;
		}
		// Every reset counts as one play and is saved immediately.
		++totalPlayCount;
		PlayerPrefs.SetInt(TOTAL_PLAY_COUNT, totalPlayCount);
		// Reseeding from the tick count gives each round a different random piece sequence in
		// endless mode.
		UnityEngine.Random.InitState(Environment.TickCount);
		gameOver = false;
		cam1.enabled = true;
		cam2.enabled = false;
		cam1.transform.rotation = cameraFirstRotation;
		cam1.fieldOfView = (float) 23;
		cam2.fieldOfView = cam2OriginalFieldOfView;
		isLoading = false;
		bDragCursor = false;
		turnIndex = 0;
		numSucceed = 0;
		currentMass = 0f;
		score = 0.0;
		// Destroy takes effect at the end of the frame, so these objects still exist during
		// CreatePiece. CreatePiece does not measure them because numSucceed was just set to 0.
		GameObject[] os1 = GameObject.FindGameObjectsWithTag("Player");
		int index1 = 0;
		GameObject[] os2 = os1;
		int num1 = os2.Length;
		for (; index1 < num1; ++index1)
		{
			Destroy(os2[index1]);
		}
		os1 = GameObject.FindGameObjectsWithTag("Ship");
		int index2 = 0;
		GameObject[] os3 = os1;
		int num2 = os3.Length;
		for (; index2 < num2; ++index2)
		{
			Destroy(os3[index2]);
		}
		// Endless mode always uses the normal ship. Stage mode takes the stage's ShipKind, whose
		// numeric value indexes both prefabShips and shipOffsets.
		ShipKind shipKind = !bStageGame ? ShipKind.Normal : shipOfStages[currentStage];
		Instantiate(prefabShips[(uint) shipKind], shipOffsets[(uint) shipKind], shipKind != ShipKind.Light ? Quaternion.AngleAxis((float) 270, Vector3.right) : Quaternion.identity);
		// Undoes any pause or dialog freeze, since reset can be reached from those menus.
		Time.timeScale = (float) 1;
		bStageSelectWindow = false;
		CreatePiece();
	}

	public virtual void ShowStageNo()
	{
		bShowStageNo = true;
	}

	public virtual void NextTurn()
	{
		++turnIndex;
	}

	/// <summary>
	/// Selects the face variant passed as the kind when CreatePiece spawns ordinary pieces.
	/// </summary>
	public static void ChangeFaceTexture(int idx)
	{
		Debug.Log(RuntimeServices.op_Addition("idx = ", idx));
		faceTextureNo = idx;
	}

	/// <summary>
	/// Maps a kind code to a prefab: -1 gives prefabPieces[2], -2 gives prefabPieces[3], and every
	/// other value gives prefabPieces[0].
	/// </summary>
	public virtual GameObject InstantiatePiece(int kind, Vector3 position)
	{
		GameObject piece = null;
		if (kind == -1)
		{
			piece = Instantiate(prefabPieces[2], position, Quaternion.identity);
		}
		else if (kind == -2)
		{
			piece = Instantiate(prefabPieces[3], position, Quaternion.identity);
		}
		else
		{
			kind = 0;
			piece = Instantiate(prefabPieces[0], position, Quaternion.identity);
		}
		return piece;
	}

	/// <summary>
	/// Spawns the next piece above the current stack and configures its size, mass and look. It
	/// also sets the bounds that the camera and keyboard movement work against.
	/// </summary>
	public virtual void CreatePiece()
	{
		PieceKind pieceKind1 = new PieceKind();
		if (bStageGame)
		{
			// Stage mode follows the stage's fixed list. turnIndex must stay below its length,
			// which Update ensures by clearing the stage on the last turn.
			pieceKind1 = (PieceKind) piecesOfStages[currentStage][turnIndex];
		}
		else
		{
			// Range's upper bound is exclusive. One player draws 0–5: 0 gives Large, 1–2 Small,
			// 3–5 Normal. With more players, draws 6 and 7 also give Tall and Heavy.
			int index = UnityEngine.Random.Range(0, numPlayers > 1 ? 8 : 6);
			int num = index;
			if (num == 0)
				pieceKind1 = PieceKind.Large;
			else if (num == 1 || num == 2)
				pieceKind1 = PieceKind.Small;
			else if (num == 6)
				pieceKind1 = PieceKind.Tall;
			else if (num == 7)
				pieceKind1 = PieceKind.Heavy;
			else
				pieceKind1 = PieceKind.Normal;
		}
		// Starts as a box around the ship deck and grows to enclose every placed piece. The new
		// piece then spawns six units above its top.
		objectBounds = new Bounds(new Vector3((float) 0, (float) -1, (float) 0), new Vector3(5.5f, (float) 1, (float) 1));
		Collider c = null;
		GameObject[] os = GameObject.FindGameObjectsWithTag("Player");
		// With no successful turns there are no settled pieces to include. This also skips pieces
		// that ResetStatus has destroyed but that still exist until the end of the frame.
		if (numSucceed > 0)
		{
			int index = 0;
			GameObject[] os2 = os;
			int num = os2.Length;
			for (; index < num; ++index)
			{
				c = (Collider) os2[index].GetComponent(typeof (Collider));
				objectBounds.Encapsulate(c.bounds.min);
				objectBounds.Encapsulate(c.bounds.max);
			}
		}
		// A Large draw has a 1 in 100 chance of this branch. Kind 1 gives prefabPieces[0] from
		// InstantiatePiece.
		if (PieceKind.Large == pieceKind1 && UnityEngine.Random.Range(0, 100) == 0)
		{
			cursor = InstantiatePiece(1, new Vector3(0, objectBounds.max.y + 6f, (float) 0));
		}
		else if (PieceKind.Takenoko == pieceKind1)
		{
			cursor = InstantiatePiece(-1, new Vector3(0, objectBounds.max.y + 6f, (float) 0));
		}
		else if (PieceKind.Heavy == pieceKind1)
		{
			cursor = InstantiatePiece(-2, new Vector3(0, objectBounds.max.y + 6f, (float) 0));
		}
		else
		{
			cursor = InstantiatePiece(MainScript.faceTextureNo, new Vector3(0, objectBounds.max.y + 6f, (float) 0));
		}
		cursorHitTest.transform.position = cursor.transform.position;
		// Camera framing area: the stack plus the new piece. FixedUpdate zooms cam1 until it fits,
		// and keyboard moves must stay inside it.
		cameraBounds = new Bounds(objectBounds.center, objectBounds.size);
		c = (Collider) cursor.GetComponent(typeof (Collider));
		cameraBounds.Encapsulate(c.bounds.min);
		cameraBounds.Encapsulate(c.bounds.max);
		currentObject = cursor;
		Rigidbody rigidbody1 = (Rigidbody) cursor.GetComponent(typeof (Rigidbody));
		// The held piece is kinematic with no gravity until it is released in Update.
		rigidbody1.isKinematic = true;
		rigidbody1.useGravity = false;
		// Mass feeds the score through currentMass. For example, Large scales to 2×1.5×2 with mass
		// 3, and Small to half size with mass 0.33.
		switch (pieceKind1)
		{
		case PieceKind.Large:
			cursor.transform.localScale = new Vector3((float) 2, 1.5f, (float) 2);
			rigidbody1.mass = (float) 3;
			break;
		case PieceKind.Small:
			cursor.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			rigidbody1.mass = 0.33f;
			break;
		case PieceKind.Tall:
			cursor.transform.localScale = new Vector3((float) 1, (float) 2, (float) 1);
			rigidbody1.mass = (float) 2;
			break;
		case PieceKind.Heavy:
			rigidbody1.mass = 2.8f;
			break;
		default:
			rigidbody1.mass = 1f;
			break;
		}
		if (bGrabMode)
			cursor.transform.position -= Vector3.up * 2f;
		currentMass = rigidbody1.mass;
		Component[] components = cursor.GetComponentsInChildren(typeof (SkinnedMeshRenderer));
		int index1;
		Component[] componentArray;
		int length1;
		// One player tints by piece kind. Multiplayer tints the body by player, turnIndex %
		// numPlayers, so the lookup stays within the eight offsets only for up to eight players.
		switch (numPlayers)
		{
		case 1:
			if (components != null)
			{
				index1 = 0;
				componentArray = components;
				for (length1 = componentArray.Length; index1 < length1; ++index1)
				{
					if ("Head" == ((SkinnedMeshRenderer) componentArray[index1]).gameObject.name || "Body" == ((SkinnedMeshRenderer) componentArray[index1]).gameObject.name)
					{
						switch (pieceKind1)
						{
						case PieceKind.Large:
							((SkinnedMeshRenderer) componentArray[index1]).materials[0].mainTextureOffset = hedMaterialOffsets[2];
							break;
						case PieceKind.Black:
							((SkinnedMeshRenderer) componentArray[index1]).materials[0].mainTextureOffset = hedMaterialOffsets[6];
							break;
						case PieceKind.Small:
							((SkinnedMeshRenderer) componentArray[index1]).materials[0].mainTextureOffset = hedMaterialOffsets[3];
							break;
						case PieceKind.Tall:
							((SkinnedMeshRenderer) componentArray[index1]).materials[0].mainTextureOffset = hedMaterialOffsets[4];
							break;
						case PieceKind.Heavy:
							((SkinnedMeshRenderer) componentArray[index1]).materials[0].mainTextureOffset = hedMaterialOffsets[7];
							break;
						default:
							((SkinnedMeshRenderer) componentArray[index1]).materials[0].mainTextureOffset = hedMaterialOffsets[1];
							break;
						}
					}
				}
				break;
			}
			break;
		default:
			if (components != null)
			{
				int index2 = 0;
				int num = components.Length;
				for (; index2 < num; ++index2)
				{
					if ("Body" == ((SkinnedMeshRenderer) components[index2]).gameObject.name)
					{
						int index3 = turnIndex % numPlayers;
						((SkinnedMeshRenderer) components[index2]).materials[0].mainTextureOffset = hedMaterialOffsets[index3];
					}
				}
				break;
			}
			break;
		}
		// Restarts the clock that Update and OnGUI use for delays after spawn.
		lastTime = Time.time;
		// Arms the keyboard grab and clears any direction still held from the previous piece.
		if (bGrabMode)
		{
			grabStatus = GrabStatus.Ready;
			bKeyPressing = false;
			nDirectionKeyEvent = 0;
			keyTimer = 0.0f;
		}
	}

	/// <summary>
	/// Delays the game-over sound by two seconds.
	/// </summary>
	public virtual IEnumerator PlayGameoverSound()
	{
		yield return new WaitForSeconds((float) 2);
		GetComponent<AudioSource>().PlayOneShot(gameOverSound);
	}

	/// <summary>
	/// Ends the round by setting gameOver, which stops Update's gameplay branch and shows the
	/// game-over GUI. It does nothing during a stage clear, so pieces floating away cannot cause a
	/// loss.
	/// </summary>
	public static void DoGameOver()
	{
		if (bStageClear)
			return;
		gameOver = true;
		GameObject.Find("GameController").SendMessage("PlayGameoverSound");
		// Reports the current score to the leaderboard. The callback ignores the result.
		Social.ReportScore((long) score, LeaderboardID, new Action<bool>(OnScoreReported));
	}

	internal static void OnScoreReported(bool success)
	{
	}

	/// <summary>
	/// Blinks the high-score label's updating style on and off twice, 0.25 s per phase.
	/// </summary>
	public virtual IEnumerator highScoreUpdated()
	{
		highScoreUpdate = true;
		yield return new WaitForSeconds(0.25f);
		highScoreUpdate = false;
		yield return new WaitForSeconds(0.25f);
		highScoreUpdate = true;
		yield return new WaitForSeconds(0.25f);
		highScoreUpdate = false;
	}

	/// <summary>
	/// Adds the pending points after the point text's display delay, updates the high score, and
	/// then blinks the score label.
	/// </summary>
	public virtual IEnumerator updateScore()
	{
		yield return new WaitForSeconds(scoreUpdateDelay);
		score += updatePoint;
		updatePoint = 0.0;
		if (highScore < score)
		{
			highScore = score;
			// Stage mode raises the shown high score but does not save it as the endless-mode
			// record.
			if (!bStageGame)
				PlayerPrefs.SetInt(KEY_HIGH_SCORE, (int) highScore);
			StartCoroutine(highScoreUpdated());
		}
		scoreUpdate = true;
		yield return new WaitForSeconds(0.25f);
		scoreUpdate = false;
		yield return new WaitForSeconds(0.25f);
		scoreUpdate = true;
		yield return new WaitForSeconds(0.25f);
		scoreUpdate = false;
	}

	public virtual IEnumerator ShowSafeText()
	{
		bShowSafeText = true;
		yield return new WaitForSeconds((float) 1);
		bShowSafeText = false;
	}

	/// <summary>
	/// In the editor, shows the stack bounds in yellow and the camera framing bounds in red.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(objectBounds.center, objectBounds.size);
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(cameraBounds.center, cameraBounds.size);
	}

	/// <summary>
	/// Drives the per-physics-step motion: lowering the finale piece, lifting pieces after a stage
	/// clear, and turning or zooming the cameras.
	/// </summary>
	public virtual void FixedUpdate()
	{
		Vector3 pos1 = new Vector3();
		Vector3 pos2 = new Vector3();
		Rigidbody rb = null;
		if (bAllStageCleared)
		{
			// Lowers the finale piece 0.04 per step until it reaches y = 2.5.
			if (cursor && cursor.transform.position.y > 2.5)
				cursor.transform.position = cursor.transform.position + new Vector3((float) 0, -0.04f, (float) 0);
		}
		else if (bStageClear)
		{
			GameObject[] os = GameObject.FindGameObjectsWithTag("Player");
			int index = 0;
			GameObject[] os2 = os;
			int num = os2.Length;
			for (; index < num; ++index)
			{
				rb = (Rigidbody) os2[index].GetComponent(typeof (Rigidbody));
				// Gravity was switched off in StageClear, so this steady force makes the pieces
				// rise.
				rb.AddForce(Vector3.up * (float) 1);
			}
		}
		else if (cursor)
		{
			// While a piece waits to be grabbed, cam1 turns toward the framing centre, with x
			// pinned to 0, and widens its field of view by zoomSpeed each step while either corner
			// projects off screen.
			if (!bDragCursor)
			{
				Quaternion lookRotation = Quaternion.LookRotation(new Vector3(0, cameraBounds.center.y, cameraBounds.center.z) - cam1.transform.position);
				cam1.transform.rotation = Quaternion.Slerp(cam1.transform.rotation, lookRotation, Time.deltaTime * panSpeed);
				pos1 = cam1.WorldToScreenPoint(cameraBounds.min);
				pos2 = cam1.WorldToScreenPoint(cameraBounds.max);
				if (pos2.x < 0 || (pos1.x < 0 || pos2.x > Screen.currentResolution.width || pos1.x > Screen.currentResolution.width || pos2.y < 0 || pos1.y < 0 || pos2.y > Screen.currentResolution.height || pos1.y > Screen.currentResolution.height))
					cam1.fieldOfView = cam1.fieldOfView + zoomSpeed;
			}
		}
		else
		{
			// After release, cam2 is active and widens until both stack corners are on screen. The
			// first condition returns early once everything fits.
			pos1 = cam2.WorldToScreenPoint(objectBounds.min);
			pos2 = cam2.WorldToScreenPoint(objectBounds.max);
			if (pos2.x >= 0.0 && pos1.x >= 0.0 && (pos2.x <= Screen.currentResolution.width && pos1.x <= Screen.currentResolution.width && (pos2.y >= 0.0 && pos1.y >= 0.0 && pos2.y <= Screen.currentResolution.height) && pos1.y <= Screen.currentResolution.height))
				return;
			cam2.fieldOfView = cam2.fieldOfView + zoomSpeed;
		}
	}

	/// <summary>
	/// Android is pinned to landscape or portrait from the menu setting. Elsewhere the screen
	/// follows the device only into portrait or upside-down portrait, and only when the device
	/// orientation changes.
	/// </summary>
	public virtual void AdjustOrientation()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (bLandscape)
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			else
				Screen.orientation = ScreenOrientation.Portrait;
		}
		else
		{
			if (orientation == Input.deviceOrientation)
				return;
			orientation = Input.deviceOrientation;
			switch (orientation)
			{
			case DeviceOrientation.Portrait:
				if (Screen.orientation != ScreenOrientation.Portrait)
				{
					Screen.orientation = ScreenOrientation.Portrait;
					break;
				}
				break;
			case DeviceOrientation.PortraitUpsideDown:
				if (Screen.orientation != ScreenOrientation.PortraitUpsideDown)
				{
					Screen.orientation = ScreenOrientation.PortraitUpsideDown;
					break;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Averages instantaneous frame rates over each interval. For example, 30 frames at 1/60 s with
	/// timeScale 1 add 1800, and 1800/30 gives "60.00". With timeScale 0, each sample is 0.
	/// </summary>
	public virtual void fpsUpdate()
	{
		timeleft -= Time.deltaTime;
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		if (timeleft > 0.0)
			return;
		fpsText = RuntimeServices.op_Addition(string.Empty, (accum / frames).ToString("f2"));
		timeleft = updateInterval;
		accum = 0.0f;
		frames = 0;
	}

	/// <summary>
	/// Runs each frame: drag and keyboard control of the held piece, settle judging after release,
	/// and the pause, exit and menu key handling.
	/// </summary>
	public virtual void Update()
	{
		this.fpsUpdate();
		GameObject[] os = null;
		Rigidbody rb = null;
		if (gameOver)
		{
		}
		else
		{
			// Gameplay input stops while a stage clear or the finale runs.
			if (!bAllStageCleared && !bStageClear)
			{
				if (cursor)
				{
					Vector3 mousePosition = Input.mousePosition;
					Ray ray = Camera.main.ScreenPointToRay(mousePosition);
					float distance = 100f;
					if (bDragCursor)
					{
						// Drag positions come from where the pointer ray meets the z = 0 plane. If
						// the ray misses, the piece does not move that frame.
						if (xyPlane.Raycast(ray, out distance))
						{
							Rigidbody rigidbody = (Rigidbody) cursor.GetComponent(typeof (Rigidbody));
							if (grabStatus == GrabStatus.Grab)
							{
								// The center key sets 5 in KeyActionUp, and that releases the
								// grabbed piece.
								if (nDirectionKeyEvent == 5)
								{
									(cursor.GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationIdle();
									rigidbody.isKinematic = false;
									rigidbody.useGravity = true;
									lastTime = Time.time;
									// Clearing cursor while currentObject stays set moves Update
									// into the settle-judging branch on the next frame.
									cursor = null;
									bDragCursor = false;
									grabStatus = GrabStatus.Release;
									os = GameObject.FindGameObjectsWithTag("Player");
									int index = 0;
									GameObject[] gameObjectsWithTag = os;
									int length = gameObjectsWithTag.Length;
									for (; index < length; ++index)
									{
										((KinokoStatus) gameObjectsWithTag[index].GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationBalance();
									}
								}
								else
								{
									Vector3 newPosition = cursor.transform.position;
									if (bKeyPressing)
									{
										// First frame of a press: one nudge of movePitch. Nothing
										// more happens until the key has been held for
										// repeatStartTime, after which it moves moveUnitBySecond
										// per second. Key 4 moves toward +x and key 6 toward −x.
										if (keyTimer == 0.0)
										{
											if (nDirectionKeyEvent == 8)
												newPosition = newPosition + Vector3.up * movePitch;
											else if (nDirectionKeyEvent == 4)
												newPosition = newPosition + Vector3.right * movePitch;
											else if (nDirectionKeyEvent == 6)
												newPosition = newPosition - Vector3.right * movePitch;
											else if (nDirectionKeyEvent == 2)
												newPosition = newPosition - Vector3.up * movePitch;
										}
										else if (keyTimer > repeatStartTime)
										{
											if (nDirectionKeyEvent == 8)
												newPosition = newPosition + Vector3.up * Time.deltaTime * moveUnitBySecond;
											else if (nDirectionKeyEvent == 4)
												newPosition = newPosition + Vector3.right * Time.deltaTime * moveUnitBySecond;
											else if (nDirectionKeyEvent == 6)
												newPosition = newPosition - Vector3.right * Time.deltaTime * moveUnitBySecond;
											else if (nDirectionKeyEvent == 2)
												newPosition = newPosition - Vector3.up * Time.deltaTime * moveUnitBySecond;
										}
										keyTimer += Time.deltaTime;
									}
									// Moves that would leave the framing bounds are dropped, which
									// keeps the piece in view.
									if (cameraBounds.Contains(newPosition))
										cursor.transform.position = newPosition;
								}
							}
							else
							{
								Vector3 point = ray.GetPoint(distance);
								// The piece follows the pointer, offset downward, while the button
								// is held. Releasing the button drops it.
								if (Input.GetMouseButton(0))
									cursor.transform.position = point + cursorOffset;
								if (Input.GetMouseButtonUp(0))
								{
									(cursor.GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationIdle();
									rigidbody.isKinematic = false;
									rigidbody.useGravity = true;
									lastTime = Time.time;
									cursor = null;
									bDragCursor = false;
									os = GameObject.FindGameObjectsWithTag("Player");
									int index = 0;
									GameObject[] gameObjectsWithTag = os;
									int length = gameObjectsWithTag.Length;
									for (; index < length; ++index)
									{
										((KinokoStatus) gameObjectsWithTag[index].GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationBalance();
									}
								}
							}
						}
					}
					else
					{
						(cursor.GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationRotate();
						// In grab mode, any pending key event picks the piece up.
						if (grabStatus == GrabStatus.Ready)
						{
							if (nDirectionKeyEvent != 0)
							{
								bShowStageNo = false;
								// The first turn starts the stage timer. Clearing the key event
								// keeps the press that picked the piece up from also moving it.
								if (turnIndex == 0)
								{
									nDirectionKeyEvent = 0;
									stageStartTime = Time.time;
								}
								cursor.transform.localRotation = Quaternion.identity;
								bDragCursor = true;
								grabStatus = GrabStatus.Grab;
								(cursor.GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationDrag();
								// Raising the hit-test collider moves it away from the held piece.
								cursorHitTest.transform.position = cursorHitTest.transform.position + Vector3.up * 10f;
							}
						}
						else if (Input.GetMouseButtonDown(0))
						{
							bShowStageNo = false;
							RaycastHit hitInfo = new RaycastHit();
							Collider collider = (Collider) cursorHitTest.GetComponent(typeof (Collider));
							// A click starts a drag only if the pointer ray hits the collider
							// placed at the new piece.
							if (collider.Raycast(ray, out hitInfo, distance))
							{
								if (turnIndex == 0)
									stageStartTime = Time.time;
								cursor.transform.localRotation = Quaternion.identity;
								bDragCursor = true;
								(cursor.GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationDrag();
								cursorHitTest.transform.position = cursorHitTest.transform.position + Vector3.up * 10f;
							}
						}
					}
				}
				else if (currentObject)
				{
					nDirectionKeyEvent = 0;
					os = GameObject.FindGameObjectsWithTag("Player");
					// Switches to the wide cam2 half a second after release.
					if (cam1.enabled && Time.time > lastTime + 0.5)
					{
						cam1.enabled = false;
						cam2.enabled = true;
					}
					bool flag = false;
					int index = 0;
					GameObject[] gos = os;
					int num = gos.Length;
					for (; index < num; ++index)
					{
						rb = (Rigidbody) gos[index].GetComponent(typeof (Rigidbody));
						if (!flag && rb.velocity != Vector3.zero)
							flag = true;
					}
					// A turn succeeds when no piece has moved for more than a second after
					// release, or when judgeTime has passed regardless. The rigidbody velocity
					// check only decides whether the earlier exit applies.
					if ((!flag && Time.time > lastTime + (float) 1) || Time.time > lastTime + judgeTime)
					{
						// On the stage's last turn the stage is cleared instead of spawning
						// another piece.
						if (bStageGame && turnIndex == piecesOfStages[currentStage].length - 1)
						{
							StartCoroutine(StageClear());
						}
						else
						{
							numSucceed += 1;
							if (numPlayers == 1)
							{
								// Heavier pieces placed farther from the origin score more, plus
								// 100 per success so far. For example, mass 1 at distance 3 on the
								// first success gives floor(100×4)×10 + 100 = 4100.
								updatePoint = (double) Mathf.Floor(currentMass * 100 * (Vector3.Distance(new Vector3((float) 0, (float) 0, (float) 0), currentObject.transform.position) + 1)) * 10 + numSucceed * 100;
								GameObject pointText = Instantiate(prefabPointText, currentObject.transform.position, Quaternion.identity);
								pointText.transform.Rotate((float) 0, (float) 180, (float) 0);
								pointText.transform.position = pointText.transform.position + new Vector3((float) 0, -0.5f, (float) 0);
								Component[] comps = pointText.GetComponentsInChildren(typeof (TextMesh));
								if (comps != null)
								{
									int index1 = 0;
									Component[] comps2 = comps;
									int length = comps2.Length;
									for (; index1 < length; ++index1)
									{
										((TextMesh) comps2[index1]).text = RuntimeServices.op_Addition(string.Empty, updatePoint);
									}
								}
								// The floating point text lasts as long as updateScore waits
								// before adding the points.
								Destroy(pointText, scoreUpdateDelay);
								StartCoroutine(updateScore());
							}
							if (maxSucceed < numSucceed)
							{
								maxSucceed = numSucceed;
								PlayerPrefs.SetInt(keyMaxSucceed, (int) maxSucceed);
							}
							int index2 = 0;
							GameObject[] gameObjectsWithTag = os;
							int length1 = gameObjectsWithTag.Length;
							for (; index2 < length1; ++index2)
							{
								((KinokoStatus) gameObjectsWithTag[index2].GetComponent(typeof (KinokoStatus)) as KinokoStatus).AnimationIdle();
							}
							StartCoroutine(ShowSafeText());
							if (safeSound)
								GetComponent<AudioSource>().PlayOneShot(safeSound);
							// The turn must advance before CreatePiece, which reads turnIndex for
							// the stage list and the player colour.
							NextTurn();
							CreatePiece();
							cam1.enabled = true;
							cam2.enabled = false;
						}
					}
				}
			}
		}
		// Escape first closes an open pause. Otherwise it toggles the exit dialog, saving and
		// restoring keyboard focus, except over the stage grid or the game-over screen.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (bPause)
			{
				Time.timeScale = (float) 1;
				bPause = false;
				return;
			}
			if (bStageSelectWindow || gameOver)
				return;
			if (!bQueryExitDialog)
			{
				Time.timeScale = (float) 0;
				previousFocusedControl = focusedControl;
				bQueryExitDialog = true;
			}
			else
			{
				Time.timeScale = (float) 1;
				focusedControl = previousFocusedControl;
				bQueryExitDialog = false;
			}
		}
		else if (Input.GetKeyUp(KeyCode.Menu))
		{
			if (bStageSelectWindow)
				return;
			if (!bPause)
			{
				Time.timeScale = (float) 0;
				bPause = true;
			}
		}
		// Keys map to keypad digits: 8 up, 2 down, 4 left, 6 right, 5 center and 9 menu. The
		// center action fires on release only if its press was seen, so a press carried over from
		// another screen does not trigger it.
		if (Input.GetKeyUp(KeyCode.UpArrow))
			KeyActionUp("8");
		else if (Input.GetKeyUp(KeyCode.DownArrow))
			KeyActionUp("2");
		else if (Input.GetKeyUp(KeyCode.LeftArrow))
			KeyActionUp("4");
		else if (Input.GetKeyUp(KeyCode.RightArrow))
			KeyActionUp("6");
		else if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.JoystickButton0))
		{
			if (bPressedCenter)
				KeyActionUp("5");
			bPressedCenter = false;
		}
		else if (Input.GetKeyUp(KeyCode.Menu))
			KeyActionUp("9");
		if (Input.GetKeyDown(KeyCode.UpArrow))
			KeyActionDown("8");
		else if (Input.GetKeyDown(KeyCode.DownArrow))
			KeyActionDown("2");
		else if (Input.GetKeyDown(KeyCode.LeftArrow))
			KeyActionDown("4");
		else if (Input.GetKeyDown(KeyCode.RightArrow))
			KeyActionDown("6");
		else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0))
			bPressedCenter = true;
	}

	/// <summary>
	/// Plays the shutter sound and a brief flash, then shares a score message with the screenshot.
	/// It clears bTweetWindow when done, which re-enables the camera button.
	/// </summary>
	public virtual IEnumerator Shutter()
	{
		GetComponent<AudioSource>().PlayOneShot(sutterSound);
		yield return new WaitForSeconds(0.02f);
		Quaternion qt = Quaternion.AngleAxis((float) 180, Vector3.up);
		GameObject flushLight = Instantiate(prefabFlushLight, Vector3.zero, qt);
		Destroy(flushLight, 0.1f);
		// By now TakeScreenShot, which finishes at the end of the click frame, has written the
		// file and set ssFilePath.
		yield return new WaitForSeconds(0.2f);
		string tweetStr = null;
		string tweetTitle = null;
		string tweetUrl = null;
		if (bJapanese)
		{
			tweetStr = tweetTitle = "\u30ad\u30ce\u30b3\u30d0\u30e9\u30f3\u30b9 ";
			if (bStageGame)
			{
				tweetStr = RuntimeServices.op_Addition(tweetStr, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\u30b9\u30c6\u30fc\u30b8", currentStage + 1), " \u30b9\u30b3\u30a2:"), score));
			}
			else
			{
				tweetStr = RuntimeServices.op_Addition(tweetStr, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\u30cf\u30a4\u30b9\u30b3\u30a2:", highScore), "  \u6700\u591a\u30ad\u30ce\u30b3\u6570:"), maxSucceed));
			}
			tweetStr = RuntimeServices.op_Addition(tweetStr, " #kinobala ");
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				tweetUrl = "http://bit.ly/Kinoko";
			else
				tweetUrl = "http://game.example/";
		}
		else
		{
			tweetStr = tweetTitle = "Sky Mushroom ";
			if (bStageGame)
			{
				tweetStr = RuntimeServices.op_Addition(tweetStr, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Stage", currentStage + 1), " Score:"), score));
			}
			else
			{
				tweetStr = RuntimeServices.op_Addition(tweetStr, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Hi-SCORE:", highScore), " Max pieces:"), maxSucceed));
			}
			tweetStr = RuntimeServices.op_Addition(tweetStr, " #skymush ");
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				tweetUrl = "http://bit.ly/SkyMush";
			else
				tweetUrl = "http://game.example/";
		}
		// The editor only logs the message. Devices pass it with the link and image path to
		// SocialConnector.Share.
		if (Application.isEditor)
			Debug.Log(tweetStr);
		else
			SocialConnector.Share(string.Empty, RuntimeServices.op_Addition(RuntimeServices.op_Addition(tweetStr, " "), tweetUrl), ssFilePath);
		bTweetWindow = false;
	}

	/// <summary>
	/// Immediate-mode GUI, laid out in a virtual SCREEN_WIDTH × SCREEN_HEIGHT space. The rest of
	/// the method draws stage info, score counters, the judge gauge, game-over and finale screens,
	/// and modal windows.
	/// </summary>
	public virtual void OnGUI()
	{
		if (gSkin)
		{
			GUI.skin = gSkin;
			// Scales virtual coordinates to the real screen. For example, a 640-wide layout on a
			// 1280-pixel screen is drawn at ×2.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3((float) Screen.width / SCREEN_WIDTH, (float) Screen.height / SCREEN_HEIGHT, (float) 1));
		}
		else
		{
			Debug.Log("StartMenuGUI:GUI Skin object missing");
		}
		// Performs resets requested by the static key handlers. The rest of the GUI is skipped for
		// that event.
		if (shouldResetStatus)
		{
			ResetStatus();
			shouldResetStatus = false;
			return;
		}
		if (bShowDebugScreen)
		{
			Rect rect = new Rect(10f, 10f, 150f, 200f);
			GUI.Window(0, rect, new GUI.WindowFunction(DebugWindow), "Debug");
		}
		if (bStageGame)
		{
			if (bStageClear)
				ShadowText(new Rect((float) 0, SCREEN_HEIGHT / 5 * 2, SCREEN_WIDTH, SCREEN_HEIGHT / 5), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(strStage[StartMenuGui.langIdx], " "), currentStage + 1), " "), strClear[StartMenuGui.langIdx]), GUI.skin.GetStyle("stageClearText"), GUI.skin.GetStyle("huiBlack"));
			if (bShowStageNo)
			{
				Rect rect = new Rect();
				if (bLandscape)
					rect = calcCenterRect(SCREEN_HEIGHT / 3 * 2, SCREEN_HEIGHT / 3 * 2);
				else
					rect = calcCenterRect(SCREEN_WIDTH / 3 * 2, SCREEN_WIDTH / 3 * 2);
				// The info box is split into 11 equal rows, and the label column takes half the
				// box width.
				float height = rect.height / 11;
				float num1 = rect.width / 2;
				float width1 = num1 * 0.9f;
				float width2 = num1 * 0.8f;
				GUI.Box(rect, string.Empty);
				float num3 = rect.yMin + height;
				ShadowText(new Rect(rect.xMin, num3, rect.width, height), RuntimeServices.op_Addition(RuntimeServices.op_Addition(strStage[StartMenuGui.langIdx], " "), currentStage + 1), GUI.skin.GetStyle("stageInfoText"), GUI.skin.GetStyle("huiBlack"));
				float num4 = num3 + height;
				float num5 = num4 + height;
				GUI.Label(new Rect(rect.xMin, num5, width1, height), RuntimeServices.op_Addition(strAllCount[StartMenuGui.langIdx], ":"), GUI.skin.GetStyle("stageInfoHeadingText"));
				GUI.Label(new Rect(rect.xMin + num1, num5, width2, height), RuntimeServices.op_Addition(string.Empty, piecesOfStages[currentStage].length), GUI.skin.GetStyle("stageInfoDetailText"));
				float num6 = num5 + height + height;
				GUI.Label(new Rect(rect.xMin, num6, width1, height), RuntimeServices.op_Addition(strTargetScore[StartMenuGui.langIdx], ":"), GUI.skin.GetStyle("stageInfoHeadingText"));
				GUI.Label(new Rect(rect.xMin + num1, num6, width2, height), RuntimeServices.op_Addition(string.Empty, targetScoreOfStages[currentStage]), GUI.skin.GetStyle("stageInfoDetailText"));
				float num7 = num6 + height;
				GUI.Label(new Rect(rect.xMin, num7, width1, height), RuntimeServices.op_Addition(strBestScore[StartMenuGui.langIdx], ":"), GUI.skin.GetStyle("stageInfoHeadingText"));
				Rect position = new Rect(rect.xMin + num1, num7, width2, height);
				// The best score turns to the cleared style and earns a star once it meets the
				// target.
				GUI.Label(position, RuntimeServices.op_Addition(string.Empty, scoreOfStages[currentStage]), scoreOfStages[currentStage] < targetScoreOfStages[currentStage] ? GUI.skin.GetStyle("stageInfoDetailText") : GUI.skin.GetStyle("stageInfoDetailTextCleared"));
				if (scoreOfStages[currentStage] >= targetScoreOfStages[currentStage])
					GUI.Label(new Rect(position.xMax, num7, (float) 32, height), textureStar);
				float num8 = num7 + height + height;
				GUI.Label(new Rect(rect.xMin, num8, width1, height), RuntimeServices.op_Addition(strTargetTime[StartMenuGui.langIdx], ":"), GUI.skin.GetStyle("stageInfoHeadingText"));
				GUI.Label(new Rect(rect.xMin + num1, num8, width2, height), FormatSeconds(targetTimeOfStages[currentStage], true), GUI.skin.GetStyle("stageInfoDetailText"));
				float num9 = num8 + height;
				GUI.Label(new Rect(rect.xMin, num9, width1, height), RuntimeServices.op_Addition(strBestTime[StartMenuGui.langIdx], ":"), GUI.skin.GetStyle("stageInfoHeadingText"));
				position = new Rect(rect.xMin + num1, num9, width2, height);
				// The time star needs a real clear time, not 0, that is at or under the target.
				if (clearTimeOfStages[currentStage] > 0.0 && clearTimeOfStages[currentStage] <= targetTimeOfStages[currentStage])
				{
					GUI.Label(position, FormatSeconds(clearTimeOfStages[currentStage], true), GUI.skin.GetStyle("stageInfoDetailTextCleared"));
					GUI.Label(new Rect(position.xMax, num9, (float) 32, height), textureStar);
				}
				else
					GUI.Label(position, FormatSeconds(clearTimeOfStages[currentStage], true), GUI.skin.GetStyle("stageInfoDetailText"));
			}
		}
		if (bShowSafeText)
			GUI.Label(new Rect((float) 0, SCREEN_HEIGHT / 5, SCREEN_WIDTH, SCREEN_HEIGHT / 5), textureSafe);
		if (isLoading)
			ShadowText(new Rect((float) 0, SCREEN_HEIGHT / 10 * 4, SCREEN_WIDTH, SCREEN_HEIGHT / 10), "Loading...", GUI.skin.GetStyle("huiGray"), GUI.skin.GetStyle("huiWhite"));
		if (numPlayers == 1)
		{
			if (!bStageGame)
			{
				if (bLandscape)
				{
					GUI.Box(new Rect(SCREEN_WIDTH * 3 / 4 - 20, SCREEN_HEIGHT - 80, SCREEN_WIDTH / 4 + 15, (float) 75), string.Empty);
					GUI.Label(new Rect(SCREEN_WIDTH * 3 / 4 - 20, SCREEN_HEIGHT - 90, SCREEN_WIDTH / 8 + 20, (float) 50), "HI-SCORE:", GUI.skin.GetStyle("counter"));
					GUI.Label(new Rect(SCREEN_WIDTH * 3 / 4 - 20, SCREEN_HEIGHT - 50, SCREEN_WIDTH / 8 + 20, (float) 50), "SCORE:", GUI.skin.GetStyle("counter"));
					if (highScoreUpdate)
						GUI.Label(new Rect(SCREEN_WIDTH * 3 / 4 - 5, SCREEN_HEIGHT - 90, SCREEN_WIDTH / 4 - 10, (float) 50), RuntimeServices.op_Addition(string.Empty, highScore), GUI.skin.GetStyle("counter-updating"));
					else
						GUI.Label(new Rect(SCREEN_WIDTH * 3 / 4 - 5, SCREEN_HEIGHT - 90, SCREEN_WIDTH / 4 - 10, (float) 50), RuntimeServices.op_Addition(string.Empty, highScore), GUI.skin.GetStyle("counter"));
					if (scoreUpdate)
						GUI.Label(new Rect(SCREEN_WIDTH * 3 / 4 - 5, SCREEN_HEIGHT - 50, SCREEN_WIDTH / 4 - 10, (float) 50), RuntimeServices.op_Addition(string.Empty, score), GUI.skin.GetStyle("counter-updating"));
					else
						GUI.Label(new Rect(SCREEN_WIDTH * 3 / 4 - 5, SCREEN_HEIGHT - 50, SCREEN_WIDTH / 4 - 10, (float) 50), RuntimeServices.op_Addition(string.Empty, score), GUI.skin.GetStyle("counter"));
				}
				else
				{
					GUI.Box(new Rect(SCREEN_WIDTH / 2 + 5, SCREEN_HEIGHT - 80, SCREEN_WIDTH / 2 - 10, (float) 75), string.Empty);
					GUI.Label(new Rect(SCREEN_WIDTH / 2, SCREEN_HEIGHT - 90, SCREEN_WIDTH / 4 + 20, (float) 50), "HI-SCORE:", GUI.skin.GetStyle("counter"));
					GUI.Label(new Rect(SCREEN_WIDTH / 2, SCREEN_HEIGHT - 50, SCREEN_WIDTH / 4 + 20, (float) 50), "SCORE:", GUI.skin.GetStyle("counter"));
					if (highScoreUpdate)
						GUI.Label(new Rect(SCREEN_WIDTH / 2, SCREEN_HEIGHT - 90, SCREEN_WIDTH / 2 - 10, (float) 50), RuntimeServices.op_Addition(string.Empty, highScore), GUI.skin.GetStyle("counter-updating"));
					else
						GUI.Label(new Rect(SCREEN_WIDTH / 2, SCREEN_HEIGHT - 90, SCREEN_WIDTH / 2 - 10, (float) 50), RuntimeServices.op_Addition(string.Empty, highScore), GUI.skin.GetStyle("counter"));
					if (scoreUpdate)
						GUI.Label(new Rect(SCREEN_WIDTH / 2, SCREEN_HEIGHT - 50, SCREEN_WIDTH / 2 - 10, (float) 50), RuntimeServices.op_Addition(string.Empty, score), GUI.skin.GetStyle("counter-updating"));
					else
						GUI.Label(new Rect(SCREEN_WIDTH / 2, SCREEN_HEIGHT - 50, SCREEN_WIDTH / 2 - 10, (float) 50), RuntimeServices.op_Addition(string.Empty, score), GUI.skin.GetStyle("counter"));
				}
			}
			else
			{
				Rect counterRect;
				if (bLandscape)
					counterRect = new Rect(SCREEN_WIDTH - 550, SCREEN_HEIGHT - 85, (float) 540, (float) 80);
				else
					counterRect = new Rect((float) 120, SCREEN_HEIGHT - 85, SCREEN_WIDTH - 120 - 10, (float) 80);
				GUI.Box(new Rect(counterRect.xMin - 5, counterRect.yMin, counterRect.width + 10, counterRect.height), string.Empty);
				int num1 = 120;
				int num2 = 100;
				float width = counterRect.width - num1 - num2 - 50;
				float num3 = counterRect.xMin + num1 + 25;
				GUI.Label(new Rect(counterRect.xMin, counterRect.yMin, (float) num1, (float) 40), "Stage:", GUI.skin.GetStyle("counterTitle"));
				GUI.Label(new Rect(counterRect.xMin, counterRect.yMin, (float) num1, (float) 40), RuntimeServices.op_Addition(string.Empty, currentStage + 1), GUI.skin.GetStyle("counter"));
				GUI.Label(new Rect(counterRect.xMin, counterRect.yMin + 40, (float) 32, (float) 40), TextureKinokoMini);
				// Turn progress, for example "3/10" on the third piece of a ten-piece stage.
				GUI.Label(new Rect(counterRect.xMin, counterRect.yMin + 40, (float) num1, (float) 40), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, turnIndex + 1), "/"), piecesOfStages[currentStage].length), GUI.skin.GetStyle("counter"));
				GUI.Label(new Rect(num3, counterRect.yMin, width, (float) 40), "HI-SCORE:", GUI.skin.GetStyle("counterTitle"));
				GUI.Label(new Rect(num3, counterRect.yMin + 40, width, (float) 40), "SCORE:", GUI.skin.GetStyle("counterTitle"));
				GUI.Label(new Rect(num3, counterRect.yMin, width, (float) 40), RuntimeServices.op_Addition(string.Empty, scoreOfStages[currentStage]), GUI.skin.GetStyle("counter"));
				if (scoreUpdate)
					GUI.Label(new Rect(num3, counterRect.yMin + 40, width, (float) 40), RuntimeServices.op_Addition(string.Empty, score), GUI.skin.GetStyle("counter-updating"));
				else
					GUI.Label(new Rect(num3, counterRect.yMin + 40, width, (float) 40), RuntimeServices.op_Addition(string.Empty, score), GUI.skin.GetStyle("counter"));
				float num4 = counterRect.xMax - num2;
				GUI.Label(new Rect(num4, counterRect.yMin, (float) num2, (float) 40), FormatSeconds(clearTimeOfStages[currentStage], false), GUI.skin.GetStyle("counter"));
				if (gameOver)
					GUI.Label(new Rect(num4, counterRect.yMin + 40, (float) num2, (float) 40), FormatSeconds(0.0f, false), GUI.skin.GetStyle("counter"));
				else
					GUI.Label(new Rect(num4, counterRect.yMin + 40, (float) num2, (float) 40), this.FormatSeconds(stageStartTime == 0.0 ? stageFinishTime : Time.time - stageStartTime, false), GUI.skin.GetStyle("counter"));
			}
		}
		if (gameOver)
		{
			if (numPlayers == 1)
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer && StartMenuGui.bUseGameCenter && (GameCenter.IsAuthenticated() && GUI.Button(new Rect((float) 5, (float) 5, SCREEN_WIDTH / 10, SCREEN_WIDTH / 10), TexutureLanking)))
					GameCenter.ShowLeaderboard();
				// One player always sees the last loser texture. Multiplayer picks the texture for
				// the player whose turn it was.
				if (bLandscape)
					GUI.DrawTexture(new Rect(SCREEN_WIDTH / 8, SCREEN_HEIGHT / 6, SCREEN_WIDTH / 8 * 6, (float) 140), textureLoserText[textureLoserText.Length - 1], ScaleMode.ScaleToFit);
				else
					GUI.DrawTexture(new Rect(SCREEN_WIDTH / 8, SCREEN_HEIGHT / 5, SCREEN_WIDTH / 8 * 6, (float) 140), textureLoserText[textureLoserText.Length - 1], ScaleMode.ScaleToFit);
			}
			else if (bLandscape)
				GUI.DrawTexture(new Rect(SCREEN_WIDTH / 8, SCREEN_HEIGHT / 6, SCREEN_WIDTH / 8 * 6, (float) 140), textureLoserText[turnIndex % numPlayers], ScaleMode.ScaleToFit);
			else
				GUI.DrawTexture(new Rect(SCREEN_WIDTH / 8, SCREEN_HEIGHT / 5, SCREEN_WIDTH / 8 * 6, (float) 140), textureLoserText[turnIndex % numPlayers], ScaleMode.ScaleToFit);
			string controlName;
			string styleName;
			if (bLandscape)
			{
				controlName = "GO1";
				styleName = controlName == focusedControl ? "FocusedPlayersButton" : "PlayersButton";
				if (GUI.Button(new Rect(SCREEN_WIDTH / 4, SCREEN_HEIGHT / 2 - 60, SCREEN_WIDTH / 2, (float) 100), !bJapanese ? "Retry" : "\u30ea\u30c8\u30e9\u30a4", GUI.skin.GetStyle(styleName)))
					ResetStatus();
				controlName = "GO2";
				styleName = controlName == focusedControl ? "FocusedPlayersButton" : "PlayersButton";
				if (GUI.Button(new Rect(SCREEN_WIDTH / 4, SCREEN_HEIGHT / 2 + 100, SCREEN_WIDTH / 2, (float) 100), !bJapanese ? "Top Menu" : "\u30c8\u30c3\u30d7\u30e1\u30cb\u30e5\u30fc\u3078", GUI.skin.GetStyle(styleName)))
				{
					isLoading = true;
					SceneManager.LoadScene("StartMenu");
					bEnableWindow = false;
				}
			}
			else
			{
				controlName = "GO1";
				styleName = controlName == focusedControl ? "FocusedPlayersButton" : "PlayersButton";
				if (GUI.Button(new Rect(SCREEN_WIDTH / 2 - SCREEN_WIDTH / 3 * 2 / 2, SCREEN_HEIGHT / 2 - 60, SCREEN_WIDTH / 3 * 2, (float) 100), !bJapanese ? "Retry" : "\u30ea\u30c8\u30e9\u30a4", GUI.skin.GetStyle(styleName)))
					ResetStatus();
				controlName = "GO2";
				styleName = controlName == focusedControl ? "FocusedPlayersButton" : "PlayersButton";
				if (GUI.Button(new Rect(SCREEN_WIDTH / 2 - SCREEN_WIDTH / 3 * 2 / 2, SCREEN_HEIGHT / 2 + 100, SCREEN_WIDTH / 3 * 2, (float) 100), !bJapanese ? "Top Menu" : "\u30c8\u30c3\u30d7\u30e1\u30cb\u30e5\u30fc\u3078", GUI.skin.GetStyle(styleName)))
				{
					isLoading = true;
					SceneManager.LoadScene("StartMenu");
					bEnableWindow = false;
				}
			}
			// Moves keyboard focus onto Retry when the game-over screen first shows.
			if (focusedControl.Substring(0, 2) != "GO")
				focusedControl = "GO1";
		}
		else if (bAllStageCleared)
		{
			if (bLandscape)
				GUI.Label(new Rect((float) 0, SCREEN_HEIGHT / 5 * 4, SCREEN_WIDTH, SCREEN_HEIGHT / 5), "CONGRATULATIONS!", GUI.skin.GetStyle("stageClearText"));
			else
				GUI.Label(new Rect((float) 0, SCREEN_WIDTH / 5 * 4, SCREEN_WIDTH, SCREEN_HEIGHT / 5), "CONGRATULATIONS!", GUI.skin.GetStyle("stageClearText"));
		}
		else
		{
			Rect rect;
			if (bLandscape)
				rect = new Rect(5f, 5f, 20f, 370f);
			else
				rect = new Rect(5f, SCREEN_HEIGHT / 2, 20f, 370f);
			GUI.Box(rect, string.Empty);
			// Judge gauge: starting two seconds after release, fills from the bottom in proportion
			// to elapsed/judgeTime. For example, 3.5 s of 7 s fills (370−4)×0.5 = 183 units.
			if (!bStageClear && !cursor && Time.time > lastTime + 2.0)
			{
				float num1 = Time.time - lastTime;
				if (num1 > judgeTime)
					num1 = judgeTime;
				float num2 = (rect.height - 4f) * (num1 / judgeTime);
				float num3 = rect.yMin + 2 + (rect.height - 4f) - num2;
				GUI.Box(new Rect(rect.xMin + 2f, num3, rect.width - 4f, num2), string.Empty, GUI.skin.GetStyle("box-green"));
			}
			if (!bValviliaSTB)
			{
				if (bLandscape)
				{
					if (GUI.Button(new Rect(SCREEN_WIDTH - SCREEN_HEIGHT / 10 - 5, (float) 5, SCREEN_HEIGHT / 10, SCREEN_HEIGHT / 10), TexturePause))
					{
						bPause = true;
						Time.timeScale = (float) 0;
					}
				}
				else if (GUI.Button(new Rect(SCREEN_WIDTH / 10 * 9 - 5, (float) 5, SCREEN_WIDTH / 10, SCREEN_WIDTH / 10), TexturePause))
				{
					bPause = true;
					Time.timeScale = (float) 0;
				}
			}
			// In multiplayer, shows whose turn it is once a new piece has waited a second without
			// being grabbed.
			if (numPlayers != 1 && (cursor && !bDragCursor && Time.time > lastTime + 1.0))
				GUI.Label(new Rect((float) 0, SCREEN_HEIGHT / 10 * 1.5f, SCREEN_WIDTH, SCREEN_HEIGHT / 10), textureTurnText[turnIndex % numPlayers]);
		}
		// The button is tested before bTweetWindow, so a click during a running capture is
		// ignored.
		if (!bValviliaSTB && (GUI.Button(new Rect((float) 5, SCREEN_HEIGHT - 80 - 5, (float) 80, (float) 80), TextureCamera) && !bTweetWindow))
		{
			bTweetWindow = true;
			StartCoroutine(TakeScreenShot());
			StartCoroutine(Shutter());
		}
		if (bPause)
		{
			if (bLandscape)
				ModalWindowX.ModalWindow(calcCenterRect(SCREEN_WIDTH / 3, 340 + (!bStageGame ? 0 : 110)), string.Empty, PauseWindow);
			else
				ModalWindowX.ModalWindow(calcCenterRect(SCREEN_WIDTH / 2, 340 + (!bStageGame ? 0 : 110)), string.Empty, PauseWindow);
		}
		if (bStageSelectWindow)
		{
			// Holds time frozen for as long as the stage grid is open. ResetStatus restores it
			// when a stage is chosen.
			Time.timeScale = (float) 0;
			if (bLandscape)
				ModalWindowX.ModalWindowGUI(calcCenterRect(SCREEN_HEIGHT / 4f * 3f, SCREEN_HEIGHT / 4f * 3f), string.Empty, StageSelectWindow);
			else
				ModalWindowX.ModalWindowGUI(calcCenterRect(SCREEN_WIDTH / 4f * 3f, SCREEN_HEIGHT / 4f * 3f), string.Empty, StageSelectWindow);
		}
		if (bQueryExitDialog)
		{
			if (bLandscape)
				ModalWindowX.ModalWindow(calcCenterRect(SCREEN_WIDTH / 3 * 2, (float) 300), string.Empty, OnQueryExitDialog);
			else
				ModalWindowX.ModalWindow(calcCenterRect(SCREEN_WIDTH / 3 * 2, (float) 300), string.Empty, OnQueryExitDialog);
		}
	}

	/// <summary>
	/// Draws the text twice, with the shadow style offset by two units first, so the main text sits
	/// on top.
	/// </summary>
	public static void ShadowText(Rect position, string text, GUIStyle style, GUIStyle shadowStyle)
	{
		GUI.Label(new Rect(position.xMin + 2, position.yMin + 2, position.width, position.height), text, shadowStyle);
		GUI.Label(position, text, style);
	}

	/// <summary>
	/// Lists round state, play counters, FPS and the live stage time.
	/// </summary>
	public virtual void DebugWindow(int windowID)
	{
		GUILayout.Label(RuntimeServices.op_Addition("bStageGame: ", bStageGame), GUI.skin.GetStyle("DebugLabel"));
		GUILayout.Label(RuntimeServices.op_Addition("currentStage: ", currentStage), GUI.skin.GetStyle("DebugLabel"));
		GUILayout.Label(RuntimeServices.op_Addition("deltatime: ", Time.deltaTime), GUI.skin.GetStyle("DebugLabel"));
		GUILayout.Label(RuntimeServices.op_Addition("turnIndex: ", turnIndex), GUI.skin.GetStyle("DebugLabel"));
		GUILayout.Label(RuntimeServices.op_Addition("numSucceed: ", numSucceed), GUI.skin.GetStyle("DebugLabel"));
		GUILayout.Label(RuntimeServices.op_Addition("maxSucceed: ", maxSucceed), GUI.skin.GetStyle("DebugLabel"));
		GUILayout.Label(RuntimeServices.op_Addition("totalPlayCount: ", totalPlayCount), GUI.skin.GetStyle("DebugLabel"));
		GUILayout.Label(RuntimeServices.op_Addition("fps: ", fpsText), GUI.skin.GetStyle("DebugLabel"));
		GUILayout.Label(RuntimeServices.op_Addition("stageStartTime: ", stageStartTime == 0.0 ? "--" : FormatSeconds(Time.time - stageStartTime, false)), GUI.skin.GetStyle("DebugLabel"));
	}

	/// <summary>
	/// Pause menu with New Game, Select Stage (stage mode only), Top Menu and Resume. Buttons with
	/// the focused name get the focused style so keyboard focus is visible.
	/// </summary>
	public virtual void PauseWindow(int windowID)
	{
		string controlName1 = "PA1";
		string styleName1 = controlName1 == focusedControl ? "FocusedNormalButton" : "NormalButton";
		if (GUILayout.Button(!bJapanese ? "New Game" : "\u30ea\u30b9\u30bf\u30fc\u30c8", GUI.skin.GetStyle(styleName1), GUILayout.MinHeight((float) 80)))
		{
			ResetStatus();
			bPause = false;
		}
		else
		{
			GUILayout.Space((float) 30);
			if (bStageGame)
			{
				string controlName2 = "PA2";
				string styleName2 = controlName2 == focusedControl ? "FocusedNormalButton" : "NormalButton";
				if (GUILayout.Button(!bJapanese ? "Select Stage" : "\u30b9\u30c6\u30fc\u30b8\u9078\u629e", GUI.skin.GetStyle(styleName2), GUILayout.MinHeight((float) 80)))
				{
					Time.timeScale = (float) 1;
					bPause = false;
					bStageSelectWindow = true;
					// Opens the page holding the current stage. Offset 9 is shown in slot 10,
					// because slot 9 holds the "<<" button. For example, stage 19 gives page 1 and
					// ST10.
					currentPage = currentStage / 10;
					int num = currentStage % 10;
					if (num == 9)
						num = 10;
					focusedControl = string.Format("ST{0:00}", num);
					return;
				}
				GUILayout.Space((float) 30);
			}
			string controlName3 = "PA3";
			string styleName3 = controlName3 == focusedControl ? "FocusedNormalButton" : "NormalButton";
			if (GUILayout.Button(!bJapanese ? "Top Menu" : "\u30c8\u30c3\u30d7\u30e1\u30cb\u30e5\u30fc\u306b\u623b\u308b", GUI.skin.GetStyle(styleName3), GUILayout.MinHeight((float) 80)))
			{
				Time.timeScale = (float) 1;
				bPause = false;
				isLoading = true;
				SceneManager.LoadScene("StartMenu");
				bEnableWindow = false;
				// Clearing focus to XX0 means keypad input on the next scene's screen does not
				// arrive as pause-menu navigation.
				focusedControl = "XX0";
			}
			else
			{
				GUILayout.Space((float) 30);
				string controlName4 = "PA4";
				string styleName4 = controlName4 == focusedControl ? "FocusedNormalButton" : "NormalButton";
				if (GUILayout.Button(!bJapanese ? "Resume" : "\u30b2\u30fc\u30e0\u3092\u7d9a\u3051\u308b", GUI.skin.GetStyle(styleName4), GUILayout.MinHeight((float) 80)))
				{
					Time.timeScale = (float) 1;
					bPause = false;
					focusedControl = "XX0";
				}
				else if (focusedControl.Substring(0, 2) != "PA")
					focusedControl = "PA4";
			}
		}
	}

	/// <summary>
	/// Exit confirmation. Yes quits; No restores focus and time.
	/// </summary>
	public virtual void OnQueryExitDialog(int windowID)
	{
		GUILayout.Label("\u30ad\u30ce\u30b3\u30d0\u30e9\u30f3\u30b9\u3092\u7d42\u308f\u308a\u307e\u3059\u3002\n\u3088\u308d\u3057\u3044\u3067\u3059\u304b\uff1f\n", GUI.skin.GetStyle("NormalText"));
		string controlName1 = "EX1";
		string styleName1 = controlName1 == focusedControl ? "FocusedNormalButton" : "NormalButton";
		if (GUILayout.Button("\u306f\u3044", GUI.skin.GetStyle(styleName1), GUILayout.MinHeight((float) 80)))
		{
			Application.Quit();
			bQueryExitDialog = false;
		}
		else
		{
			string controlName2 = "EX2";
			string styleName2 = controlName2 == focusedControl ? "FocusedNormalButton" : "NormalButton";
			if (GUILayout.Button("\u3044\u3044\u3048", GUI.skin.GetStyle(styleName2), GUILayout.MinHeight((float) 80)))
			{
				bQueryExitDialog = false;
				focusedControl = previousFocusedControl;
				Time.timeScale = (float) 1;
			}
			else if (focusedControl.Substring(0, 2) != "EX")
				focusedControl = "EX1";
		}
	}

	/// <summary>
	/// Draws a 3×4 grid of stage buttons for the current page. Slot 9 is "&lt;&lt;", slot 11 is
	/// "&gt;&gt;", and slots 0–8 plus slot 10 show ten stages. It also records which cells can take
	/// keyboard focus.
	/// </summary>
	public virtual void StageSelectWindow(int windowID)
	{
		int columns = 3;
		int rows = 4;
		float windowWidth = SCREEN_WIDTH / 4f * 3f;
		float windowHeight = SCREEN_HEIGHT / 4f * 3f;
		if (bLandscape)
			windowWidth = SCREEN_HEIGHT / 4f * 3f;
		float cellWidth = windowWidth / columns;
		float cellHeight = windowHeight / rows;
		int margin = 5;
		float width = cellWidth - margin * 2;
		float height = cellHeight - margin * 2;
		if (bStageTest)
		{
			maxClearedStage = maxStage;
		}
		else
		{
			maxClearedStage = 0;
			// Counts cleared stages from the start, stopping at the first with clear time 0. That
			// stage is the highest one allowed.
			for (; maxClearedStage < maxStage && clearTimeOfStages[maxClearedStage] != 0; ++maxClearedStage)
			{
			}
		}
		int cellIndex = 0;
		for (int row = 0; row < rows; ++row)
		{
			for (int column = 0; column < columns; ++column)
			{
				int slot = row * columns + column;
				Rect rect = new Rect(column * cellWidth + margin, row * cellHeight + margin, width, height);
				// The cell index and slot are the same number, so names ST00 to ST11 match
				// stageSelectMatrix entries.
				string controlName = string.Format("ST{0:00}", slot);
				string styleName = controlName == focusedControl ? "stageButtonFocused" : "stageButton";
				if (slot == 9)
				{
					stageSelectMatrix[cellIndex] = currentPage > 0;
					if (currentPage > 0 && GUI.Button(rect, "<<", GUI.skin.GetStyle(styleName)))
					{
						bStageSelectWindow = false;
						--currentPage;
						bStageSelectWindow = true;
						// On the first page "<<" disappears, so focus moves to ">>".
						if (currentPage < 1)
							focusedControl = "ST11";
					}
				}
				else if (slot == 11)
				{
					stageSelectMatrix[cellIndex] = currentPage < maxPage;
					if (currentPage < maxPage && GUI.Button(rect, ">>", GUI.skin.GetStyle(styleName)))
					{
						bStageSelectWindow = false;
						++currentPage;
						bStageSelectWindow = true;
						if (currentPage >= maxPage)
							focusedControl = "ST09";
					}
				}
				else
				{
					if (slot == 10)
						slot = 9;
					// Slot 10 shows page offset 9. For example, page 1, slot 10 is stage 19,
					// labelled "20".
					int stage = currentPage * 10 + slot;
					if (stage < maxStage)
					{
						if (bStageTest || stage <= maxClearedStage)
						{
							stageSelectMatrix[cellIndex] = true;
							if (GUI.Button(rect, RuntimeServices.op_Addition(string.Empty, stage + 1), GUI.skin.GetStyle(styleName)))
							{
								currentStage = stage;
								ResetStatus();
							}
							// Stars range from 0 to 3: one for clearing, one for meeting the
							// target time and one for meeting the target score. textureStars needs
							// at least four entries.
							int stars = 0;
							if (clearTimeOfStages[stage] != 0.0)
							{
								++stars;
								if (clearTimeOfStages[stage] <= targetTimeOfStages[stage])
									++stars;
								if (scoreOfStages[stage] >= targetScoreOfStages[stage])
									++stars;
							}
							GUI.Label(new Rect(rect.xMin, (float) ((double) rect.yMin + (double) height / 2.0), width, height / 2), textureStars[stars]);
						}
						else
						{
							stageSelectMatrix[cellIndex] = false;
							GUI.Button(rect, RuntimeServices.op_Addition(string.Empty, stage + 1), GUI.skin.GetStyle("stageButtonDisabled"));
						}
					}
					else
						stageSelectMatrix[cellIndex] = false;
				}
				++cellIndex;
			}
		}
	}

	/// <summary>
	/// Formats seconds as mm:ss or mm:ss.hh; 0 gives dashes. For example, 83.456 s gives 8345
	/// hundredths, which is minutes 1, seconds 23 and hundredths 45, so "01:23.45".
	/// </summary>
	private string FormatSeconds(float elapsed, bool bHundredths)
	{
		string str;
		if (elapsed == 0.0)
		{
			str = !bHundredths ? "--:--" : "--:--.--";
		}
		else
		{
			int allHundredths = (int) (elapsed * 100f);
			int minutes = allHundredths / 6000;
			int seconds = allHundredths % 6000 / 100;
			int hundredths = allHundredths % 100;
			str = !bHundredths ? string.Format("{0:00}:{1:00}", minutes, seconds) : string.Format("{0:00}:{1:00}.{2:00}", minutes, seconds, hundredths);
		}
		return str;
	}

	/// <summary>
	/// Centres a rectangle of the given size in the virtual screen.
	/// </summary>
	public virtual Rect calcCenterRect(float width, float height)
	{
		return new Rect((SCREEN_WIDTH - width) / 2f, (SCREEN_HEIGHT - height) / 2f, width, height);
	}

	/// <summary>
	/// Handles a released keypad key: moves focus within whichever menu focusedControl names,
	/// activates the focused item on 5, and in gameplay ends a key press or queues the center-key
	/// release.
	/// </summary>
	public static void KeyActionUp(string strIndex)
	{
		if (!bEnableWindow)
			return;
		int num1 = UnityBuiltins.parseInt(strIndex);
		int result;
		if (num1 == 9)
		{
			// Menu key only pauses during gameplay, not over another menu.
			if (!(focusedControl.Substring(0, 2) == "XX"))
				return;
			Time.timeScale = (float) 0;
			bPause = true;
		}
		else if (focusedControl.Substring(0, 2) == "EX")
		{
			// The exit dialog's index is 1 or 2. Up and down move between them, clamped, and 5
			// either quits or restores focus and time.
			result = UnityBuiltins.parseInt(focusedControl.Substring(2, 1));
			if (num1 == 5)
			{
				if (result == 1)
				{
					Application.Quit();
					bQueryExitDialog = false;
				}
				else
				{
					if (result == 2)
						bQueryExitDialog = false;
					focusedControl = previousFocusedControl;
					Time.timeScale = (float) 1;
					bQueryExitDialog = false;
				}
			}
			else
			{
				if (num1 == 8)
					--result;
				else if (num1 == 2)
					++result;
				if (result < 1)
					result = 1;
				if (result > 2)
					result = 2;
				focusedControl = RuntimeServices.op_Addition("EX", result);
			}
		}
		else if (focusedControl.Substring(0, 2) == "ST")
		{
			// Stage-grid index is two digits, 00–11, matching the cell names.
			result = UnityBuiltins.parseInt(focusedControl.Substring(2, 2));
			if (num1 == 5)
			{
				if (result == 9)
				{
					bStageSelectWindow = false;
					--currentPage;
					bStageSelectWindow = true;
					if (currentPage < 1)
						focusedControl = "ST11";
				}
				else if (result == 11)
				{
					bStageSelectWindow = false;
					++currentPage;
					bStageSelectWindow = true;
					if (currentPage >= maxPage)
						focusedControl = "ST09";
				}
				else
				{
					if (result == 10)
						result = 9;
					currentStage = currentPage * 10 + result;
					CallResetStatus();
				}
			}
			else
			{
				int index1;
				// Up moves back one row, three cells, and left moves back one. It then searches
				// backward for the nearest focusable cell. For example, from ST04, up tries 1,
				// then 0. If no cell is found, focus goes to 9.
				if (num1 == 8 || num1 == 4)
				{
					if (num1 == 8)
						result -= 2;
					--result;
					if (result < 0)
						result = 0;
					for (index1 = result; index1 >= 0; --index1)
					{
						if (stageSelectMatrix[index1])
						{
							result = index1;
							break;
						}
					}
					if (index1 < 0)
						result = 9;
				}
				else if (num1 == 2 || num1 == 6)
				{
					// Down moves forward three cells and right one, capped at 11. It then searches
					// forward for a focusable cell and falls back to 9 if none is found.
					if (num1 == 2)
						result += 2;
					++result;
					if (result > 11)
						result = 11;
					index1 = result;
					while (index1 < 12)
					{
						if (stageSelectMatrix[index1])
						{
							result = index1;
							break;
						}
						++index1;
					}
					if (index1 > 11)
						result = 9;
				}
				focusedControl = string.Format("ST{0:00}", result);
			}
		}
		else if (focusedControl.Substring(0, 2) == "GO")
		{
			// Game over has Retry (1) and Top Menu (2). Up and down are clamped to that range.
			result = UnityBuiltins.parseInt(focusedControl.Substring(2, 1));
			if (num1 == 5)
			{
				if (result == 1)
				{
					CallResetStatus();
				}
				else
				{
					isLoading = true;
					SceneManager.LoadScene("StartMenu");
					bEnableWindow = false;
				}
			}
			else
			{
				switch (num1)
				{
				case 8:
					--result;
					break;
				case 2:
					++result;
					break;
				}
				if (result < 1)
					result = 1;
				if (result > 2)
					result = 2;
				focusedControl = RuntimeServices.op_Addition("GO", result);
			}
		}
		else if (focusedControl.Substring(0, 2) == "PA")
		{
			result = UnityBuiltins.parseInt(focusedControl.Substring(2, 1));
			if (num1 == 5)
			{
				Time.timeScale = (float) 1;
				bPause = false;
				if (result == 1) {
					CallResetStatus();
				} else 	if (result == 2) {
					bStageSelectWindow = true;
					currentPage = currentStage / 10;
					result = currentStage % 10;
					if (result == 9)
						result = 10;
					focusedControl = string.Format("ST{0:00}", result);
				} else 	if (result == 3) {
					isLoading = true;
					SceneManager.LoadScene("StartMenu");
					bEnableWindow = false;
				} else 	if (result == 4)
					focusedControl = "XX0";
			}
			else
			{
				// Pause navigation skips item 2, Select Stage, outside stage mode, because that
				// button is not drawn there.
				switch (num1)
				{
				case 8:
					--result;
					if (result == 2 && !bStageGame)
						--result;
					break;
				case 2:
					++result;
					if (result == 2 && !bStageGame)
						++result;
					break;
				}
				if (result < 1)
					result = 1;
				if (result > 4)
					result = 4;
				focusedControl = RuntimeServices.op_Addition("PA", result);
			}
		}
		else
		{
			// Gameplay: center queues a release for Update. Releasing any key ends the hold and
			// resets the repeat timer.
			if (num1 == 5)
				nDirectionKeyEvent = num1;
			bKeyPressing = false;
			keyTimer = 0.0f;
		}
	}

	/// <summary>
	/// Handles a pressed keypad key during gameplay only. It starts a direction hold for Update's
	/// movement and ignores further presses until KeyActionUp ends it.
	/// </summary>
	public static void KeyActionDown(string strIndex)
	{
		if (!bEnableWindow)
			return;
		int num = UnityBuiltins.parseInt(strIndex);
		if (num == 9)
			return;
		if ((focusedControl.Substring(0, 2) == "ST"))
			return;
		if ((focusedControl.Substring(0, 2) == "GO"))
			return;
		if ((focusedControl.Substring(0, 2) == "PA"))
			return;
		if ((focusedControl.Substring(0, 2) == "EX"))
			return;
		if (!bKeyPressing)
		{
			switch (num)
			{
			case 2:
			case 4:
			case 6:
			case 8:
				nDirectionKeyEvent = num;
				bKeyPressing = true;
				keyTimer = 0.0f;
				break;
			}
		}
	}

	/// <summary>
	/// Static handlers cannot reach the instance, so this asks OnGUI to run ResetStatus on its next
	/// pass. Focus goes back to gameplay.
	/// </summary>
	public static void CallResetStatus()
	{
		shouldResetStatus = true;
		focusedControl = "XX0";
	}
	public virtual void Main()
	{
	}
}
