/*
 * Plays this object's AudioSource and fires the Animator's CoinUsed trigger when coins are
 * removed, added, or both, as chosen by the two serialized flags.
 */
using UnityEngine;

public class CoinAnimationController : MonoBehaviour 
{
    [SerializeField]bool showOnCoinAdd;
    [SerializeField]bool showOnCoinRemove = true;
    AudioSource audio;
    Animator animator;


    void Start()
    {
        audio = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        if (showOnCoinRemove)
            Singleton<CoinManager>.Instance.OnCoinRemove += OnCoinRemoveHandler;
        if (showOnCoinAdd)
            Singleton<CoinManager>.Instance.OnCoinAdd += OnCoinRemoveHandler;
    }


    /// <summary>
    /// Both subscriptions share this handler, so an add and a removal look and sound the same.
    /// </summary>
    public void OnCoinRemoveHandler()
    {
        audio.Play();
        animator.SetTrigger("CoinUsed");
    }
}
