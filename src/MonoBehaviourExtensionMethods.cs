/*
 * Disables every component of type T on an object and its children, callable from either a
 * MonoBehaviour or a GameObject.
 */
using UnityEngine;

public static class MonoBehaviourExtensionMethods 
{
    public static void DisableComponentsInChildren<T>(this MonoBehaviour monoBehaviour) where T : Behaviour
    {
        // GetComponentsInChildren includes the object itself but by default skips inactive
        // children, whose components stay as they are.
        T[] components = monoBehaviour.GetComponentsInChildren<T>();
        foreach (T component in components)
            component.enabled = false;
    }


    public static void DisableComponentsInChildren<T>(this GameObject gameObject) where T : Behaviour
    {
        T[] components = gameObject.GetComponentsInChildren<T>();
        foreach (T component in components)
            component.enabled = false;
    }
}
