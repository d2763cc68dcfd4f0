/*
 * Checks the title menu as each device and setting shapes it: language, layout on TV boxes and
 * sticks, which buttons and ads appear, the windows and dialogs opened from it, and how Escape,
 * the arrows and Return move and press the focus. Tests begin with Game.Start or Game.Menu and
 * pick the device with options such as --language, --model, --activity and --platform. Several
 * tests restart within themselves, and each restart puts the menu's statics back to their first
 * values.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TitleScreenShowsTheMenuInTheDevicesLanguageAndLayout()
    {
        // The default start shows the English title with its buttons, version and notice, and the
        // ad banner is shown.
        Game.Start();
        foreach (var line in new[] { "Texture title_en", "Label \"Ver.1.0\" (version)", "Button gear (NormalButton)", "Button \"2 Players\" (PlayersButton)",
            "Button \"6 Players\" (PlayersButton)", "Button (BtnGoogleSignIn)", "Button \"LeaderBoard\" (NormalButton)", "Button goweb_en (NormalButton)",
            "Button \"about Privacy Policy\" (NormalButton)", "Label \"(C)2011-2017 MELMEREL CORPORATION. All Rights Reserved.\" (arial24White)" })
            Assert.True(Game.Shows(line), line);
        Game.Saw("ad banner: shown");

        // Japanese brings its own title and full-width labels.
        Game.Start("--language", "Japanese");
        Assert.True(Game.Shows("Texture title_jp"));
        Assert.Contains("Button \"１人プレイ\"", Game.Screen);

        // SMARTTVBOX lays out a 1280x720 screen with the how-to button, no sign-in and no ad;
        // Player.Events holds only this start's events, which the last check relies on.
        Game.Start("--model", "SMARTTVBOX");
        Assert.StartsWith("scene: StartMenu  time: 0.02  screen: 1280x720", Game.Screen);
        Assert.True(Game.Shows("Button (HowToButton)"));
        Assert.DoesNotContain("BtnGoogleSignIn", Game.Screen);
        Assert.DoesNotContain("ad banner: shown", Player.Events);
    }

    [Fact]
    public void PlayersButtonSavesThePlayersAndStartsTheGame()
    {
        Game.Menu();
        // Loading shows at once, and the player count and game mode 0 are saved before the scene
        // loads 1.2 s later.
        Player.Click("3 Players");
        Assert.True(Game.Shows("Label \"Loading...\" (huiWhite)"));
        Assert.Equal(3, PlayerPrefs.GetInt("numPeople"));
        Assert.Equal(0, PlayerPrefs.GetInt("gameMode"));
        Player.Wait(1.2f);
        Assert.Equal("TheGame", Player.Scene);
        Assert.Equal(3, MainScript.numPlayers);
    }

    [Fact]
    public void OnePlayerChoosesTheGameMode()
    {
        Game.Menu();
        // 1 Player opens the mode window instead of starting a game; Back to title closes it.
        Player.Click("1 Player");
        Assert.True(Game.Shows("Button \"Stage Mode\" (NormalButton)"));
        Player.Click("Back to title");
        Assert.DoesNotContain("Window", Game.Screen);
        Player.Click("1 Player");
        // Stage Mode saves mode 1 and opens the stage window on stage 1; Standard Mode saves 0 and
        // shows the pause button.
        Player.Click("Stage Mode");
        Player.Wait(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("gameMode"));
        Assert.True(Game.Shows("Button \"1\" (stageButtonFocused)"));

        Game.Play("1 Player", "Standard Mode");
        Assert.Equal(0, PlayerPrefs.GetInt("gameMode"));
        Assert.True(Game.Shows("Button pause"));
    }

    [Fact]
    public void OptionsOpenTheWebAndRecommendTheGame()
    {
        Game.Menu();
        // Each item of the web window leaves its own event in the log.
        Player.Click("goweb_en");
        Player.Click("melmerel.jp Home Page");
        Game.Saw("open url: http://melmerel.jp?app=balance");
        Player.Click("goweb_en");
        Player.Click("Review this Application");
        Game.Saw("open url: https://market.android.com/details?id=jp.melmerel.BalanceG");
        Player.Click("goweb_en");
        Player.Click("Recommend to friend");
        Game.Saw("send mail: recommend to a friend");
        Player.Click("goweb_en");
        Player.Click("Back to title");
        Assert.DoesNotContain("Window", Game.Screen);

        // On IPhonePlayer the window offers a gift item, whose event is the last one logged.
        Game.Menu("--platform", "IPhonePlayer");
        Player.Click("goweb_en");
        Player.Click("Gift to a friend");
        Assert.Contains("giftSongsWizard", Player.Events[^1]);
    }

    [Fact]
    public void SettingsShowTheCredits()
    {
        Game.Menu();
        // The screen text shows line breaks as \n; DownArrow scrolls the credits without logging
        // an error.
        Player.Click("gear");
        Player.Click("クレジット表示");
        Assert.Contains("for Android\\n\\n(C)2011-2017 MELMEREL CORPORATION.", Game.Screen);
        Assert.Contains("--\\nid : 0\" (infoLabel)", Game.Screen);
        Player.Key(KeyCode.DownArrow);
        Assert.True(StartMenuGui.scrollPosition.y > 0);
        Assert.DoesNotContain(Player.Events, e => e.StartsWith("error:"));
        Player.Click("Close");
        Player.Click("gear");
        Player.Click("閉じる");
        Assert.DoesNotContain("Window", Game.Screen);

        // On IPhonePlayer the credits begin with the game's two-language title instead of the
        // Android line.
        Game.Menu("--platform", "IPhonePlayer");
        Player.Click("gear");
        Player.Click("クレジット表示");
        Assert.Contains("Label \"キノコバランス / Sky Mushroom\\n\\n(C)", Game.Screen);
    }

    [Fact]
    public void EscapeClosesAWindowThenAsksToQuit()
    {
        Game.Menu();
        // Escape first closes the open window and only then asks to quit; はい quits and logs quit.
        Player.Click("gear");
        Player.Key(KeyCode.Escape);
        Assert.DoesNotContain("Window", Game.Screen);
        Player.Key(KeyCode.Escape);
        Assert.Contains("キノコバランスを終わります。", Game.Screen);
        Player.Click("いいえ");
        Assert.DoesNotContain("Window", Game.Screen);
        Player.Key(KeyCode.Escape);
        Player.Click("はい");
        Assert.True(Player.HasQuit);
        Game.Saw("quit");
    }

    [Fact]
    public void RemoteKeysMoveTheFocusAndPressIt()
    {
        Game.Start();
        // Return answers the notification question by key; the arrows then move the focus and
        // Return presses it, here through the mode window to Stage Mode.
        Player.Key(KeyCode.Return);
        Assert.False(StartMenuGui.bQueryNotificationDialog);
        Player.Key(KeyCode.DownArrow);
        Assert.True(Game.Shows("Button \"3 Players\" (FocusedPlayersButton)"));
        Player.Key(KeyCode.UpArrow);
        Player.Key(KeyCode.Return);
        Assert.Contains("Button \"Standard Mode\"", Game.Screen);
        Player.Key(KeyCode.DownArrow);
        Player.Key(KeyCode.Return);
        Player.Wait(0.1f);
        Assert.Equal("TheGame", Player.Scene);
        Assert.True(MainScript.bStageSelectWindow);
    }

    [Fact]
    public void FocusMovesWithinTheMenusBounds()
    {
        Game.Start();
        // Sets the focus, sends a key code to KeyActionUp and checks where the focus went.
        void Move(string from, string key, string to)
        {
            StartMenuGui.focusedControl = from;
            StartMenuGui.KeyActionUp(key);
            Assert.Equal(to, StartMenuGui.focusedControl);
        }
        // On the default device, 8 from PL1 gives PL0 and stops there, 2 from PL5 gives PL7, and
        // each other move at an edge keeps the focus.
        Move("PL1", "8", "PL0");
        Move("PL0", "8", "PL0");
        Move("PL5", "2", "PL7");
        Move("PL9", "6", "PL9");
        Move("GM3", "2", "GM3");
        Move("EX1", "8", "EX1");
        Move("OP4", "2", "OP4");
        Move("OP1", "8", "OP1");

        // AuActivity adds PLA past PL9; ValviliaActivity brings landscape, grab mode and no ads
        // and sends 2 from PL5 to PL6; LinuxPlayer sends 6 from PL6 to PL9.
        Game.Start("--activity", "AuActivity");
        Move("PL9", "6", "PLA");
        Move("OP3", "8", "OP3");

        Game.Start("--activity", "ValviliaActivity");
        Assert.True(StartMenuGui.bLandscape && StartMenuGui.bGrabMode && !StartMenuGui.bShowAd);
        Move("PL5", "2", "PL6");

        Game.Start("--platform", "LinuxPlayer");
        Move("PL6", "6", "PL9");
    }

    [Fact]
    public void LanguageAndLandscapeComeFromTheDevice()
    {
        // Korean is language 2, with its own title but English labels.
        Game.Start("--language", "Korean");
        Assert.Equal(2, StartMenuGui.langIdx);
        Assert.True(Game.Shows("Texture title_kr"));
        Assert.Contains("Button \"1 Player\"", Game.Screen);

        // SmartTVStick is landscape at 1280 wide and hides the web button.
        Game.Start("--model", "SmartTVStick");
        Assert.True(StartMenuGui.bLandscape && StartMenuGui.bSTS);
        Assert.Equal(1280f, StartMenuGui.SCREEN_WIDTH);
        Assert.DoesNotContain("goweb_en", Game.Screen);
    }

    [Fact]
    public void GooglePlaySignsInAndShowsTheLeaderboard()
    {
        Game.Menu();
        // Signing in swaps in the sign-out button, and the leaderboard then reports no scores.
        Player.Click("BtnGoogleSignIn");
        Assert.True(Game.Shows("Button (BtnGoogleSignOut)"));
        Player.Click("LeaderBoard");
        Game.Saw("leaderboard: no scores");
    }

    [Fact]
    public void AdBannerIsSuspendedDuringAGame()
    {
        // Starting a game suspends the banner with no other banner event, and returning to the top
        // menu resumes it.
        Game.Play("2 Players");
        Assert.Equal(new[] { "ad banner: shown", "ad banner: suspended" }, Player.Events.FindAll(e => e.StartsWith("ad banner")));
        Player.Click("pause");
        Player.Click("Top Menu");
        Player.Wait(0.1f);
        Game.Saw("ad banner: resumed");
    }
}
