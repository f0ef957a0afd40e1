/*
 * Asset grouping the game's music and sound clips, which SoundsController reads through
 * Audio.Config.
 */
using UnityEngine;

public class MainSoundsConfig : ScriptableObject
{
	public AudioClip ShapeDestroySound;
	public AudioClip LevelClearSound;
	public AudioClip InGameMusic;
	public AudioClip TitleMusic;
	public AudioClip GameOverSound;
	public AudioClip StaticCubeClickSound;
}
