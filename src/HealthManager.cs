using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The player's health in a level: each shape that fails takes one point, never below 0.
/// </summary>
public class HealthManager : Singleton<HealthManager>
{
    public const int MaxHealth = 3;

    public UnityEvent OnDamaged = new UnityEvent();
    public UnityEvent OnHealed = new UnityEvent();

    private int currentHealth = MaxHealth;

    public int CurrentHealth
    {
        get { return currentHealth; }
    }

    void Start()
    {
        ShapeDestroyer.OnShapeDestroyed.AddListener(OnShapeDestroyedHandler);
    }

    /// <summary>
    /// The destroyed-shape event is static, so a manager left behind by an earlier scene must stop
    /// listening to it.
    /// </summary>
    protected override void OnDestroy()
    {
        ShapeDestroyer.OnShapeDestroyed.RemoveListener(OnShapeDestroyedHandler);
        base.OnDestroy();
    }

    void OnShapeDestroyedHandler(GameObject shape)
    {
        if (!shape.GetComponent<ShapeDestroyer>().Failed || currentHealth == 0)
        {
            return;
        }

        currentHealth--;
        OnDamaged.Invoke();
    }
}
