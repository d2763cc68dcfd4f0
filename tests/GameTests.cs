/*
 * Plays whole games through Game and Player, then checks the screen, the event log, the statics
 * and the saved preferences: scoring and safe judgment, falls into the sea, turns among players,
 * stage mode with its stars and times, pause and quit dialogs, key focus, cameras, screenshots,
 * faces and drifters. Each test begins with Game.Play, Game.Menu or Game.Start, which put the
 * game's statics back to their first values and give it a new data folder, so tests share no state
 * and run one at a time. The Player.Wait lengths place each check before or after a moment the
 * game acts, so changing one can move a check across an event.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Looks up a camera by the name of its object in the loaded scene.
    /// </summary>
    static Camera Cam(string name) { return GameObject.Find(name).GetComponent<Camera>(); }

    [Fact]
    public void SafePieceScoresByItsMassAndDistanceAndTheNextLandsOnIt()
    {
        Game.Play("1 Player", "Standard Mode");
        // Drop(20) drags 20 pixels along x, so the piece rests off the origin and the distance
        // term of the score below isn't zero.
        var first = Game.Drop(20);
        // The safe sound must not come within 0.5 s of the drop but must come by 1.2 s; the two
        // waits pin that window.
        Player.Wait(0.5f);
        Assert.DoesNotContain("sound: safe", Player.Events);
        Player.Wait(0.7f);
        Game.Saw("sound: safe");
        Assert.True(Game.Shows("Label safe_en"));
        // Expected score is floor(mass × 100 × (distance from origin + 1)) × 10 + 100; for mass 1
        // at distance 0.5 that is floor(150) × 10 + 100 = 1600. The popup text shows it before the
        // score takes it.
        double point = Mathf.Floor(first.GetComponent<Rigidbody>().mass * 100 * (Vector3.Distance(Vector3.zero, first.transform.position) + 1)) * 10 + 100;
        Assert.Contains("Text \"" + point + "\"", Game.Screen);
        // A second later the score has taken the points, and the high score is saved as an int.
        Player.Wait(1);
        Assert.Equal(point, MainScript.score);
        Assert.Equal((int)point, PlayerPrefs.GetInt("keyHighScore"));
        Assert.Contains("Label \"" + point + "\" (counter", Game.Screen);

        // Dropped with no offset, the next piece must land on the first: its collider's bottom at
        // the first's top, to three decimal places.
        var second = Game.Drop();
        Player.Wait(2);
        Assert.Equal(first.GetComponent<Collider>().bounds.max.y, second.GetComponent<Collider>().bounds.min.y, 3);
        // Three pieces: the two placed and the next one waiting.
        Assert.Equal(3, Game.Pieces.Length);
    }

    [Fact]
    public void PieceInTheSeaEndsTheGameAndReportsTheScore()
    {
        // Signs in before playing so the leaderboard click at the end reports scores; Play can't
        // be used here because the sign-in must come between the menu and the players button.
        Game.Menu();
        Player.Click("BtnGoogleSignIn");
        Player.Click("1 Player");
        Player.Click("Standard Mode");
        Player.Wait(1.2f);
        Game.Drop();
        Player.Wait(2.2f);
        // The score after one safe piece, kept for the leaderboard report.
        double score = MainScript.score;
        // A 300-pixel drag takes the piece off the stack and into the sea.
        Game.Drop(300);
        // Polls in 0.05 s steps, up to 3 s in all, until the fallout sound, so the splash and
        // game-over checks come right after the fall.
        for (int i = 0; i < 60 && !Player.Events.Contains("sound: fallout"); i++) Player.Wait(0.05f);
        Assert.NotNull(GameObject.Find("Splash(Clone)"));
        Assert.True(MainScript.gameOver);
        Player.Wait(2.1f);
        Game.Saw("sound: gameover");
        Assert.True(Game.Shows("Texture loser7_en"));
        Assert.True(Game.Shows("Button \"Top Menu\" (PlayersButton)"));
        // Retry starts over at once: no game over, a score of 0, and only the new waiting piece.
        Player.Click("Retry");
        Assert.False(MainScript.gameOver);
        Assert.Equal(0, MainScript.score);
        Assert.Single(Game.Pieces);

        // The second game ends at 0; the leaderboard event then lists the first game's score and
        // that 0, in that order.
        Game.Drop(300);
        Player.Wait(2);
        Player.Click("Top Menu");
        Player.Wait(0.1f);
        Player.Click("LeaderBoard");
        Game.Saw("leaderboard: YOUR_LEADERBOARD_ID " + score + ", YOUR_LEADERBOARD_ID 0");
    }

    [Fact]
    public void PlayersTakeTurnsInTheirColoursAndTheLoserIsShown()
    {
        // With more than one player no mode is chosen, so Play skips the mode click.
        Game.Play("3 Players");
        Assert.True(Game.Shows("Label turn1_en"));
        var first = Game.Drop();
        Player.Wait(2.3f);
        Assert.True(Game.Shows("Label turn2_en"));
        // Each player's colour is the texture offset of the first material on the piece's Body
        // renderer: 0 for the first player, 0.5 for the second.
        Vector2 Colour(GameObject piece) { return piece.GetComponentsInChildren(typeof(SkinnedMeshRenderer)).Cast<SkinnedMeshRenderer>().Single(r => r.gameObject.name == "Body").materials[0].mainTextureOffset; }
        Assert.Equal(0f, Colour(first).x);
        Assert.Equal(0.5f, Colour(Game.Pieces.Last()).x);
        // The second player's piece falls, so loser2 is shown; a game with several players leaves
        // the score at 0.
        Game.Drop(300);
        Player.Wait(2);
        Assert.True(Game.Shows("Texture loser2_en"));
        Assert.Equal(0, MainScript.score);
    }

    [Fact]
    public void StageIsClearedByPlacingItsPiecesAndItsStarsAreKept()
    {
        // Stage select opens on the first page, with only stage 1 playable, no stars yet and no
        // back arrow.
        Game.Play("1 Player", "Stage Mode");
        Assert.True(Game.Shows("Label stars0"));
        Assert.True(Game.Shows("Button \"2\" (stageButtonDisabled)"));
        Assert.DoesNotContain("\"<<\"", Game.Screen);
        // Pages hold ten stages, so the next page starts with stage 11, which is still locked.
        Player.Click(">>");
        Assert.True(Game.Shows("Button \"11\" (stageButtonDisabled)"));
        Player.Click("<<");
        Player.Click("1");
        Assert.True(Game.Shows("Label \"Stage 1\" (stageInfoText)"));
        // Stage 1 needs four pieces; each drop waits 1.3 s so that its safe judgment lands before
        // the next drop.
        Assert.True(Game.Shows("Label \"1/4\" (counter)"));
        for (int i = 0; i < 4; i++)
        {
            Game.Drop();
            Player.Wait(1.3f);
        }
        Assert.True(Game.Shows("Label \"Stage 1 Cleared!!\" (stageClearText)"));
        Game.Saw("sound: cleared");
        // Stage 1's score and clear time are saved at index 0 of their arrays, and the time must
        // lie between 3 and 15 s.
        Assert.Equal((int)MainScript.score, PlayerPrefsX.GetIntArray("scoreOfStages")[0]);
        Assert.InRange(PlayerPrefsX.GetFloatArray("clearTimeOfStages")[0], 3f, 15f);
        // After 3 s the game moves on to stage 2, which the stage window now focuses.
        Player.Wait(3);
        Assert.True(Game.Shows("Label \"Stage 2\" (stageInfoText)"));
        Player.Key(KeyCode.Menu);
        Player.Click("Select Stage");
        Assert.True(Game.Shows("Button \"2\" (stageButtonFocused)"));

        // Restarts in the same data folder: the statics go back to their first values while saved
        // data stays, so stage 1 shows two stars and stage 2 is open.
        Game.StartIn(Game.Data);
        Player.Click("いいえ");
        Player.Click("1 Player");
        Player.Click("Stage Mode");
        Player.Wait(0.1f);
        Assert.True(Game.Shows("Label stars2"));
        Assert.True(Game.Shows("Button \"2\" (stageButton)"));
    }

    [Fact]
    public void LastStageClearedEndsWithCongratulations()
    {
        Game.Menu();
        // Clear times for stages 1 to 79 open stage 80 without playing those stages.
        PlayerPrefsX.SetFloatArray("clearTimeOfStages", Enumerable.Repeat(100f, 79).ToArray());
        Player.Click("1 Player");
        Player.Click("Stage Mode");
        // Seven page turns of ten stages reach the page that holds stages 71 to 80.
        for (int page = 0; page < 7; page++) Player.Click(">>");
        Player.Click("80");
        // Stage 80 needs 18 pieces.
        for (int i = 0; i < 18; i++)
        {
            Game.Drop();
            Player.Wait(1.5f);
        }
        Player.Wait(3);
        Assert.True(Game.Shows("Label \"CONGRATULATIONS!\" (stageClearText)"));
        // After the last stage no Ship objects remain and one piece is left; it winks 3 s later,
        // and 4.1 s after that the game is back on the start menu.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Ship"));
        var kinoko = Game.Pieces.Single().GetComponent<KinokoStatus>();
        Player.Wait(3);
        Assert.Equal(KinokoAnimationMode.KinokoAnimationWink, kinoko.animationMode);
        Player.Wait(4.1f);
        Assert.Equal("StartMenu", Player.Scene);
    }

    [Fact]
    public void PauseStopsTheGamesTime()
    {
        Game.Play("1 Player", "Standard Mode");
        Player.Click("pause");
        // In Standard Mode the pause window offers New Game but not Select Stage.
        Assert.True(Game.Shows("Button \"New Game\" (NormalButton)"));
        Assert.DoesNotContain("Select Stage", Game.Screen);
        // Time.time stays still while paused and moves again after Resume.
        float paused = Time.time;
        Player.Wait(1);
        Assert.Equal(paused, Time.time);
        Player.Click("Resume");
        Assert.True(Time.time > paused);
        Player.Key(KeyCode.Menu);
        // New Game unpauses and puts the time scale back to 1.
        Player.Click("New Game");
        Assert.False(MainScript.bPause);
        Assert.Equal(1, Time.timeScale);
        Player.Key(KeyCode.Menu);
        Player.Click("Top Menu");
        Player.Wait(0.1f);
        Assert.Equal("StartMenu", Player.Scene);
    }

    [Fact]
    public void EscapeInTheGameAsksToQuit()
    {
        Game.Play("1 Player", "Standard Mode");
        // Escape opens the quit question and stops time; いいえ restores the time scale, and はい
        // quits.
        Player.Key(KeyCode.Escape);
        Assert.Contains("キノコバランスを終わります。", Game.Screen);
        Assert.Equal(0, Time.timeScale);
        Player.Click("いいえ");
        Assert.Equal(1, Time.timeScale);
        Player.Key(KeyCode.Escape);
        Player.Click("はい");
        Assert.True(Player.HasQuit);
    }

    [Fact]
    public void KeysWorkTheGamesWindows()
    {
        Game.Play("1 Player", "Standard Mode");
        // Menu opens the pause window; each UpArrow moves the focus one button, first to Top Menu,
        // then to New Game.
        Player.Key(KeyCode.Menu);
        Player.Key(KeyCode.UpArrow);
        Assert.True(Game.Shows("Button \"Top Menu\" (FocusedNormalButton)"));
        Player.Key(KeyCode.UpArrow);
        Assert.True(Game.Shows("Button \"New Game\" (FocusedNormalButton)"));
        // Two DownArrows and Return press a button that leaves the game unpaused.
        Player.Key(KeyCode.DownArrow);
        Player.Key(KeyCode.DownArrow);
        Player.Key(KeyCode.Return);
        Assert.False(MainScript.bPause);
        // In the quit dialog, DownArrow then Return closes it without quitting and restores time.
        Player.Key(KeyCode.Escape);
        Player.Key(KeyCode.DownArrow);
        Player.Key(KeyCode.Return);
        Assert.False(MainScript.bQueryExitDialog);
        Assert.Equal(1, Time.timeScale);
        Game.Drop(300);
        Player.Wait(2);
        // After the game ends, DownArrow focuses Top Menu and Return goes to the start menu.
        Player.Key(KeyCode.DownArrow);
        Assert.True(Game.Shows("Button \"Top Menu\" (FocusedPlayersButton)"));
        Player.Key(KeyCode.Return);
        Player.Wait(0.1f);
        Assert.Equal("StartMenu", Player.Scene);

        Game.Play("1 Player", "Stage Mode");
        // RightArrow and Return turn to the second page; the two LeftArrow and Return pairs end
        // with the stage window closed and stage 1 started.
        Player.Key(KeyCode.RightArrow);
        Player.Key(KeyCode.Return);
        Assert.True(Game.Shows("Button \"11\" (stageButtonDisabled)"));
        Player.Key(KeyCode.LeftArrow);
        Player.Key(KeyCode.Return);
        Player.Key(KeyCode.LeftArrow);
        Player.Key(KeyCode.Return);
        Player.Wait(0.1f);
        Assert.False(MainScript.bStageSelectWindow);
        Assert.True(Game.Shows("Label \"Stage 1\" (stageInfoText)"));
    }

    [Fact]
    public void TvBoxGrabsMovesAndDropsThePieceByKeys()
    {
        // ValviliaActivity turns on grab mode; two LeftArrows and a DownArrow leave the piece 0.05
        // further along x and 0.05 lower, and Return drops it.
        Game.Play("1 Player", "Standard Mode", "--activity", "ValviliaActivity");
        var piece = Game.Pieces.Single();
        var start = piece.transform.position;
        Player.Key(KeyCode.LeftArrow);
        Player.Key(KeyCode.LeftArrow);
        Player.Key(KeyCode.DownArrow);
        Assert.Equal(start + new Vector3(0.05f, -0.05f, 0), piece.transform.position);
        Player.Key(KeyCode.Return);
        Player.Wait(2);
        Game.Saw("sound: safe");
        // Two pieces: the placed one and the next.
        Assert.Equal(2, Game.Pieces.Length);
    }

    [Fact]
    public void CameraFollowsTheStackAndTheSecondTakesOverAfterADrop()
    {
        Game.Play("1 Player", "Standard Mode");
        // Camera2 takes over within 0.6 s of a drop, then hands back to Camera1, at a field of
        // view of 23, by 1.6 s.
        Camera cam1 = Cam("Camera1"), cam2 = Cam("Camera2");
        var first = cam1.transform.rotation;
        Game.Drop();
        Player.Wait(0.6f);
        Assert.True(cam2.enabled && !cam1.enabled);
        Player.Wait(1);
        Assert.True(cam1.enabled && !cam2.enabled);
        Assert.Equal(23f, cam1.fieldOfView);
        // Ten more pieces raise the stack; Camera1 widens its view and turns.
        for (int i = 0; i < 10; i++)
        {
            Game.Drop();
            Player.Wait(1.5f);
        }
        Assert.True(cam1.fieldOfView > 23f);
        Assert.NotEqual(first, cam1.transform.rotation);
    }

    [Fact]
    public void CameraButtonSavesAScreenshotAndSharesTheScore()
    {
        Game.Play("1 Player", "Standard Mode");
        // The camera button plays the shutter sound, shows a flash within 0.05 s and writes
        // Screenshot.png to the data folder by 0.3 s; its first four bytes must match the PNG
        // signature.
        Player.Click("camera");
        Game.Saw("sound: shutter");
        Player.Wait(0.05f);
        Assert.NotNull(GameObject.Find("FlashLight(Clone)"));
        Player.Wait(0.3f);
        var png = File.ReadAllBytes(Path.Combine(Game.Data, "Screenshot.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // The share text carries the high score, the piece count, the web address and the
        // screenshot path.
        Game.Saw("share: Sky Mushroom Hi-SCORE:0 Max pieces:0 #skymush  http://game.example/ image: " + Game.Data + "/Screenshot.png");

        // In Japanese the buttons have Japanese labels, and the share text uses the Japanese title
        // and its own hashtag.
        Game.Play("１人プレイ", "オリジナルゲーム", "--language", "Japanese");
        Player.Click("camera");
        Player.Wait(0.3f);
        Assert.Contains(Player.Events, e => e.StartsWith("share: キノコバランス ハイスコア:0") && e.Contains("#kinobala"));
    }

    [Fact]
    public void PieceTurnsWhileWaitingAndMakesFacesAsItIsDraggedAndFalls()
    {
        // The waiting piece turns in place; mouse down plays the drag animation and brings the
        // drag morph to full within 0.4 s.
        Game.Play("1 Player", "Standard Mode");
        var piece = Game.Pieces.Single();
        var status = piece.GetComponent<KinokoStatus>();
        var animation = piece.GetComponent<Animation>();
        var morph = piece.GetComponent<MetaMorph>();
        Assert.Equal(KinokoAnimationMode.KinokoAnimationRotate, status.animationMode);
        Assert.NotEqual(Quaternion.identity, piece.transform.rotation);
        var xy = Game.PiecePoint();
        Player.Mouse("down", xy[0], xy[1]);
        Assert.True(animation.IsPlaying("drag"));
        Player.Wait(0.4f);
        Assert.Equal(1f, (float)morph.mm_Morph_Level("drag")[0]);
        // Releasing the piece switches to the balance mode and animation; 1.5 s later the piece
        // idles and the balance morph is back at 0.
        Player.Mouse("up", xy[0], xy[1]);
        Player.Wait(0.2f);
        Assert.Equal(KinokoAnimationMode.KinokoAnimationBalance, status.animationMode);
        Assert.True(animation.IsPlaying("balance"));
        Assert.True(piece.GetComponent<KinokoV2>().bBalanceAnimation);
        Player.Wait(1.5f);
        Assert.True(animation.IsPlaying("idle"));
        Assert.Equal(0f, (float)morph.mm_Morph_Level("balance")[0]);
    }

    [Fact]
    public void EachModelShowsItsFaces()
    {
        Game.Play("1 Player", "Standard Mode");
        var main = GameObject.Find("GameController").GetComponent<MainScript>();
        // Kinds -1 and -2 are made at height 20. Faces are texture offsets on material 1: drag
        // (0.75, 0), idle (0, 0), and balance (0, 0.75) once 0.2 s has passed; wink keeps (0,
        // 0.75) on kind -1 and moves to (0.25, 0.75) on kind -2.
        foreach (int kind in new[] { -1, -2 })
        {
            var piece = main.InstantiatePiece(kind, new Vector3(0, 20, 0));
            var status = piece.GetComponent<KinokoStatus>();
            var body = piece.GetComponentsInChildren(typeof(Renderer)).Cast<Renderer>().Single(r => r.gameObject.name == "Body");
            status.AnimationDrag();
            Assert.Equal(new Vector2(0.75f, 0), body.materials[1].mainTextureOffset);
            status.AnimationIdle();
            Assert.Equal(new Vector2(0, 0), body.materials[1].mainTextureOffset);
            status.AnimationBalance();
            Player.Wait(0.2f);
            Assert.Equal(new Vector2(0, 0.75f), body.materials[1].mainTextureOffset);
            status.AnimationWink();
            Assert.Equal(kind == -1 ? new Vector2(0, 0.75f) : new Vector2(0.25f, 0.75f), body.materials[1].mainTextureOffset);
        }
    }

    [Fact]
    public void DriftersDriftAndOneThatLeavesIsReplaced()
    {
        // Clicks through the menu instead of calling Play, so only one frame of 1/60 s passes
        // before the drifter's place is read.
        Game.Menu();
        Player.Click("1 Player");
        Player.Click("Standard Mode");
        Player.Wait(1 / 60f);
        var world = GameObject.Find("DriftWorld").GetComponent<Collider>().bounds;
        var drifter = GameObject.FindGameObjectsWithTag("Drifter").Single();
        var start = drifter.transform.position;
        Assert.True(world.Contains(start));
        Player.Wait(1);
        Assert.NotEqual(start, drifter.transform.position);

        // Each that leaves is replaced on the world, and where the new one heads doesn't follow from where it was
        // put: not each one heads for the nearest edge. The world seeds the random numbers with the clock's
        // milliseconds, so each drifter comes in another one.
        int outward = 0;
        for (int i = 0; i < 20; i++)
        {
            System.Threading.Thread.Sleep(2);
            // (50, -1, -8) lies outside the world; the drifter must be gone within three frames,
            // and one replacement must appear inside the world.
            drifter.transform.position = new Vector3(50, -1, -8);
            for (int frame = 0; frame < 3 && drifter; frame++) Player.Wait(1 / 60f);
            Assert.False(drifter);
            drifter = GameObject.FindGameObjectsWithTag("Drifter").Single();
            start = drifter.transform.position;
            Assert.True(world.Contains(start));
            Player.Wait(0.1f);
            var moved = drifter.transform.position - start;
            // Counts the replacement as outward when, in 0.1 s, it moves away from the world's
            // centre along both x and z.
            if (moved.x * (start.x - world.center.x) > 0 && moved.z * (start.z - world.center.z) > 0) outward++;
        }
        // Fewer than 14 of the 20 may head outward.
        Assert.True(outward < 14, outward + " of 20 head for the nearest edge");
    }

    [Fact]
    public void StageDataHoldsEightyStages()
    {
        // Stage data loads in a three-player game too: 80 stages on pages 0 to 7, with no count
        // error logged.
        Game.Play("3 Players");
        Assert.Equal(80, MainScript.maxStage);
        Assert.Equal(7, MainScript.maxPage);
        Assert.DoesNotContain("log: data count error", Player.Events);
    }

    [Fact]
    public void PieceKindsDependOnThePlayers()
    {
        Game.Play("1 Player", "Standard Mode");
        var main = GameObject.Find("GameController").GetComponent<MainScript>();
        // Makes 200 more pieces and returns the distinct masses of every piece so far; pieces from
        // the first call stay, so the second set includes the first.
        float[] Masses()
        {
            for (int i = 0; i < 200; i++) main.CreatePiece();
            return Game.Pieces.Select(p => p.GetComponent<Rigidbody>().mass).Distinct().OrderBy(m => m).ToArray();
        }
        // One player gets three masses; three players add 2 and 2.8 and the Ver.3 model.
        Assert.Equal(new[] { 0.33f, 1f, 3f }, Masses());
        MainScript.numPlayers = 3;
        Assert.Equal(new[] { 0.33f, 1f, 2f, 2.8f, 3f }, Masses());
        Assert.Contains(Game.Pieces, p => p.name == "Kinoko Ver.3(Clone)");
    }

    [Fact]
    public void StagesOpenAfterTheLastClearedAndEarnStarsByTimeAndScore()
    {
        Game.Menu();
        PlayerPrefsX.SetFloatArray("clearTimeOfStages", new[] { 10f, 75.5f, 12f });
        PlayerPrefsX.SetIntArray("scoreOfStages", new[] { 8000, 0, 0 });
        Player.Click("1 Player");
        Player.Click("Stage Mode");
        Player.Wait(0.1f);
        var labels = Game.Screen.Split('\n').Where(l => l.Contains("Label stars")).Select(l => l.Trim()).ToArray();
        Assert.Equal(new[] { "Label stars3", "Label stars1", "Label stars2", "Label stars0" }, labels);
        Assert.True(Game.Shows("Button \"5\" (stageButtonDisabled)"));
        Player.Click("2");
        Assert.True(Game.Shows("Label \"00:20.00\" (stageInfoDetailText)"));
        Assert.True(Game.Shows("Label \"01:15.50\" (stageInfoDetailText)"));
        Assert.True(Game.Shows("Label \"01:15\" (counter)"));
        Player.Click("pause");
        Player.Click("Select Stage");
        Player.Click("1");
        Assert.True(Game.Shows("Label \"00:10.00\" (stageInfoDetailTextCleared)"));
        Assert.True(Game.Shows("Label \"8000\" (stageInfoDetailTextCleared)"));
        Assert.Equal(2, Game.Screen.Split('\n').Count(l => l.Trim() == "Label star"));
    }

    [Fact]
    public void PieceThatNeverRestsIsJudgedSafeAfterSevenSeconds()
    {
        Game.Play("1 Player", "Standard Mode");
        // Without the sea, a piece dragged off the stack never rests; the wait lets the destroy
        // take effect before the drop.
        Object.Destroy(GameObject.Find("Sea"));
        Player.Wait(0.05f);
        Game.Drop(300);
        // The piece is judged safe between 6.5 and 7.5 s after the drop.
        Player.Wait(6.5f);
        Assert.DoesNotContain("sound: safe", Player.Events);
        Player.Wait(1);
        Game.Saw("sound: safe");
    }
}
