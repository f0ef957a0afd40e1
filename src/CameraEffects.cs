using System;
using UnityEngine;

public class CameraEffects : Singleton<CameraEffects>
{
    private float endShakeAt;
    private float shakePower;
    private Vector3 oldPosition;

    protected void Start()
    {
        oldPosition = transform.localPosition;
    }

    /// <summary>
    /// Runs on the physics tick, so the shake updates at the fixed timestep rather than every
    /// frame.
    /// </summary>
    private void FixedUpdate()
    {
        if (endShakeAt >= Time.time)
        {
            // Offsets within a unit circle in x and y, then restores y, so the camera shakes only
            // sideways.
            Vector3 newPos = oldPosition + (Vector3) UnityEngine.Random.insideUnitCircle*shakePower;
            newPos.y = oldPosition.y;
            transform.localPosition = newPos;
        }
        else if (transform.localPosition != oldPosition)
        {
            transform.localPosition = oldPosition;
        }
    }

    public void Shake(float power, float duration)
    {
        // The resting position is captured only when the last physics tick left the camera at
        // rest; a new call replaces both power and end time.
        if (endShakeAt < Time.fixedTime)
        {
            oldPosition = transform.localPosition;
        }
        endShakeAt = Time.time + duration;
        shakePower = power;
    }
}
