using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests
{
    static AudioSource Music()
    {
        return ((MusicManager)UnityEngine.Object.FindObjectOfType(typeof(MusicManager))).GetComponent<AudioSource>();
    }

    /// <summary>
    /// Adds the script with its fields set before it wakes, as a scene would hold it.
    /// </summary>
    static T Build<T>(GameObject go, params object[] fields) where T : Component
    {
        go.SetActive(false);
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            EngineLoop.SetField(component, (string)fields[i], fields[i + 1]);
        }
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void EscapeOrLosingFocusPausesALevelAndTheMusicFallsQuietAndMuffled()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(4);
        Assert.Equal(1, Music().volume);
        Assert.Equal(22000, Music().GetComponent<AudioLowPassFilter>().cutoffFrequency);
        Transform lift = Play.Find("ObjectLift").transform;

        Play.Do("key escape");
        float y = lift.position.y;
        EngineLoop.Run(4);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Find("Canvas_Pause").activeSelf);
        Assert.Equal(y, lift.position.y);
        Assert.Equal(0.5f, Music().volume);
        Assert.Equal(3000, Music().GetComponent<AudioLowPassFilter>().cutoffFrequency);

        Play.Do("key escape", "wait 4");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Play.Find("Canvas_Pause"));
        Assert.True(lift.position.y > y);
        Assert.Equal(1, Music().volume);

        Play.Do("pause");
        Assert.True(PauseController.Instance.IsPaused);
        Play.Do("click Button_Resume");
        Assert.False(PauseController.Instance.IsPaused);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SongsPlayShuffledWithNoRepeatUntilAllHavePlayed()
    {
        Play.StartGame();
        var played = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            played.Add(Music().clip.name);
            EngineLoop.Run(30);
        }

        Assert.Equal(3, played.Take(3).Distinct().Count());
        Assert.Equal(3, played.Skip(3).Distinct().Count());
    }

    [Fact]
    public void TheLoudnessOfTheSongSetsTheHealthImagesSize()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(0.5f);
        AudioClip loud = AudioClip.Create("Loud", 44100, 1, 44100, false);
        loud.SetData(Enumerable.Repeat(0.4f, 44100).ToArray(), 0);
        Music().clip = loud;
        Music().Play();

        EngineLoop.Run(0.3f);

        Transform health = Play.Find("Health").transform;
        Assert.Equal(2, health.localScale.x, 3);
    }

    [Fact]
    public void TheCameraShakesOnlySidewaysForTheTimeGivenAndReturns()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(0.5f);
        Transform camera = Camera.main.transform;
        Vector3 rest = camera.localPosition;

        CameraEffects.Instance.Shake(0.5f, 1);
        var offsets = new List<Vector3>();
        for (int i = 0; i < 50; i++)
        {
            EngineLoop.RunFrame();
            offsets.Add(camera.localPosition - rest);
        }

        Assert.Contains(offsets, o => o.x != 0);
        Assert.All(offsets, o => Assert.True(Math.Abs(o.x) <= 0.5f && o.y == 0 && o.z == 0));
        EngineLoop.Run(0.3f);
        Assert.Equal(rest, camera.localPosition);
    }

    [Fact]
    public void AGraphicPulsesBetweenTwoColours()
    {
        Play.StartGame();
        var go = new GameObject("Pulse");
        Image image = go.AddComponent<Image>();
        Build<PulsingEffect>(go, "changeDuration", 0.5f, "changeFrequency", 1f, "afterChangeColor", Color.red, "graphic", image);

        EngineLoop.Run(0.3f);
        Assert.NotEqual(Color.white, image.color);
        Assert.NotEqual(Color.red, image.color);
        EngineLoop.Run(0.3f);
        Assert.Equal(Color.red, image.color);
        EngineLoop.Run(1);
        Assert.Equal(Color.white, image.color);
    }

    [Fact]
    public void TheBackgroundRecoloursFromItsPalette()
    {
        Play.StartGame();
        var background = new GameObject("Background");
        var parts = new[] { new GameObject("A"), new GameObject("B") };
        foreach (GameObject part in parts)
        {
            part.transform.SetParent(background.transform);
            part.AddComponent<SpriteRenderer>();
        }
        var palette = new List<Color> { Color.red, new Color(0, 1, 0), new Color(0, 0, 1) };
        Build<RandomSpriteColorChanger>(background, "colorPalette", palette, "changeDuration", 0.5f, "changeFrequency", 2f,
            "baseMaterial", Resources.Load<Material>("Materials/Default"));
        EngineLoop.RunFrame();
        Assert.All(parts, p => Assert.Contains(p.GetComponent<SpriteRenderer>().material.color, palette));

        EngineLoop.Run(1);

        foreach (GameObject part in parts)
        {
            float h, s, v;
            Color.RGBToHSV(part.GetComponent<SpriteRenderer>().material.color, out h, out s, out v);
            Assert.Contains(palette, c => { float ch, cs, cv; Color.RGBToHSV(c, out ch, out cs, out cv); return Math.Abs(ch - h) < 0.01f; });
            Assert.InRange(s, 0.59f, 0.81f);
            Assert.InRange(v, 0.49f, 0.81f);
        }
    }

    [Fact]
    public void AnAnchoredObjectKeepsItsScreenEdgeAndASliderShowsItsSavedValue()
    {
        Play.StartGame();
        var cameraObject = new GameObject("Other Camera");
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographicSize = 8;
        var anchored = new GameObject("Anchored");
        Type snap = typeof(SnapToCamera);
        Build<SnapToCamera>(anchored, "camera", camera,
            "anchorX", Enum.Parse(snap.GetNestedType("AnchorX", System.Reflection.BindingFlags.NonPublic), "left"),
            "anchorY", Enum.Parse(snap.GetNestedType("AnchorY", System.Reflection.BindingFlags.NonPublic), "top"));
        Assert.Equal(new Vector3(-0.5f, 1, 0), anchored.transform.localPosition);

        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        var sliderObject = new GameObject("Slider");
        Slider slider = sliderObject.AddComponent<Slider>();
        Build<SliderValueSetter>(sliderObject, "playerPref", "MusicVolume");
        EngineLoop.RunFrame();
        Assert.Equal(0.3f, slider.value);
    }
}
