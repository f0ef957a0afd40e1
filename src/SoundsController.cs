/*
 * Plays the level-clear, game-over and static-cube click sounds in response to static game events.
 * Start adds three AudioSources: one preloaded with the destroy clip, one for clicks and one
 * shared by the level-clear and game-over clips, so those two cut each other off. Listeners are
 * added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class SoundsController : MonoBehaviour
{
	MainSoundsConfig config;
	AudioSource shapeDestroyedPlayer;
	AudioSource gameSoundsPlayer;
	AudioSource clickSoundPlayer;

	float lastStaticSoundPlayed;
	[SerializeField]
	float staticSoundCoolDown = 1f;
	
	void Start()
	{
		config = Audio.Config;
		shapeDestroyedPlayer = gameObject.AddComponent<AudioSource>();
		shapeDestroyedPlayer.clip = config.ShapeDestroySound;

		clickSoundPlayer = gameObject.AddComponent<AudioSource>();

		gameSoundsPlayer = gameObject.AddComponent<AudioSource>();
		gameSoundsPlayer.loop = false;
		gameSoundsPlayer.playOnAwake = false;

		RegisterEvents();
	}

	void RegisterEvents()
	{
		VictoryController.OnLevelClear.AddListener(PlayLevelClearSound);
		GameOverController.OnGameOver.AddListener(PlayGameOverSound);
		ShapeController.OnStaticShapeClick.AddListener(PlayStaticCubeClickSound);
	}

	/// <summary>
	/// The events are static, so a controller left behind by an earlier scene stops listening.
	/// </summary>
	void OnDestroy()
	{
		VictoryController.OnLevelClear.RemoveListener(PlayLevelClearSound);
		GameOverController.OnGameOver.RemoveListener(PlayGameOverSound);
		ShapeController.OnStaticShapeClick.RemoveListener(PlayStaticCubeClickSound);
	}

	void PlayShapeDestroyed(bool failed)
	{
		shapeDestroyedPlayer.Play();
	}

	void PlayLevelClearSound()
	{
		gameSoundsPlayer.clip = config.LevelClearSound;
		gameSoundsPlayer.Play();
	}

	void PlayGameOverSound()
	{
		gameSoundsPlayer.clip = config.GameOverSound;
		gameSoundsPlayer.Play();
	}

	void PlayStaticCubeClickSound()
	{
		// Clicks within staticSoundCoolDown seconds of the last played click are dropped. For
		// example, with 1 second, a click at 3.4 after one at 2.8 is silent. A dropped click does
		// not restart the cooldown.
		if (Time.time - lastStaticSoundPlayed < staticSoundCoolDown) {
			return;
		}
		lastStaticSoundPlayed = Time.time;

		clickSoundPlayer.clip = config.StaticCubeClickSound;
		clickSoundPlayer.Play();
	}
}
