/*
 * The engine's part, as the example program: it registers the scenes, each built in code from the
 * game's classes as the editor would have wired them, with blank placeholder art (1x1 sprites,
 * silent clips, short effects), loads the first scene and runs the player loop from an input
 * script read from standard input. All game behaviour stays in src/.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Static host for the example run: Start registers the scene builders and loads the first scene,
/// Command turns one script line into input changes and frame steps, and the Build methods run when
/// SceneManager loads their scene. All its state is static, so Start clears it before each run.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set by the Application.quitting handler that Start adds; once true, Main reads no more lines
    /// and Frames runs no more frames.
    /// </summary>
    static bool m_quit;

    public static void Main(string[] args)
    {
        // Save files and any other persistent files go into a "data" folder under the working
        // directory.
        Start(args, Path.Combine(Directory.GetCurrentDirectory(), "data"));
        string line;
        // The m_quit test comes first, so no further line is read from standard input after the
        // game quits; the loop also ends at end of input.
        while (!m_quit && (line = Console.ReadLine()) != null)
        {
            // Each line is caught on its own, so a bad command (an unknown word, a missing
            // argument, a number that does not parse, a missing object) prints its exception and
            // the script goes on with the next line.
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }

    // A fresh engine with the scenes registered, then the scene that args name, "Loader" without any.
    public static void Start(string[] args, string dataPath)
    {
        PlayerLoop.Reset();
        m_quit = false;
        Application.quitting += () => m_quit = true;
        Application.persistentDataPath = dataPath;
        // CreateDirectory does nothing when the folder already exists, so a rerun keeps the
        // earlier save.
        Directory.CreateDirectory(dataPath);
        SceneManager.AddScene("Loader", () => new GameObject("Loader").AddComponent<Loader>());
        SceneManager.AddScene("Game", BuildGame);
        // The lambda keeps args, so the SDFGen scene reads its file and size from the same
        // arguments that named it, e.g. "SDFGen in.png 64 64".
        SceneManager.AddScene("SDFGen", () => BuildSDFGen(args));
        SceneManager.AddScene("Wheel", BuildWheel);
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Loader");
    }

    // One line of the input script.
    public static void Command(string line)
    {
        // Text after '#' is a comment, and runs of spaces collapse: "hold LeftArrow+Space 3  #
        // dodge" gives the words hold, LeftArrow+Space and 3. A blank or comment-only line gives
        // no words, so FirstOrDefault yields null and the line does nothing.
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Everything after the command word, rejoined with single spaces, so point and click can
        // name objects whose names contain spaces, such as "Play again".
        string rest = string.Join(" ", words.Skip(1));
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "wait":
                Frames(int.Parse(words[1]));
                break;
            case "hold":
                Hold(words[1], int.Parse(words[2]));
                break;
            // The keys are down for one frame, then one more frame runs with them up, so the game
            // sees both the press and the release before the next line.
            case "press":
                Hold(words[1], 1);
                Frames(1);
                break;
            // Invariant culture reads "0.5" the same whatever the machine's locale.
            case "mouse":
                Input.MoveMouse(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Frames(1);
                break;
            // point and click run no frame themselves.
            case "point":
                EventSystem.current.Point(Find(rest));
                break;
            case "click":
                EventSystem.current.Click(Find(rest));
                break;
            // A steam line needs at least three words; a second word other than overlay, music or
            // volume matches no case and reaches default.
            case "steam" when words[1] == "overlay":
                SteamAPI.SetOverlayActive(words[2] == "on");
                break;
            case "steam" when words[1] == "music":
                // Any word other than "playing", such as "paused", pauses.
                if (words[2] == "playing")
                    SteamMusic.Play();
                else
                    SteamMusic.Pause();
                break;
            case "steam" when words[1] == "volume":
                SteamMusic.SetVolume(float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "window":
                // The window's fullscreen state stays as it is.
                Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), Screen.fullScreen);
                break;
            case "show":
                Show();
                break;
            default:
                throw new ArgumentException("Unknown command: " + line);
        }
    }

    static void Frames(int count)
    {
        // Stops early once the game quits; a count of zero or less runs no frame.
        for (int i = 0; i < count && !m_quit; i++)
            PlayerLoop.RunFrame();
    }

    static void Hold(string keys, int frames)
    {
        // Every name is parsed before any key is set, so a misspelt name throws with no key left
        // held. Enum.Parse here is case-sensitive, so "leftarrow" fails where "LeftArrow" works.
        KeyCode[] codes = keys.Split('+').Select(Enum.Parse<KeyCode>).ToArray();
        foreach (KeyCode key in codes)
            Input.SetKey(key, true);
        Frames(frames);
        // The keys are released even when quitting cut the frames short.
        foreach (KeyCode key in codes)
            Input.SetKey(key, false);
    }

    static GameObject Find(string name)
    {
        // A null from GameObject.Find becomes an exception naming the object, which Main prints.
        return GameObject.Find(name) ?? throw new ArgumentException("No active object named " + name);
    }

    // Every active object's name and position and what it shows, then the selected button.
    static void Show()
    {
        // Invariant culture prints "timeScale 0.5", not "0,5", on any locale.
        Console.WriteLine("timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            string line = t.gameObject.name + " " + t.position;
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                // A switch takes the first arm that matches, so SpriteRenderer stays above
                // Renderer, which it derives from in Unity, to print its sprite and colour. A
                // component that matches no arm adds nothing. Line breaks in a Text become " | "
                // so that each object stays on one output line.
                line += c switch
                {
                    Text x => " text \"" + x.text.Replace("\n", " | ") + "\"",
                    Image x => " image " + (x.enabled ? "on " : "off ") + x.color,
                    SpriteRenderer x => " sprite " + x.sprite + (x.enabled ? " on " : " off ") + x.color,
                    Renderer x => " material " + x.material,
                    AudioSource x => " audio " + x.volume.ToString("F2", CultureInfo.InvariantCulture) + (x.isPlaying ? " playing" : " stopped"),
                    _ => string.Empty
                };
            }
            Console.WriteLine(line);
        }
        // With nothing selected, ?. gives null and the line ends after "selected: ".
        Console.WriteLine("selected: " + EventSystem.current.currentSelectedGameObject?.name);
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local position, rotation and scale as they are, so
        // it starts at its parent's position instead of staying at the world origin.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = GameObject.CreatePrefab(name);
        // Each prefab gets a blank sprite carrying the prefab's name, so Show tells the instances
        // apart.
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return go;
    }

    static ParticleSystem Effect(string name)
    {
        ParticleSystem effect = GameObject.CreatePrefab(name).AddComponent<ParticleSystem>();
        // Half a second, so each effect ends soon after it starts.
        effect.main.startLifetime.constant = 0.5f;
        return effect;
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Numbered from 1: Sprites("Ship", 5) gives "Ship 1" to "Ship 5".
        return Enumerable.Range(1, count).Select(i => new Sprite { name = name + " " + i }).ToArray();
    }

    static AudioSource Audio(GameObject go, string name, float seconds)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        // Mono at 44100 samples a second, so 0.2 s gives 8820 samples and 180 s gives 7938000; the
        // cast drops any fraction.
        source.clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        return source;
    }

    static Camera MakeCamera(string name)
    {
        GameObject go = new GameObject(name);
        // At z -10 the camera sits in front of the z 0 plane where Starfield puts its stars.
        go.transform.position = new Vector3(0f, 0f, -10f);
        go.AddComponent<CameraAspect>();
        go.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();
        return go.GetComponent<Camera>();
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        // Builds the child through Make, so it sits at the parent's position, and returns only the
        // new component.
        return Make(name, parent).AddComponent<T>();
    }

    // A menu of buttons linked up and down in a ring, the first selected when the menu shows.
    static GameObject Menu(GameObject canvas, string name, params (string label, UnityAction click)[] buttons)
    {
        GameObject menu = Make(name, canvas);
        // Menus start hidden; BuildGame turns on only the main menu.
        menu.SetActive(false);
        GameButton first = null;
        GameButton last = null;
        foreach ((string label, UnityAction click) in buttons)
        {
            GameObject go = Make(label, menu);
            go.AddComponent<Text>().text = label;
            Button uiButton = go.AddComponent<Button>();
            // Items given a null action, such as Resolution and the two volume items, get no click
            // listener and rely on their GameButton flags.
            if (click != null)
                uiButton.onClick.AddListener(click);
            GameButton button = go.AddComponent<GameButton>();
            // The first button is the one selected when the menu shows; each later button is
            // linked below the one before it.
            if (first == null)
            {
                first = button;
                button.m_startSelected = true;
            }
            else
            {
                last.m_down = button;
                button.m_up = last;
            }
            last = button;
        }
        // Closes the ring: down from the last button goes to the first, and up from the first goes
        // to the last. With a single button, both links point to that button itself.
        last.m_down = first;
        first.m_up = last;
        return menu;
    }

    static GameObject Item(GameObject menu, string name)
    {
        // Searches only direct children. First throws when no child has the name, so a misspelt
        // item fails while the scene builds.
        return Enumerable.Range(0, menu.transform.childCount).Select(i => menu.transform.GetChild(i).gameObject).First(go => go.name == name);
    }

    static Toggle MakeToggle(GameObject menu, string item, UnityAction<bool> changed)
    {
        // The toggle is a child named after its item, e.g. "Fullscreen Toggle" under "Fullscreen".
        Toggle toggle = Child<Toggle>(Item(menu, item), item + " Toggle");
        toggle.onValueChanged.AddListener(changed);
        return toggle;
    }

    static void BuildGame()
    {
        GameObject steam = new GameObject("Steam");
        steam.AddComponent<SteamManager>();
        steam.AddComponent<SteamScript>();

        CameraManager cameras = new GameObject("Camera Manager").AddComponent<CameraManager>();
        cameras.m_uiCamera = MakeCamera("UI Camera");
        cameras.m_gameCamera = MakeCamera("Game Camera");
        // The MainCamera tag makes the game camera the one Camera.main returns, which Starfield
        // uses to place its stars.
        cameras.m_gameCamera.gameObject.tag = "MainCamera";
        cameras.m_gameCamera.gameObject.AddComponent<GameCamera>();
        cameras.m_gameUICamera = MakeCamera("Game UI Camera");

        GM gm = new GameObject("GM").AddComponent<GM>();
        gm.m_laserPrefab = Prefab("Laser").AddComponent<Laser>();
        gm.m_pickupPrefab = Prefab("Pickup").AddComponent<Pickup>();
        gm.m_pickupPrefab.m_collectEffect = Effect("Collect Effect");
        gm.m_pickupPrefab.m_textures = Sprites("Pickup", 16);

        GameObject playerObject = new GameObject("Player");
        playerObject.AddComponent<SpriteRenderer>();
        Player player = playerObject.AddComponent<Player>();
        player.m_trailPrefab = Prefab("Trail").AddComponent<Trail>();
        player.m_explodeEffect = Effect("Player Explosion");
        player.m_appearEffect = Effect("Appear Effect");
        player.m_shipTextures = Sprites("Ship", 5);

        Enemy enemy = Prefab("Enemy").AddComponent<Enemy>();
        enemy.m_explodeEffect = Effect("Enemy Explosion");
        enemy.m_rockExplodeEffect = Effect("Rock Explosion");
        enemy.m_impactEffect = Effect("Impact");
        enemy.m_laserPrefab = Prefab("Enemy Laser").AddComponent<EnemyLaser>();
        enemy.m_bombPrefab = Prefab("Enemy Bomb").AddComponent<EnemyLaser>();
        enemy.m_textures = Sprites("Enemy", 6);
        new GameObject("Enemy Spawner").AddComponent<EnemySpawner>().m_enemyPrefab = enemy;

        GameObject sfxObject = new GameObject("SFX");
        // One 0.2-second AudioSource on the SFX object for each name in sfxmanager.SFX, in the
        // order Enum.GetNames lists them, which is by value.
        sfxObject.AddComponent<sfxmanager>().m_sfx = Enum.GetNames(typeof(sfxmanager.SFX)).Select(n => Audio(sfxObject, n, 0.2f)).ToArray();
        GameObject musicObject = new GameObject("Music");
        musicObject.AddComponent<MusicManager>().m_music = Audio(musicObject, "Music", 180f);
        new GameObject("Starfield").AddComponent<Starfield>().m_starPrefab = Prefab("Star");
        new GameObject("Input").AddComponent<GameSteamController>();

        GameObject hudObject = new GameObject("HUD");
        HUD hud = hudObject.AddComponent<HUD>();
        hud.m_scoreText = Child<Text>(hudObject, "Score");
        hud.m_coinsText = Child<Text>(hudObject, "Coins");
        // Three life icons, "Life 1" to "Life 3".
        hud.m_lives = Enumerable.Range(1, 3).Select(i => Child<Image>(hudObject, "Life " + i).gameObject).ToArray();

        MenuManager menus = new GameObject("Menu Manager").AddComponent<MenuManager>();
        Settings settings = new GameObject("Game Settings").AddComponent<Settings>();
        GameObject canvas = new GameObject("Canvas");
        GameObject video = Make("Intro Video", canvas);
        video.AddComponent<VideoPlayer>().clip = new VideoClip { name = "Intro", length = 2.0 };
        video.AddComponent<lorritorVidPlayer>();

        menus.m_mainMenu = Menu(canvas, "Main Menu", ("Play", menus.ShowShip), ("Settings", menus.ShowSettings), ("About", menus.ShowAbout), ("Exit", menus.ExitGame));
        // The main menu is the only menu shown when the scene starts.
        menus.m_mainMenu.SetActive(true);
        Item(menus.m_mainMenu, "Play").AddComponent<Renderer>();
        Item(menus.m_mainMenu, "Play").AddComponent<ButtonColor>();
        Item(menus.m_mainMenu, "Exit").AddComponent<hideOnIOS>();
        Child<Image>(menus.m_mainMenu, "Title").gameObject.AddComponent<imagePulse>();
        Child<Text>(menus.m_mainMenu, "Steam Badge").gameObject.AddComponent<hideOnNotSteam>();
        Child<Text>(menus.m_mainMenu, "App Store Badge").gameObject.AddComponent<iosOnly>();
        GameObject planet = Make("Planet", menus.m_mainMenu);
        planet.transform.position = new Vector3(3f, 1f, 0f);
        planet.AddComponent<SpriteRenderer>();
        Child<SpriteRenderer>(planet, "Satellite").gameObject.AddComponent<Satalite>();

        menus.m_shipMenu = Menu(canvas, "Ship Menu", ("Ship 1", () => menus.SelectShip(1)), ("Ship 2", () => menus.SelectShip(2)), ("Ship 3", () => menus.SelectShip(3)), ("Ship 4", () => menus.SelectShip(4)), ("Ship 5", () => menus.SelectShip(5)), ("Back", menus.Back));

        // Back calls settings.Revert before menus.Back, so every exit through that button reverts
        // the settings.
        GameObject settingsMenu = menus.m_settingsMenu = Menu(canvas, "Settings Menu", ("Resolution", null), ("Fullscreen", settings.CauseFullscreenToggle), ("Bloom", settings.CauseBloomToggle), ("Autofire", settings.CauseAutofireToggle), ("Music Volume", null), ("SFX Volume", null), ("Apply", settings.Apply), ("Back", () => { settings.Revert(); menus.Back(); }));
        settingsMenu.AddComponent<SettingsMenu>();
        // These flags mark the items that were given no click action above.
        Item(settingsMenu, "Resolution").GetComponent<GameButton>().m_resolutionButton = true;
        Item(settingsMenu, "Fullscreen").GetComponent<GameButton>().m_fullscreen = true;
        Item(settingsMenu, "Autofire").GetComponent<GameButton>().m_autofire = true;
        Item(settingsMenu, "Music Volume").GetComponent<GameButton>().m_musicSlider = true;
        Item(settingsMenu, "SFX Volume").GetComponent<GameButton>().m_sfxSlider = true;
        settings.m_resolutionText = Item(settingsMenu, "Resolution").GetComponent<Text>();
        // The listeners ignore the new isOn value and call the Toggle methods.
        settings.m_fullscreenToggle = MakeToggle(settingsMenu, "Fullscreen", isOn => settings.ToggleFullscreen());
        settings.m_bloomToggle = MakeToggle(settingsMenu, "Bloom", isOn => settings.ToggleBloom());
        settings.m_autofireToggle = MakeToggle(settingsMenu, "Autofire", isOn => settings.ToggleAutofire());
        // The post-processing behaviours of all three cameras go to Settings.
        settings.m_ppb1 = cameras.m_uiCamera.GetComponent<PostProcessingBehaviour>();
        settings.m_ppb2 = cameras.m_gameCamera.GetComponent<PostProcessingBehaviour>();
        settings.m_ppb3 = cameras.m_gameUICamera.GetComponent<PostProcessingBehaviour>();

        menus.m_aboutMenu = Menu(canvas, "About Menu", ("Back", menus.Back));
        Child<Text>(menus.m_aboutMenu, "About Text").text = "A space shooter: fly, shoot, collect coins and weapons.";

        menus.m_pauseMenu = Menu(canvas, "Pause Menu", ("Resume", menus.Back), ("Settings", menus.ShowSettings), ("Main menu", menus.ReturnToMenu));
        menus.m_pauseMenu.AddComponent<PauseMenu>();

        // Play again returns to the menu first, then opens ship selection.
        GameObject gameOver = menus.m_gameOverMenu = Menu(canvas, "Game Over Menu", ("Play again", () => { menus.ReturnToMenu(); menus.ShowShip(); }), ("Main menu", menus.ReturnToMenu));
        gameOverDetails details = gameOver.AddComponent<gameOverDetails>();
        details.m_scoretext = Child<Text>(gameOver, "Final Score");
        details.m_text = Child<Text>(gameOver, "Quip");
        gameOver.AddComponent<LeaderboardManager>().m_text = Child<Text>(gameOver, "Leaderboard");
    }

    // "SDFGen IN.png W H": the distance field of IN.png into a W x H texture, written to uitex.png.
    static void BuildSDFGen(string[] args)
    {
        SDFGen generator = new GameObject("SDFGen").AddComponent<SDFGen>();
        generator.m_inputTexture = new Texture2D(1, 1);
        // The file named by args[1] loads into a 1x1 texture, which LoadImage resizes to the image
        // in Unity. A missing argument or a bad number throws while the scene builds.
        generator.m_inputTexture.LoadImage(File.ReadAllBytes(args[1]));
        generator.m_outTexture = new Texture2D(int.Parse(args[2]), int.Parse(args[3]));
    }

    static void BuildWheel()
    {
        GameObject wheel = new GameObject("Wheel");
        wheel.AddComponent<Rigidbody>();
        ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
        // The motion display renderer sits on its own object, apart from the wheel.
        controller.acceleration = 20f;
        controller.motionVectorRenderer = new GameObject("Motion Display").AddComponent<Renderer>();
    }
}
