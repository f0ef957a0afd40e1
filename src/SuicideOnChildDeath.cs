/*
 * Destroys its object in the first physics step after it has no children.
 */
using UnityEngine;

public class SuicideOnChildDeath : MonoBehaviour
{
	void FixedUpdate()
	{
		if (gameObject.transform.childCount == 0) {
			Destroy (gameObject);
		}
	}
}
