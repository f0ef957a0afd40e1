using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does what the engine's player does on a phone: loads the first scene, runs frames and hands in
/// the player's input, read as commands from standard input.
/// </summary>
public static class GameHost
{
    const string Commands = "wait S | click NAME [N] | key escape | touch ID X Y | move ID X Y | lift ID | pause | show";

    static bool sceneHandlerAdded;

    public static void Main()
    {
        // The player's preferences are kept between runs in the user's application-data folder.
        EngineLoop.PrefsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData,
            Environment.SpecialFolderOption.DoNotVerify), "ShapesAndMagnets", "prefs.json");
        Start();
        // The engine seeds its random numbers anew at every launch.
        UnityEngine.Random.InitState(Environment.TickCount);
        Console.WriteLine("Commands: " + Commands);
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Execute(line, Console.Out);
        }
        // As the engine does when the player quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Starts the game afresh on the loading screen.
    /// </summary>
    public static void Start()
    {
        EngineLoop.Reset();
        if (!sceneHandlerAdded)
        {
            SceneManager.sceneLoaded += (scene, mode) => SceneBuilder.Build(scene.name);
            sceneHandlerAdded = true;
        }
        RewardBasedVideoAd.AdAvailable = true;
        RewardBasedVideoAd.UnitReward = new Reward { Type = "coins", Amount = 5 };
        SceneManager.LoadSceneAsync("Loading");
        EngineLoop.RunFrame();
    }

    public static void Execute(string line, TextWriter output)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "wait":
                EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "click":
                Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                break;
            case "key":
                EngineLoop.PressKey(KeyCode.Escape);
                break;
            case "touch":
            case "move":
                EngineLoop.SetTouch(int.Parse(words[1]), words[0] == "touch" ? TouchPhase.Began : TouchPhase.Moved,
                    new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture) * Screen.width, float.Parse(words[3], CultureInfo.InvariantCulture) * Screen.height));
                break;
            case "lift":
                Touch held = Enumerable.Range(0, Input.touchCount).Select(Input.GetTouch).First(t => t.fingerId == int.Parse(words[1]));
                EngineLoop.SetTouch(held.fingerId, TouchPhase.Ended, held.position);
                break;
            case "pause":
                EngineLoop.PauseApp();
                break;
            case "show":
                Show(output);
                return;
            default:
                output.WriteLine("Unknown command. " + Commands);
                return;
        }
        EngineLoop.RunFrame();
    }

    /// <summary>
    /// Clicks the button of the Nth active object of that name, counted from 1 in the order the
    /// objects were made, as the UI's event system would: only an enabled, interactable one.
    /// </summary>
    public static void Click(string name, int number)
    {
        GameObject target = Object.FindObjectsOfType<Transform>().Where(t => t.name == name)
            .Select(t => t.gameObject).ElementAtOrDefault(number - 1);
        Button button = target == null ? null : target.GetComponent<Button>();
        if (button != null && button.enabled && button.interactable)
        {
            button.onClick.Invoke();
        }
    }

    static void Show(TextWriter output)
    {
        output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        var coins = (CoinManager)Object.FindObjectOfType(typeof(CoinManager));
        if (coins != null)
        {
            output.WriteLine("coins: " + coins.Coins);
        }
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            output.WriteLine(text.name + ": " + text.text);
        }
        // Shapes are placed as on the screen, in the viewport coordinates that touches take.
        foreach (GameObject shape in GameObject.FindGameObjectsWithTag(Tags.Shape))
        {
            Vector3 position = Camera.main.WorldToViewportPoint(shape.transform.position);
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.00} {2:0.00}", shape.name, position.x, position.y));
        }
    }
}
