/*
 * Replaces itself on Awake with a StaticCube prefab that keeps the same position, rotation and
 * parent, then destroys the placeholder.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class StaticCubePlaceholder : MonoBehaviour
{
	void Awake()
	{
		GameObject prefab = Prefabs.StaticCube;
		GameObject newCube = Instantiate(prefab, transform.position, transform.rotation);
		if (transform.parent != null) {
			newCube.transform.parent = transform.parent;
		}
		Destroy(gameObject);
	}
}
