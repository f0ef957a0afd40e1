/*
 * One health icon that can be hidden with a particle burst or shown again, and whose scale follows
 * the MusicManager's intensity events.
 */
using UnityEngine;
using UnityEngine.Events;

public class HealthImage : MonoBehaviour
{
    SoundsController sound;


    void Start()
    {
        sound = GameObject.Find("SoundsController").GetComponent<SoundsController>();
        // Removing first keeps a single subscription from this instance.
        Singleton<MusicManager>.Instance.OnMusicIntensityChanged.RemoveListener(ChangeSizeByMusicIntensity);
        Singleton<MusicManager>.Instance.OnMusicIntensityChanged.AddListener(ChangeSizeByMusicIntensity);
    }


    public void Enable()
    {
        GetComponent<SpriteRenderer>().enabled = true;
    }


    public void Disable()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponentInChildren<ParticleSystem>().Play();
    }


    void ChangeSizeByMusicIntensity(float intensity)
    {
        // Intensity 0 keeps scale 1, and each 0.2 of intensity adds 1, so 0.2 gives scale 2.
        transform.localScale = Vector3.one * intensity * 5 + Vector3.one;
    }
}
