/*
 * Plays a sound when a shape is destroyed, the explosion source if the shape failed and the
 * cleared source otherwise, pitched lower the more cubes it had.
 */
using UnityEngine;

public class ShapeSoundsController : MonoBehaviour 
{
    [SerializeField]AudioSource shapeExplosionSource, shapeClearedSource;
    [SerializeField]float minPitch;
    [SerializeField]int MaxShapeSize = 15;


	void Start()
	{
        ShapeDestroyer.OnShapeDestroyed.AddListener(PlayShapeDestroyed);
	}


    void OnDestroy()
    {
        // The event is static and outlives this object, so the listener is removed here.
        ShapeDestroyer.OnShapeDestroyed.RemoveListener(PlayShapeDestroyed);
    }


	void Update () 
	{
		
	}


    void PlayShapeDestroyed(GameObject shape)
    {
        Cube[] cubes = shape.GetComponentsInChildren<Cube>();
        if (cubes.Length == 0)
            return;

        // With minPitch 0.5 and MaxShapeSize 15, 5 cubes give about 0.83; Lerp clamps, so 15 or
        // more cubes give minPitch.
        float targetPitch = Mathf.Lerp(1, minPitch, (float)cubes.Length/MaxShapeSize);
        if (shape.GetComponent<ShapeDestroyer>().Failed)
        {
            shapeExplosionSource.pitch = targetPitch;
            shapeExplosionSource.Play();
        }
        else
        {
            shapeClearedSource.pitch = targetPitch;
            shapeClearedSource.Play();
        }
    }
}
