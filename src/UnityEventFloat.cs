/*
 * A non-generic UnityEvent with a float argument, so float events can be declared as fields Unity
 * serializes.
 */
using UnityEngine.Events;

public class UnityEventFloat : UnityEvent<float>
{
}
