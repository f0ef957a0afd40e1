/*
 * Fires the OnLoad event once, when the component starts.
 */
using UnityEngine;
using UnityEngine.Events;

public class LoadingController : MonoBehaviour
{
    public UnityEvent OnLoad;

    public void Start()
    {
        OnLoad.Invoke();
    }
}
