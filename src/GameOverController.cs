using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Ends the level once, when the player's health reaches 0.
/// </summary>
public class GameOverController : Singleton<GameOverController>
{
    [SerializeField]UnityEvent gameOverEvent;
    static UnityEvent onGameOver;
    public static UnityEvent OnGameOver { get { return onGameOver ?? (onGameOver = new UnityEvent()); } }
    public bool IsGameOver { get; set; }


    void Start()
    {
        HealthManager.Instance.OnDamaged.AddListener(OnDamagedHandler);
    }


    void OnDamagedHandler()
    {
        if (IsGameOver || HealthManager.Instance.CurrentHealth > 0)
            return;

        IsGameOver = true;
        if (onGameOver != null)
            onGameOver.Invoke();
        gameOverEvent.Invoke();
    }
}
