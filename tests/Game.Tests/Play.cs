using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the host, as a player would. Each test starts it afresh, as a new run of
/// the program.
/// </summary>
static class Play
{
    public static void StartGame()
    {
        // A new run of the program starts with the scripts' static state cleared.
        SetStatic(typeof(MetaSceneController), "isInDontDestroy", false);
        SetStatic(typeof(ShapeDestroyer), "shapeDestroyed", null);
        SetStatic(typeof(VictoryController), "onLevelClear", null);
        SetStatic(typeof(GameOverController), "onGameOver", null);
        SetStatic(typeof(ShapeController), "onStaticShapeClick", null);
        MetaSceneController.LevelIsBeingLoaded = false;
        SceneController.Level = null;
        CustomStartingWindowController.WindowToLoadOnSceneStart = null;
        GameHost.Start();
        EngineLoop.Run(0.5f);
    }

    /// <summary>
    /// From the main menu into a level, as its button does once the coin is spent.
    /// </summary>
    public static void StartLevel(string level)
    {
        MetaSceneController.Instance.StartLevelScene(level);
        EngineLoop.RunFrame();
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            GameHost.Execute(command, TextWriter.Null);
        }
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static string TextOf(string name)
    {
        return Find<Text>(name).text;
    }

    public static bool WaitUntil(Func<bool> condition, float maxSeconds = 30)
    {
        for (float t = 0; t < maxSeconds; t += EngineLoop.FrameTime)
        {
            if (condition())
            {
                return true;
            }
            EngineLoop.RunFrame();
        }
        return condition();
    }

    /// <summary>
    /// Waits until the shape is in view, then drags it by one of its cubes to the viewport x given.
    /// </summary>
    public static void Drag(string shapeName, float toViewportX, bool lift = true)
    {
        Assert.True(WaitUntil(() => Find(shapeName) != null && Find<ShapeController>(shapeName).IsVisible() &&
            Camera.main.WorldToViewportPoint(Find(shapeName).transform.position).y < 0.8f));
        Vector3 start = Camera.main.WorldToViewportPoint(Find(shapeName).GetComponentInChildren<Cube>().transform.position);
        Do(Finger("touch", start.x, start.y), "wait 0.1", Finger("move", (start.x + toViewportX) / 2, start.y),
            Finger("move", toViewportX, start.y), "wait 0.2");
        if (lift)
        {
            Do("lift 1");
        }
    }

    /// <summary>
    /// A finger command at a world point.
    /// </summary>
    public static void Touch(string command, int finger, Vector3 world)
    {
        Vector3 at = Camera.main.WorldToViewportPoint(world);
        Do(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", command, finger, at.x, at.y));
    }

    static string Finger(string command, float x, float y)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0} 1 {1} {2}", command, x, y);
    }

    public static object GetField(object target, string name)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field.GetValue(target);
            }
        }
        return null;
    }

    static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }
}
