/*
 * Once DisappearAfter is called, shrinks the TrailRenderer's time to zero over the given number of
 * seconds.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailRendererController : MonoBehaviour 
{
    TrailRenderer _trail;
    float timePropertyBeforeDestroy;
    bool isDisappearInvoked;
    float destroyInvokedAt, destroyDelay;
    /// <summary>
    /// GetComponent runs on first use only.
    /// </summary>
    TrailRenderer Trail { get { return _trail ?? (_trail = GetComponent<TrailRenderer>()); }}
    public float TimeProperty { get { return Trail.time; } }


    public void DisappearAfter(float seconds)
    {
        isDisappearInvoked = true;
        destroyDelay = seconds;
        destroyInvokedAt = Time.time;
        timePropertyBeforeDestroy = Trail.time;
    }


    void Update()
    {
        if (!isDisappearInvoked)
            return;

        // Lerp clamps, so the time stays 0 after the delay; time 2 over 1 second is 1 at half a
        // second.
        Trail.time = Mathf.Lerp(timePropertyBeforeDestroy, 0, (Time.time-destroyInvokedAt)/destroyDelay);
    }
}
