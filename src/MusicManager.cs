/*
 * Persistent music player that plays songs in shuffled order and publishes a loudness estimate. It
 * fades volume and a low-pass cutoff down while a level is paused, lost or won. Each frame it
 * moves volume and cutoff toward their targets, picks the targets from the game state, starts the
 * next song when playback stops, and recomputes the intensity every 0.1 s. Only the instance that
 * the Singleton reports survives; any other destroys itself on enable.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioLowPassFilter))]
public class MusicManager : Singleton<MusicManager>
{
    [SerializeField]
    private AudioClip[] songs;

    //Event for setting and reading this should not be used. Subscribing to OnMusicIntensityChanged is the right way.
    [Header("Music intensity")]
    public float MusicIntensity;

    public UnityEvent<float> OnMusicIntensityChanged;

    private const float musicIntensityUpdateStep = 0.1f;
    private const int sampleDataLength = 1024;

    private float currentMusicIntensityUpdateTime;
    private float[] musicSampleData;

    [Header("Fade out effect")]
    [SerializeField]
    private float lowVolume = 0.5f;
    [SerializeField]
    private float maxVolume = 1f;
    [SerializeField]
    private float volumeDelta = 0.05f;

    [SerializeField]
    private float lowCutoffFrequency = 3000;
    [SerializeField]
    private float highCutoffFrequency = 22000;
    [SerializeField]
    private float cutoffFrequenctDelta = 100;

    [SerializeField]
    private float musicIntensityMultiplier = 0.5f;

    private AudioSource audio;
    private AudioLowPassFilter audioLowPassFilter;

    private float targetVolume;
    private float targetCutoffFrequency;

    private Queue<int> playListIndexes;

    void OnEnable()
    {
        // A duplicate is destroyed and disabled, so it neither sets up nor plays.
        if (Singleton<MusicManager>.Instance != this)
        {
            Destroy(this.gameObject);
            enabled = false;
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        this.playListIndexes = new Queue<int>();

        this.audio = GetComponent<AudioSource>();
        this.audioLowPassFilter = GetComponent<AudioLowPassFilter>();

        OnMusicIntensityChanged = new UnityEventFloat();
        this.musicSampleData = new float[sampleDataLength];

        this.MusicIntensity = 0;
    }

    void Start()
    {
        // With looping off, isPlaying drops at the end of a clip, and that is what starts the next
        // song.
        this.audio.loop = false;

        this.CancelInvoke();
    }
    
    void Update()
    {
        this.MoveTowardsTargetSound();
        this.ChooseCurrentMusicState();
        this.CheckIfSongIsFinishedAndPlayNextSong();
        this.UpdateMusicIntensity();
    }

    private void ChooseCurrentMusicState()
    {
        // Matches the scene name that MetaSceneController.StartLevelScene loads.
        bool onGameScene = SceneManager.GetActiveScene().name == Scenes.Level.ToString();

        if (onGameScene)
        {
            if (Singleton<PauseController>.Instance.IsPaused ||
                Singleton<GameOverController>.Instance.IsGameOver ||
                Singleton<VictoryController>.Instance.IsVictorious)
            {
                this.OnLeftGameScreen();
            }
            else
            {
                this.OnEnteredGameScreen();
            }
        }
        else
        {
            // Outside the level scene, the music always aims for full volume and full cutoff.
            this.OnEnteredGameScreen();
        }
    }

    private void MoveTowardsTargetSound()
    {
        // Moves by a fixed amount per frame. With a delta of 0.05, going from 1 to 0.5 takes ten
        // frames.
        this.audio.volume = Mathf.MoveTowards(this.audio.volume, this.targetVolume, this.volumeDelta);
        this.audioLowPassFilter.cutoffFrequency = Mathf.MoveTowards(this.audioLowPassFilter.cutoffFrequency, this.targetCutoffFrequency, this.cutoffFrequenctDelta);
    }

    private void CheckIfSongIsFinishedAndPlayNextSong()
    {
        if (this.audio.isPlaying)
        {
            return;
        }

        this.audio.clip = GetNextRandomSong();
        this.audio.Play();
    }

    private AudioClip GetNextRandomSong()
    {
        // A new shuffle is made only when the queue has been used up.
        if (this.playListIndexes.Count == 0)
        {
            LoadPlayList();
        }

        return this.songs[this.playListIndexes.Dequeue()];
    }

    private void LoadPlayList()
    {
        // Each pass draws a random remaining index until the list is empty, so the indexes are
        // queued in random order.
        var indexes = new List<int>(Enumerable.Range(0, this.songs.Length));

        while (indexes.Count > 0)
        {
            this.playListIndexes.Enqueue(indexes.GetAndRemove(UnityEngine.Random.Range(0, indexes.Count)));
        }
    }

    private void OnLeftGameScreen()
    {
        this.targetVolume = lowVolume;
        this.targetCutoffFrequency = lowCutoffFrequency;
    }

    private void OnEnteredGameScreen()
    {
        this.targetVolume = this.maxVolume;
        this.targetCutoffFrequency = this.highCutoffFrequency;
    }

    private void UpdateMusicIntensity()
    {
        // Uses scaled time, so while Time.timeScale is 0 during a pause the intensity stops
        // updating.
        this.currentMusicIntensityUpdateTime += Time.deltaTime;

        if (this.currentMusicIntensityUpdateTime < musicIntensityUpdateStep)
        {
            return;
        }

        this.currentMusicIntensityUpdateTime = 0;
        this.MusicIntensity = CalculateMusicIntensity();

        if (this.OnMusicIntensityChanged != null)
        {
            this.OnMusicIntensityChanged.Invoke(this.MusicIntensity);
        }
        else
        {
            Debug.Log("No event onmusicintensitychanged");
        }
    }

    private float CalculateMusicIntensity()
    {
        // Reports 0 when playback has stopped or there is no clip.
        if (!this.audio.isPlaying || this.audio.clip == null)
        {
            return 0;
        }

        // Reads 1024 samples starting at the current playback position.
        this.audio.clip.GetData(this.musicSampleData, this.audio.timeSamples);

        this.MusicIntensity = 0;
        for (int i = 0; i < this.musicSampleData.Length; i++)
        {
            this.MusicIntensity += Mathf.Abs(this.musicSampleData[i]);
        }

        // The result is the mean absolute sample times the multiplier. Example: samples that are
        // all of size 0.2, with multiplier 0.5, give 0.1.
        this.MusicIntensity /= sampleDataLength;
        this.MusicIntensity *= this.musicIntensityMultiplier;

        return this.MusicIntensity;
    }
}
