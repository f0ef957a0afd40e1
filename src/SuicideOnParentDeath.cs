/*
 * Destroys its object once the referenced Parent is destroyed, or at once if Parent was never set.
 */
using UnityEngine;

public class SuicideOnParentDeath : MonoBehaviour
{
	[SerializeField]
	GameObject Parent;

	void Update()
	{
		if (Parent == null) {
			Destroy (gameObject);
		}
	}
}
