/*
 * Moves the object once, on Awake, by the difference between the camera's orthographic size and
 * originalCameraSize.
 */
using UnityEngine;

public class SnapToCamera : MonoBehaviour {

    [SerializeField]
    AnchorY anchorY;
    [SerializeField]
    AnchorX anchorX;

	[SerializeField]
	Camera camera;
	[SerializeField]
    float originalCameraSize = 7f;

	bool stopUpdating = false;
	enum AnchorX {left, right};
    enum AnchorY {top, bottom};
	// Use this for initialization
	void Awake() 
	{
		float diff = camera.orthographicSize - originalCameraSize;
		// For example, a size of 8 against 7 gives a diff of 1. A left anchor then moves x by -0.5
		// and a right anchor by 1, while bottom moves y by -1 and top by 1.
		float xShift = anchorX == AnchorX.left ? diff*-0.5f : diff ;
		float yShift = anchorY == AnchorY.bottom ? diff*-1f : diff ;
		 
		gameObject.transform.localPosition = new Vector3 (
			gameObject.transform.localPosition.x + xShift, 
			gameObject.transform.localPosition.y + yShift,
			gameObject.transform.localPosition.z);
	}
}
