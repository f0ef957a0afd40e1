/*
 * Lazily resolves one instance of T: the first access finds an existing T in the scene or creates
 * a GameObject carrying one, and destroying the instance clears the reference.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static object _lock = new object();

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                // Unity's null check also treats a destroyed instance as null, so it is looked up
                // again.
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();
                    }
                }

                return _instance;
            }
        }
    }


    /// <summary>
    /// Subclasses overriding this must call the base so Instance can be resolved again.
    /// </summary>
    protected virtual void OnDestroy()
    {
        _instance = null;
    }
}
