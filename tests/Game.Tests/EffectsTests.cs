/*
 * Tests the music, pause, camera, colour and layout effects by running the game through Play and
 * EngineLoop, then reading the scene objects they change. Each test calls Play.StartGame, usually
 * enters Level1, and moves simulated time forward with EngineLoop.Run or RunFrame before
 * asserting. Music() looks up the current music AudioSource on every call. Build lets a test
 * create an effect component whose fields are filled before it wakes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests
{
    /// <summary>
    /// The lookup runs again on every call, so it finds whichever MusicManager exists at that
    /// moment. If none exists, the cast gives null and GetComponent then throws.
    /// </summary>
    static AudioSource Music()
    {
        return ((MusicManager)UnityEngine.Object.FindObjectOfType(typeof(MusicManager))).GetComponent<AudioSource>();
    }

    /// <summary>
    /// Adds the script with its fields set before it wakes, as a scene would hold it.
    /// </summary>
    static T Build<T>(GameObject go, params object[] fields) where T : Component
    {
        // Unity only runs Awake and OnEnable when the object becomes active, so deactivating it
        // first keeps the new component asleep until its fields are set.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        // Fields come in name/value pairs. An odd count reads past the end of the array and
        // throws.
        for (int i = 0; i < fields.Length; i += 2)
        {
            EngineLoop.SetField(component, (string)fields[i], fields[i + 1]);
        }
        // Reactivating wakes the component with the reflected values already in place, as it would
        // be when loaded from a scene.
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void EscapeOrLosingFocusPausesALevelAndTheMusicFallsQuietAndMuffled()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        // These are the unpaused baselines: volume 1 and a cutoff of 22000, which pausing lowers
        // to 0.5 and 3000.
        EngineLoop.Run(4);
        Assert.Equal(1, Music().volume);
        Assert.Equal(22000, Music().GetComponent<AudioLowPassFilter>().cutoffFrequency);
        Transform lift = Play.Find("ObjectLift").transform;

        Play.Do("key escape");
        // The height is read after the pause so that, with timeScale at 0, four more seconds must
        // leave the lift exactly where it was.
        float y = lift.position.y;
        EngineLoop.Run(4);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Find("Canvas_Pause").activeSelf);
        Assert.Equal(y, lift.position.y);
        Assert.Equal(0.5f, Music().volume);
        Assert.Equal(3000, Music().GetComponent<AudioLowPassFilter>().cutoffFrequency);

        // A second escape resumes the game; the wait gives the lift time to rise above the stored
        // height.
        Play.Do("key escape", "wait 4");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Play.Find("Canvas_Pause"));
        Assert.True(lift.position.y > y);
        Assert.Equal(1, Music().volume);

        // This is the second pause route, checked through PauseController rather than the canvas.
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
        // Six samples, taken 30 seconds apart: the first three and the last three must each be
        // three different clips.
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
        // A one second mono clip at 44100 Hz with every sample at 0.4 gives a steady loudness to
        // measure.
        AudioClip loud = AudioClip.Create("Loud", 44100, 1, 44100, false);
        loud.SetData(Enumerable.Repeat(0.4f, 44100).ToArray(), 0);
        Music().clip = loud;
        Music().Play();

        // Health is read 0.3 seconds after the clip starts; the test expects an x scale of 2 to
        // three decimal places.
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

        // The assertions treat 0.5 as the largest allowed x offset; y and z must stay at exactly
        // zero on every one of the 50 frames.
        CameraEffects.Instance.Shake(0.5f, 1);
        var offsets = new List<Vector3>();
        for (int i = 0; i < 50; i++)
        {
            EngineLoop.RunFrame();
            offsets.Add(camera.localPosition - rest);
        }

        Assert.Contains(offsets, o => o.x != 0);
        Assert.All(offsets, o => Assert.True(Math.Abs(o.x) <= 0.5f && o.y == 0 && o.z == 0));
        // After a 0.1 second shake and 0.3 seconds of waiting, the position must equal the rest
        // point exactly, not just come close.
        CameraEffects.Instance.Shake(0.5f, 0.1f);
        EngineLoop.Run(0.3f);
        Assert.Equal(rest, camera.localPosition);
    }

    [Fact]
    public void AGraphicPulsesBetweenTwoColours()
    {
        Play.StartGame();
        var go = new GameObject("Pulse");
        Image image = go.AddComponent<Image>();
        // The Image starts white. The four fields are set through Build before the pulse wakes.
        Build<PulsingEffect>(go, "changeDuration", 0.5f, "changeFrequency", 1f, "afterChangeColor", Color.red, "graphic", image);

        // At 0.3 s the colour must lie between white and red, at 0.6 s it must be red, and at 1.6
        // s white again.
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
        SpriteRenderer[] parts = Play.Find("Background").GetComponentsInChildren<SpriteRenderer>();
        // colorPalette is read by reflection through Play.GetField, which also searches base
        // types.
        var palette = (List<Color>)Play.GetField(Play.Find<RandomSpriteColorChanger>("Background"), "colorPalette");
        Assert.Equal(3, parts.Length);

        EngineLoop.Run(2);

        foreach (SpriteRenderer part in parts)
        {
            float h, s, v;
            // Only the hue must match a palette entry, within 0.01; saturation and value are
            // checked against ranges of their own.
            Color.RGBToHSV(part.material.color, out h, out s, out v);
            Assert.Contains(palette, c => { float ch, cs, cv; Color.RGBToHSV(c, out ch, out cs, out cv); return Math.Abs(ch - h) < 0.01f; });
            Assert.InRange(s, 0.59f, 0.81f);
            Assert.InRange(v, 0.49f, 0.81f);
        }
    }

    [Fact]
    public void TheHealthIndicatorKeepsItsScreenEdgeAndTheMusicSliderShowsItsSavedValue()
    {
        Play.StartGame();
        // The saved volume is written before About opens, so the slider must load it rather than
        // keep a default.
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        Play.Do("click Button_About", "wait 0.1");
        Assert.Equal(0.3f, Play.Find<Slider>("Slider_Music").value);

        Play.StartLevel("Level1");
        // The level's camera is 5.5 high against the layout's 7: a top left anchor moves by 0.75 and -1.5.
        Assert.Equal(new Vector3(0.75f, -1.5f, 0), Play.Find("HealthIndicator").transform.localPosition);
    }
}
