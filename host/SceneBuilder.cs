using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects when the engine loads it: the names, tags, references and listeners
/// that the scripts look up, and nothing more.
/// </summary>
public static class SceneBuilder
{
    static MainSoundsConfig Sounds
    {
        get { return Resources.Load<MainSoundsConfig>("Sounds/MainSoundsConfig"); }
    }

    public static void Build(string scene)
    {
        if (scene == "Loading")
        {
            BuildLoading();
        }
        else if (scene == "MainMenu")
        {
            BuildMainMenu();
        }
        else if (scene == "Level")
        {
            BuildLevel();
        }
    }

    static void BuildLoading()
    {
        Make("LoadingSceneController").AddComponent<LoadingSceneController>();
        GameObject spinner = Make("Spinner");
        spinner.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/Default");
        Add<LoadingSpinner>(spinner,
            "spinCurve", new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(2, 1)),
            "colors", new[] { new Color(0.2f, 0.6f, 1), new Color(1, 0.5f, 0.2f), new Color(0.4f, 1, 0.4f) });
        MakeCamera(null);
    }

    static void BuildMainMenu()
    {
        MakeCamera(null);
        GameObject controllerObject = Make("MainMenuController");
        GameObject mainMenu = Make("Canvas_MainMenu");
        GameObject exit = Make("Canvas_ExitConfirmation", null, false);
        GameObject about = Make("Canvas_About", null, false);
        GameObject levelSelect = Make("Canvas_LevelSelect", null, false);
        GameObject rewards = Make("Canvas_Rewards", null, false);
        var menu = Add<MainMenuController>(controllerObject,
            "mainMenu", mainMenu, "about", about, "levelSelect", levelSelect, "exitConfirmation", exit, "rewards", rewards);
        Add<CustomStartingWindowController>(controllerObject,
            "windows", new[] { mainMenu, exit, about, levelSelect, rewards });

        MakeButton("Button_Play", mainMenu, menu.ShowLevelSelect);
        MakeButton("Button_About", mainMenu, menu.ShowAbout);
        MakeButton("Button_Rewards", mainMenu, menu.ShowRewards);
        var completed = Make("Text_Completed", mainMenu).AddComponent<TextCompletedPercentController>();
        var stars = Make("Text_Stars", mainMenu).AddComponent<StarsCollectedTextController>();
        mainMenu.AddComponent<BackButtonController>();
        MakeButton("Button_Exit", mainMenu, menu.ShowExitConfirmation, Tags.BackButton);

        MakeButton("Button_Yes", exit, menu.Exit);
        MakeButton("Button_No", exit, menu.ShowMainMenu);

        about.AddComponent<BackButtonController>();
        MakeButton("Button_Back", about, menu.ShowMainMenu, Tags.BackButton);
        GameObject musicSlider = Make("Slider_Music", about);
        musicSlider.AddComponent<Slider>();
        Add<SliderValueSetter>(musicSlider, "playerPref", "MusicVolume");

        GameObject background = Make("Background");
        for (int i = 1; i <= 3; i++)
        {
            Make("Part" + i, background).AddComponent<SpriteRenderer>();
        }
        Add<RandomSpriteColorChanger>(background, "colorPalette",
            new List<Color> { new Color(0.2f, 0.6f, 1), new Color(1, 0.5f, 0.2f), new Color(0.4f, 1, 0.4f) },
            "changeDuration", 1f, "changeFrequency", 4f, "baseMaterial", Resources.Load<Material>("Materials/Default"));

        levelSelect.AddComponent<BackButtonController>();
        MakeButton("Button_Back", levelSelect, menu.ShowMainMenu, Tags.BackButton);
        var generator = Make("Content", levelSelect).AddComponent<ButtonLevelSelectGenerator>();

        var loading = mainMenu.AddComponent<LoadingController>();
        loading.OnLoad.AddListener(completed.Load);
        loading.OnLoad.AddListener(stars.Load);
        loading.OnLoad.AddListener(generator.GenerateLevelButtons);

        rewards.AddComponent<BackButtonController>();
        MakeButton("Button_Back", rewards, menu.ShowMainMenu, Tags.BackButton);
        GameObject claimPassive = MakeButton("Button_ClaimPassive", rewards, () => CoinManager.Instance.ClaimPassiveReward());
        claimPassive.AddComponent<ClaimPassiveRewardButtonController>();
        Make("Text_IdleTime", rewards).AddComponent<IdleCoinRewardTimeTextController>();
        GameObject claimGroup = MakeButton("Button_ClaimGroup", rewards, () => CoinManager.Instance.ClaimLevelGroupReward());
        claimGroup.AddComponent<ClaimGroupRewardButtonController>();
        Make("Button_WatchVideo", rewards).AddComponent<WatchVideoButtonController>();

        GameObject initialReward = Make("InitialCoinReward");
        Add<InitialCoinRewardController>(initialReward, "message", Make("Text_Message", initialReward).AddComponent<Text>());
        MakeButton("Button_Ok", initialReward, () => initialReward.SetActive(false));

        Make("CoinManager").AddComponent<CoinManager>();

        GameObject music = Make("MusicManager");
        Add<MusicManager>(music, "songs", Enumerable.Range(1, 3)
            .Select(i => AudioClip.Create("Song" + i, 30 * 44100, 1, 44100, false)).ToArray());
    }

    static void BuildLevel()
    {
        Make("SceneController").AddComponent<SceneController>();
        Make("Grid").AddComponent<GridJumper>();

        GameObject lift = Make("ObjectLift");
        lift.tag = Tags.ObjectLift;
        lift.AddComponent<Rigidbody2D>().isKinematic = true;
        Add<Mover>(lift, "velocity", new Vector2(0, 0.02f), "isMoving", true, "shapeAreaSize", 0.3f,
            "areaEmptySpeedMultiplier", 3f, "velocityToTargetPosition", 0.5f);
        MakeCamera(lift).AddComponent<CameraEffects>();
        Make("ShapeMagnet", lift).AddComponent<ShapeMagnet>();
        Make("DeadLineMagnet", lift).AddComponent<DeadLineMagnet>();
        Make("TopShapeStopper", lift).AddComponent<TopShapeStopper>();
        // Above the top of the view for every level here; the view is at most 5.5 units high above
        // the lift.
        GameObject spawnerObject = Make("ShapeSpawner", lift);
        spawnerObject.transform.localPosition = new Vector3(0, 8, 0);
        var spawner = spawnerObject.AddComponent<ShapeSpawner>();

        Make("HealthManager").AddComponent<HealthManager>();
        GameObject gameOverScreen = Make("Canvas_GameOver", null, false);
        Add<GameOverController>(Make("GameOverController"), "gameOverEvent", Shows(gameOverScreen, true));
        GameObject indicator = Make("HealthIndicator");
        Add<HealthIndicator>(indicator, "healthImage", Enumerable.Range(0, 3).Select(i =>
        {
            GameObject health = Make("Health", indicator);
            health.transform.localPosition = new Vector3(i - 1, 0, 0);
            health.AddComponent<SpriteRenderer>();
            Make("Particles", health).AddComponent<ParticleSystem>();
            return health.AddComponent<HealthImage>();
        }).ToArray());
        // Its anchors default to top left.
        Add<SnapToCamera>(indicator, "camera", Camera.main);
        Add<TouchInputHandler>(Make("TouchInputHandler"), "touchRadius", 0.5f);
        Make("SoundsController").AddComponent<SoundsController>();
        GameObject shapeSounds = Make("ShapeSoundsController");
        AudioSource explosion = Source(shapeSounds, Sounds.ShapeDestroySound);
        AudioSource cleared = Source(shapeSounds, Sounds.ShapeDestroySound);
        Add<ShapeSoundsController>(shapeSounds, "shapeExplosionSource", explosion, "shapeClearedSource", cleared, "minPitch", 0.5f);

        GameObject pauseScreen = Make("Canvas_Pause", null, false);
        var pause = Add<PauseController>(Make("PauseController"),
            "pauseEvent", Shows(pauseScreen, true), "unPauseEvent", Shows(pauseScreen, false));
        MakeButton("Button_Resume", pauseScreen, pause.UnPause);
        MakeButton("Button_MainMenu", pauseScreen, null).AddComponent<ButtonMainMenuController>();

        GameObject victoryScreen = Make("Canvas_Victory", null, false);
        // Active from the start, so that its Start reads the level's score from before the win.
        GameObject unlocked = Make("UnlockedStars");
        GameObject visuals = Make("Stars", unlocked, false);
        StarAnimationController[] stars = Enumerable.Range(1, 3).Select(i =>
        {
            GameObject star = Make("Star" + i, visuals, false);
            var animator = star.AddComponent<Animator>();
            animator.triggers["Start"] = "Unlock";
            return Add<StarAnimationController>(star, "particles", Make("Particles", star, false), "animator", animator);
        }).ToArray();
        var unlockedStars = Add<UnlockedStarsController>(unlocked, "visuals", visuals,
            "star1", stars[0], "star2", stars[1], "star3", stars[2], "starSound", Source(unlocked, Sounds.LevelClearSound));
        GameObject next = MakeButton("Button_NextLevel", victoryScreen, null);
        Add<PulsingEffect>(next, "changeDuration", 0.5f, "changeFrequency", 1f,
            "afterChangeColor", new Color(1, 1, 0.5f), "graphic", next.GetComponent<Image>());
        GameObject groupLock = Make("GroupLock", next, false);
        Make("Text", groupLock).AddComponent<Text>();
        var nextLevel = Add<ButtonNextLevelController>(next, "groupLock", groupLock);
        MakeButton("Button_Restart", victoryScreen, null).AddComponent<ButtonRestartController>();
        MakeButton("Button_MainMenu", victoryScreen, null).AddComponent<ButtonMainMenuController>();

        MakeButton("Button_Restart", gameOverScreen, null).AddComponent<ButtonRestartController>();
        MakeButton("Button_MainMenu", gameOverScreen, null).AddComponent<ButtonMainMenuController>();
        GameObject completedScreen = Make("Canvas_GameCompleted", null, false);

        var winEvent = new UnityEvent();
        winEvent.AddListener(nextLevel.Load);
        winEvent.AddListener(() => victoryScreen.SetActive(true));
        winEvent.AddListener(unlockedStars.Show);
        Add<VictoryController>(Make("VictoryController"),
            "shapeSpawner", spawner, "completedScreen", completedScreen, "winEvent", winEvent);
        Make("CoinManager").AddComponent<CoinManager>();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds the script and fills its serialized fields, given as name and value pairs.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            EngineLoop.SetField(component, (string)fields[i], fields[i + 1]);
        }
        return component;
    }

    static GameObject MakeCamera(GameObject parent)
    {
        GameObject camera = Make("Main Camera", parent);
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 7;
        return camera;
    }

    static GameObject MakeButton(string name, GameObject parent, UnityAction onClick, string tag = null)
    {
        GameObject go = Make(name, parent);
        if (tag != null)
        {
            go.tag = tag;
        }
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        Make("Text", go).AddComponent<Text>().text = name.Substring("Button_".Length);
        return go;
    }

    static AudioSource Source(GameObject go, AudioClip clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }

    static UnityEvent Shows(GameObject screen, bool active)
    {
        var shows = new UnityEvent();
        shows.AddListener(() => screen.SetActive(active));
        return shows;
    }
}
