// The game's two scenes, built from placeholders: the scene files and art are not in this code, so each
// texture, sound and skin is a blank placeholder with a name.
using System;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Maps each scene name to the method that fills that scene with objects.
    /// SceneManager.LoadScene passes such a name on to Player.LoadLater.
    /// </summary>
    public static void Register()
    {
        Player.AddScene("StartMenu", StartMenu);
        Player.AddScene("TheGame", TheGame);
    }

    static void StartMenu()
    {
        var menu = new GameObject("StartMenu");
        var gui = menu.AddComponent<StartMenuGui>();
        gui.gSkin = new GUISkin();
        // No language is given, so {0} takes en, jp and kr in turn, giving title_en, title_jp and
        // title_kr.
        gui.TextureMainTitle = Textures("title_{0}", 3);
        gui.TextureGoWeb = Textures("goweb_{0}", 3);
        gui.TextureInfo = new Texture("gear");
        gui.TexutureLanking = new Texture("ranking");
        // GPGScript must share this object with StartMenuGui, because OnSignIn finds the GUI
        // through GetComponent on its own object to report the sign-in result.
        menu.AddComponent<GPGScript>();
    }

    /// <summary>
    /// Builds the controller with its prefabs, cameras, sounds and textures, then a large trigger
    /// box below with Fallout, then a trigger box that DrifterWorld gets along with its drifter
    /// prefab.
    /// </summary>
    static void TheGame()
    {
        var controller = new GameObject("GameController");
        var main = controller.AddComponent<MainScript>();
        controller.AddComponent<AudioSource>();
        // Order matters: the next two lines add components only to element 0, Kinoko Ver.2.
        // Takenoko is the one piece with a body part and no head.
        main.prefabPieces = new[] { Piece("Kinoko Ver.2", "Head", "Body"), Piece("Kinoko Ver.1", "Head", "Body"), Piece("Takenoko", "Body"), Piece("Kinoko Ver.3", "Head", "Body") };
        main.prefabPieces[0].AddComponent<KinokoV2>();
        main.prefabPieces[0].AddComponent<MetaMorph>();
        // One ship a ShipKind (Normal, Small, Light, VerySmall); each deck's top is at y = -0.5 where MainScript puts it.
        main.prefabShips = new[] { Ship("Ship Normal", 5, -1), Ship("Ship Small", 3.5f, -0.5f), Ship("Ship Light", 4, -1), Ship("Ship VerySmall", 2.5f, -0.3f) };
        main.gSkin = new GUISkin();
        // The cameras look at the ship's front from +z (the point text is turned 180 degrees to face them).
        main.cam1 = Camera("Camera1", 23, new Vector3(0, 2, 30), Quaternion.AngleAxis(180, Vector3.up));
        // Camera.main returns the enabled camera on an object tagged MainCamera, so cam1 is the
        // main camera while it is enabled.
        main.cam1.tag = "MainCamera";
        var cam2Position = new Vector3(-6, 5, 22);
        main.cam2 = Camera("Camera2", 30, cam2Position, Quaternion.LookRotation(Vector3.zero - cam2Position));
        main.cursorCollider = Player.Prefab("Cursor");
        // The cursor gets a 3 x 3 x 3 trigger box at its own origin, so it raises trigger messages
        // and never holds a body up.
        Box(main.cursorCollider, Vector3.zero, new Vector3(3, 3, 3), true);
        main.prefabFlushLight = Player.Prefab("FlashLight");
        main.gameOverSound = new AudioClip("gameover");
        main.safeSound = new AudioClip("safe");
        main.sutterSound = new AudioClip("shutter");
        main.clearedSound = new AudioClip("cleared");
        main.textureLoserTextEn = Textures("loser{1}_{0}", 7, "en");
        main.textureLoserTextJp = Textures("loser{1}_{0}", 7, "jp");
        main.textureLoserTextKr = Textures("loser{1}_{0}", 7, "kr");
        main.textureTurnTextEn = Textures("turn{1}_{0}", 7, "en");
        main.textureTurnTextJp = Textures("turn{1}_{0}", 7, "jp");
        main.textureTurnTextKr = Textures("turn{1}_{0}", 7, "kr");
        main.textureSafeEn = new Texture("safe_en");
        main.textureSafeJp = new Texture("safe_jp");
        main.textureSafeKr = new Texture("safe_kr");
        main.TexutureLanking = new Texture("ranking");
        main.TextureCamera = new Texture("camera");
        main.TexturePause = new Texture("pause");
        // Because lang is an empty string rather than null, langs is never read, so the count may
        // exceed three; this gives stars0 to stars3, with {2} counting from 0.
        main.textureStars = Textures("stars{2}", 4, "");
        main.textureStar = new Texture("star");
        main.TextureKinokoMini = new Texture("kinoko_mini");
        main.prefabPointText = Player.Prefab("PointText");
        Child(main.prefabPointText, "Text").AddComponent<TextMesh>();

        var sea = new GameObject("Sea");
        // This trigger spans y = -4 to -2. The physics never stops a body on a trigger, so a
        // falling piece passes into it and sets off trigger messages on the sea.
        Box(sea, new Vector3(0, -3, 0), new Vector3(200, 2, 200), true);
        sea.AddComponent<AudioSource>();
        var fallout = sea.AddComponent<Fallout>();
        fallout.cam1 = main.cam1;
        fallout.cam2 = main.cam2;
        fallout.fallOutSound = new AudioClip("fallout");
        fallout.prefabSplash = Player.Prefab("Splash");

        var drift = new GameObject("DriftWorld");
        // This trigger spans x -10 to 10, y -1.75 to -0.25 and z -12 to -4.
        Box(drift, new Vector3(0, -1, -8), new Vector3(20, 1.5f, 8), true);
        var drifter = Player.Prefab("Drifter");
        drifter.tag = "Drifter";
        Box(drifter, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), true);
        drifter.AddComponent<DrifterBehaviourScript>();
        drift.AddComponent<DrifterWorld>().prefabDrifter = drifter;
    }

    // Placeholder textures named by the format: {0} the language (one a texture when none is given), {1} the number from 1, {2} from 0.
    static Texture[] Textures(string format, int count, string lang = null)
    {
        string[] langs = { "en", "jp", "kr" };
        var textures = new Texture[count];
        // With lang null, langs[i] is read, so a count above 3 throws IndexOutOfRangeException.
        // Unused format arguments are ignored: "turn{1}_{0}" with count 2 and "jp" gives turn1_jp
        // and turn2_jp.
        for (int i = 0; i < count; i++) textures[i] = new Texture(string.Format(format, lang ?? langs[i], i + 1, i));
        return textures;
    }

    /// <summary>
    /// Builds a piece prefab tagged Player with a Rigidbody and a solid 1 x 1 x 1 box, so the
    /// physics can land it on a ship deck. Each name in parts becomes a child with a renderer.
    /// </summary>
    static GameObject Piece(string name, params string[] parts)
    {
        var piece = Player.Prefab(name);
        piece.tag = "Player";
        piece.AddComponent<Rigidbody>();
        Box(piece, Vector3.zero, Vector3.one, false);
        piece.AddComponent<Animation>();
        piece.AddComponent<KinokoStatus>();
        foreach (var part in parts)
        {
            if (name == "Takenoko") Child(piece, part).AddComponent<MeshRenderer>();
            else Child(piece, part).AddComponent<SkinnedMeshRenderer>();
        }
        return piece;
    }

    /// <summary>
    /// The solid deck box is width x 1 x 2, centred deckCenter above the ship's origin. At unit
    /// scale its top is at deckCenter + 0.5, so Ship Normal's -1 puts the top at -0.5.
    /// </summary>
    static GameObject Ship(string name, float width, float deckCenter)
    {
        var ship = Player.Prefab(name);
        ship.tag = "Ship";
        Box(ship, new Vector3(0, deckCenter, 0), new Vector3(width, 1, 2), false);
        return ship;
    }

    static Camera Camera(string name, float fieldOfView, Vector3 position, Quaternion rotation)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.transform.rotation = rotation;
        var cam = go.AddComponent<Camera>();
        cam.fieldOfView = fieldOfView;
        return cam;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
