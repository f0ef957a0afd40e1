using UnityEngine;

/// <summary>
/// Opens the scene on the window named by WindowToLoadOnSceneStart instead of the main menu, once.
/// </summary>
public class CustomStartingWindowController : MonoBehaviour
{
    public static string WindowToLoadOnSceneStart;

    [SerializeField]
    private GameObject[] windows;

    void Start()
    {
        if (string.IsNullOrEmpty(WindowToLoadOnSceneStart))
        {
            return;
        }

        GameObject chosen = System.Array.Find(windows, x => x.name == WindowToLoadOnSceneStart);
        if (chosen != null)
        {
            foreach (GameObject window in windows)
            {
                window.SetActive(window == chosen);
            }
        }

        WindowToLoadOnSceneStart = null;
    }
}
