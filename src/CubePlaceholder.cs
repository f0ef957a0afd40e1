using UnityEngine;

public class CubePlaceholder : MonoBehaviour
{
	/// <summary>
	/// Swaps this editor marker for a pooled cube at the same place, rotation and parent, then
	/// removes the marker.
	/// </summary>
	void Awake()
	{
		GameObjectPool.Instance.Get(Prefabs.Cube, transform.position, transform.rotation, transform.parent);
		Destroy(gameObject);
	}
}
