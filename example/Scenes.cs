/*
 * Builds each scene of the game in code and registers the builders with Device.Scenes under their
 * method names, so a scene number picks one builder: 0 Splash, 1 Menu, 2 Tutorial, 3 SinglePlayer,
 * 4 MultiPlayer. A builder creates objects through Object and the small factories at the end, adds
 * the game's components and fills their public fields with objects made alongside. Planets and
 * players are instantiated from prefabs that Assets.Register sets up, so Assets.Register has to
 * run before a builder that uses them, as Host does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The build's scenes in Helper.SceneEnum order: each builder makes only the objects the
// scripts look up or are handed, wired as the Inspector would.
public static class Scenes
{
    /// <summary>
    /// Made once, on first use of the class; every Button starts on normal, and each GUITextureAnim
    /// is handed these same three texture objects.
    /// </summary>
    static readonly Texture normal = Assets.Texture("Normal"), hover = Assets.Texture("Hover"), clicked = Assets.Texture("Clicked");

    public static void Register()
    {
        // Clearing first keeps a second Register from appending another copy of each scene;
        // Host.Show prints Device.Scenes[Level].Key, which is the builder's method name.
        Device.Scenes.Clear();
        foreach (Action builder in new Action[] { Splash, Menu, Tutorial, SinglePlayer, MultiPlayer })
            Device.Scenes.Add(new KeyValuePair<string, Action>(builder.Method.Name, builder));
    }

    static void Splash()
    {
        LoadingScript loading = Loading();
        // The inset -320, -240, 640, 480 centres a 640 by 480 rectangle on the anchor point, here
        // the middle of the screen.
        Texture("Splash", 0.5f, 0.5f, new Rect(-320, -240, 640, 480)).gameObject.AddComponent<SplashManager>().loadingScript = loading;
    }

    static void Menu()
    {
        Texture("Background", 0.5f, 0.5f, new Rect(-320, -240, 640, 480));
        // Anchored at the top centre; the inset puts its 100 by 40 box from 110 down to 70 pixels
        // below the top edge.
        GUITexture title = Texture("Title", 0.5f, 1f, new Rect(-50, -110, 100, 40));
        // The buttons below are parented under these three holders, which MenuControl receives as
        // MenuButtons, StartGameButtons and SingleplayerOptions.
        GameObject buttons = Object("MenuButtons"), modes = Object("StartGameButtons"), maps = Object("SingleplayerOptions");
        MenuSelectMap select = maps.AddComponent<MenuSelectMap>();
        // Bottoms 53 apart with a height of 45 leave an 8 pixel gap between stacked buttons.
        select.maps = new[] { Button("Map1", 50, 53, maps), Button("Map2", 50, 0, maps), Button("Map3", 50, -53, maps) };
        GameObject credits = Popup("Credits"), options = Popup("Options");

        GameObject menu = Object("Menu");
        MenuControl control = menu.AddComponent<MenuControl>();
        control.StartButton = Button("Start", 50, 53, buttons);
        control.Options = Button("Options", 50, 0, buttons);
        control.Credits = Button("Credits", 50, -53, buttons);
        control.Exit = Button("Exit", 50, -106, buttons);
        // This column starts at -290 and, 200 wide, ends at -90, left of the screen centre, while
        // the first column runs from 50 to 250.
        control.Multiplayer = Button("Multiplayer", -290, 53, modes);
        control.Singleplayer = Button("Singleplayer", -290, 0, modes);
        control.Back = Button("Back", -290, -53, modes);
        control.Tutorial = Button("Tutorial", -290, -106, modes);
        control.Tutorial.gameObject.AddComponent<GUITextureScalar>();
        // Anchor 0 puts these at the bottom-left corner as 40 by 40 squares whose left edges are
        // 10, 60 and 110, leaving a 10 pixel gap between them.
        control.FB = Button("FB", 10, 10, null, 0f, 40);
        control.TW = Button("TW", 60, 10, null, 0f, 40);
        control.Web = Button("Web", 110, 10, null, 0f, 40);
        control.MenuButtons = buttons;
        control.StartGameButtons = modes;
        control.SingleplayerOptions = maps;
        control.CreditsWindow = credits;
        control.OptionsWindow = options;
        control.loadingScript = Loading();

        MenuGUI layout = menu.AddComponent<MenuGUI>();
        // Looked up by name rather than kept from the first line, so it relies on no other active
        // object being called Background.
        layout.Background = GameObject.Find("Background").guiTexture;
        layout.Title = title;
        layout.Start = control.StartButton;
        layout.Options = control.Options;
        layout.Credits = control.Credits;
        layout.Exit = control.Exit;
        layout.Join = control.Multiplayer;
        layout.Host = control.Singleplayer;
        layout.Back = control.Back;
        layout.FB = control.FB;
        layout.TW = control.TW;
        layout.Web = control.Web;
        layout.maps = select.maps;
        layout.servers = new GUITexture[0];
    }

    static void Tutorial()
    {
        Camera();
        Object("StateManager").AddComponent<StateMenager>();
        Object("PlanetSpawner").AddComponent<PlanetSpawner>();
        // Planet0 belongs to owner 0 with 10 units; the other three have owner 255 and 2 units
        // each.
        GameObject[] planets =
        {
            Planet("Planet0", new Vector3(-6, 0, 0), 0, 10), Planet("Planet1", new Vector3(6, 0, 0), 255, 2),
            Planet("Planet2", new Vector3(0, 7, 3), 255, 2), Planet("Planet3", new Vector3(0, -7, -3), 255, 2)
        };
        ((GameObject)UnityEngine.Object.Instantiate(Assets.PlayerPrefab)).name = "Player_0";

        TutorialManager tutorial = Object("TutorialManager").AddComponent<TutorialManager>();
        tutorial.planets = planets;
        tutorial.WindowRect = new Rect(0, 0, 300, 200);
        tutorial.s_Welcome = "Welcome: this tutorial checks each control in turn.";
        tutorial.s_Task = "Your task: capture every planet; the next windows each check one action.";
        tutorial.s_Swipe = "Turn the camera by more than 80 degrees with a right-button drag.";
        tutorial.s_Pinch = "Zoom the camera by more than 20 units with the mouse wheel.";
        tutorial.s_Select1 = "Select your planet with a click.";
        tutorial.s_Conquer1 = "Capture the new planet: double-click it while your planet is selected.";
        tutorial.s_Select2 = "Select two of your planets.";
        tutorial.s_Unselect = "Unselect all your planets.";
        tutorial.s_Conquer2 = "Capture the next planet that appeared.";
        tutorial.s_ConquerPlayer = "Capture the last planet.";
        tutorial.s_Complete = "Tutorial complete.";
        // Pause(true) leaves the pause holder active here, unlike MultiPlayer's Pause(false); tum
        // links the pause script back to the tutorial.
        tutorial._pauseScript = Pause(true);
        tutorial._pauseScript.tum = tutorial;
    }

    static void SinglePlayer()
    {
        Camera();
        Object("StateManager").AddComponent<StateMenager>();
        // Owners 0 and 1 with 10 units each, 20 apart on x; this scene instantiates no Player,
        // unlike Tutorial.
        Planet("Planet1", new Vector3(-10, 0, 0), 0, 10);
        Planet("Planet2", new Vector3(10, 0, 0), 1, 10);
        Object("myGUI").AddComponent<myGUI>();
    }

    static void MultiPlayer()
    {
        CameraControl cameras = Camera();
        cameras.gameObject.AddComponent<NetworkView>();
        Networked("StateManager").AddComponent<StateMenager>();
        GameManager game = Networked("GameManager").AddComponent<GameManager>();
        PlanetSpawner spawner = Networked("PlanetSpawner").AddComponent<PlanetSpawner>();
        NetworkManager network = Networked("NetworkManager").AddComponent<NetworkManager>();
        ServerOptionsGUI lobby = Networked("ServerOption").AddComponent<ServerOptionsGUI>();
        network.playerPrefab = Assets.PlayerPrefab;
        network.loadingScript = Loading();
        network.loadingScript.gameObject.AddComponent<NetworkView>();
        PauseScript pause = Pause(false);
        pause.gameObject.AddComponent<NetworkView>();

        GameObject victory = Networked("VictoryScript");
        VictoryScript won = victory.AddComponent<VictoryScript>();
        // VictoryMenu is a child that starts inactive, so Winner, Menu and Exit under it are
        // hidden while the VictoryScript object itself stays active.
        won.VictoryMenu = Object("VictoryMenu", victory);
        won.VictoryMenu.SetActive(false);
        won.Winner = Text("Winner", 0.5f, 0.6f, "", won.VictoryMenu);
        won.Menu = Texture("Menu", 0.5f, 0.5f, new Rect(-100, 0, 200, 45), won.VictoryMenu);
        won.Exit = Texture("Exit", 0.5f, 0.5f, new Rect(-100, -53, 200, 45), won.VictoryMenu);

        game.victoryScript = won;
        game.pauseScript = pause;
        game.gameStateSkin = new GUISkin { name = "gameStateSkin" };
        game.playerBoxRect = new Rect(0, 0, 80, 40);
        game.startSpawn = new Rect(5, 0, 40, 40);

        lobby._networkManager = network;
        lobby._planetSpawner = spawner;
        lobby._pauseScript = pause;
        lobby._cameraControl = cameras;
        lobby.background = Texture("LobbyBackground", 0.5f, 0.5f, new Rect(-320, -240, 640, 480)).gameObject;
        lobby.serverSkin = new GUISkin { name = "serverSkin" };
        lobby.MainButtonsWindowRect = new Rect(0, 0, 300, 200);
        lobby.ServerOptionWindowRect = new Rect(0, 0, 400, 300);
        lobby.ServerListWindowRect = new Rect(0, 0, 400, 300);
        lobby.PlayersImagesRect = new Rect(0, 0, 400, 200);
        lobby.PlayerInformationRect = new Rect(0, 0, 300, 200);
        lobby.playersImages = new Texture[4];
        // Index 0 loads Textures/frakcja1, up to frakcja4, all four registered by Assets.Register.
        for (int i = 0; i < 4; i++) lobby.playersImages[i] = Assets.Load<Texture>("Textures/frakcja" + (i + 1));
        // Every public GUIStyle field of ServerOptionsGUI gets a fresh style named after the
        // field, so none is left null without each being listed.
        foreach (System.Reflection.FieldInfo f in typeof(ServerOptionsGUI).GetFields())
            if (f.FieldType == typeof(GUIStyle)) f.SetValue(lobby, new GUIStyle { name = f.Name });

        GUIText fps = Text("FPS", 0f, 1f, "", null);
        fps.pixelOffset = new Vector2(10, -10);
        fps.fontSize = 14;
        fps.gameObject.AddComponent<FPSCounter>();
        fps.gameObject.AddComponent<GUITextScalar>();

        // Tagged BlackHole so Host lists it; it sits at x = 40 with a trigger 3 units in radius,
        // and like a planet it spawns fleets.
        GameObject hole = Object("BlackHole");
        hole.tag = "BlackHole";
        hole.transform.position = new Vector3(40, 0, 0);
        SphereCollider pull = hole.AddComponent<SphereCollider>();
        pull.isTrigger = true;
        pull.radius = 3f;
        hole.AddComponent<FleetSpawner>();
        hole.AddComponent<BlackHoleAction>();
    }

    // An object, under parent when one is given; the assets' parts are made with it too.
    public static GameObject Object(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Networked(string name)
    {
        GameObject go = Object(name);
        go.AddComponent<NetworkView>();
        return go;
    }

    // The camera pivot named CameraControl, with the Main Camera 50 units behind it.
    static CameraControl Camera()
    {
        GameObject pivot = Object("CameraControl");
        GameObject eye = Object("Main Camera", pivot);
        eye.tag = "MainCamera";
        // With the pivot at the origin and no rotation, the camera sits 50 units back on z, facing
        // it; the MainCamera tag is what Camera.main finds.
        eye.transform.localPosition = new Vector3(0, 0, -50);
        eye.AddComponent<Camera>();
        return pivot.AddComponent<CameraControl>();
    }

    static GameObject Planet(string name, Vector3 position, byte owner, int units)
    {
        // The copy is renamed because Host finds a planet's icon and selection marker by adding
        // Icon or _selected to this name.
        var planet = (GameObject)UnityEngine.Object.Instantiate(Assets.Load<GameObject>("Prefabs/Objects/Planet"), position, Quaternion.identity);
        planet.name = name;
        PlanetProperties properties = planet.GetComponent<PlanetProperties>();
        properties.ownerID = owner;
        properties.unitsCount = units;
        properties.planetName = name;
        return planet;
    }

    static GUITexture Texture(string name, float x, float y, Rect inset, GameObject parent = null)
    {
        GUITexture texture = Object(name, parent).AddComponent<GUITexture>();
        texture.transform.position = new Vector3(x, y, 0);
        texture.pixelInset = inset;
        // The placeholder carries the object's name, which Host prints for the texture; Button
        // replaces it with the shared normal one.
        texture.texture = Assets.Texture(name);
        return texture;
    }

    static GUIText Text(string name, float x, float y, string text, GameObject parent)
    {
        GUIText label = Object(name, parent).AddComponent<GUIText>();
        label.transform.position = new Vector3(x, y, 0);
        label.text = text;
        return label;
    }

    // A menu button with the inset MenuGUI gives it at 640 wide.
    static GUITexture Button(string name, float left, float bottom, GameObject parent, float anchor = 0.5f, float size = 0f)
    {
        // One anchor serves both axes; with no size the button is 200 by 45, and a size of 40
        // gives a 40 by 40 square.
        GUITexture button = Texture(name, anchor, anchor, new Rect(left, bottom, size > 0 ? size : 200, size > 0 ? size : 45), parent);
        button.tag = "Button";
        button.texture = normal;
        GUITextureAnim anim = button.gameObject.AddComponent<GUITextureAnim>();
        anim.AnimationState = GUITextureAnim.AnimationStates.Animated;
        anim.Normal = normal;
        anim.Hover = hover;
        anim.Clicked = clicked;
        return button;
    }

    static GameObject Popup(string name)
    {
        GameObject window = Texture(name + "Window", 0.5f, 0.5f, new Rect(-200, -150, 400, 300)).gameObject;
        // The Back button sits inside the window, its bottom 10 pixels above the window's bottom
        // at -150, and knows its window through parent.
        Texture(name + "Back", 0.5f, 0.5f, new Rect(-50, -140, 100, 40), window).gameObject.AddComponent<BackButtonScript>().parent = window;
        window.SetActive(false);
        return window;
    }

    static LoadingScript Loading()
    {
        LoadingScript loading = Object("Loading").AddComponent<LoadingScript>();
        loading.child = Texture("LoadingScreen", 0.5f, 0.5f, new Rect(-320, -240, 640, 480), loading.gameObject).gameObject;
        return loading;
    }

    static PauseScript Pause(bool active)
    {
        GameObject holder = Object("PauseScript");
        PauseScript pause = holder.AddComponent<PauseScript>();
        // At the top-right corner, the inset gives a 50 by 50 button 10 pixels in from both edges.
        pause.PauseButton = Texture("PauseButton", 1f, 1f, new Rect(-60, -60, 50, 50), holder);
        pause.PauseMenu = Object("PauseMenu", holder);
        pause.Continue = Texture("Continue", 0.5f, 0.5f, new Rect(-100, 60, 200, 45), pause.PauseMenu);
        pause.Menu = Texture("Menu", 0.5f, 0.5f, new Rect(-100, 7, 200, 45), pause.PauseMenu);
        pause.Leave = Texture("Leave", 0.5f, 0.5f, new Rect(-100, -46, 200, 45), pause.PauseMenu);
        pause.Exit = Texture("Exit", 0.5f, 0.5f, new Rect(-100, -99, 200, 45), pause.PauseMenu);
        // The menu starts hidden in both scenes; an inactive holder also hides the pause button.
        pause.PauseMenu.SetActive(false);
        holder.SetActive(active);
        return pause;
    }
}
