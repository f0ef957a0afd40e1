/*
 * Tracks up to two fingers that hold shapes, keyed by finger ID, plus one trail object per finger.
 * Each frame, every non-stationary touch is handled. A new or moving finger with no held shape
 * gets a trail and tries to grab the nearest shape. A held shape is released when its finger
 * lifts, and trails follow their fingers until they expire or the finger lifts. Damage from
 * HealthManager drops every held shape at once. On devices without touch, the handler disables
 * itself before creating its maps.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchInputHandler : MonoBehaviour
{
    /// <summary>
    /// This caps held shapes, not fingers, so extra fingers still get trails.
    /// </summary>
    const int MaxTouchCount = 2;

    [SerializeField]
    float touchRadius = 0.5f;

    Dictionary<int, ShapeController> touchShapeMap;
    Dictionary<int, TrailRendererController> touchTrailMap;

    void Start()
    {
        if (!Input.touchSupported) {
			enabled = false;
			return;
		}
        touchShapeMap = new Dictionary<int, ShapeController>();
        touchTrailMap = new Dictionary<int, TrailRendererController>();

		HealthManager.Instance.OnDamaged.AddListener(ResetTouchAndDisableSelectedShapes);
	}
	
	void Update()
	{
		HandleEachTouchEvent();
	}


	/// <summary>
	/// Finds the handler through the GameObject named TouchInputHandler.
	/// </summary>
	public static TouchInputHandler GetHandler()
	{
		return GameObject.Find("TouchInputHandler").GetComponent<TouchInputHandler>();
	}

	/// <summary>
	/// Releases every held shape at its finger's current spot and disables it, destroys the trails,
	/// then forgets all touches. Maps are replaced, not cleared, because this loop is enumerating
	/// touchShapeMap.
	/// </summary>
	public void ResetTouchAndDisableSelectedShapes()
	{
        foreach (var activeTouch in touchShapeMap) {
			var worldPosition = GetTouchWorldPosition(activeTouch.Key);
            activeTouch.Value.OnTouchUp(worldPosition);
            activeTouch.Value.enabled = false;
        }
        foreach (var trail in touchTrailMap.Values) {
            Destroy(trail.gameObject);
        }

        touchShapeMap = new Dictionary<int, ShapeController>();
        touchTrailMap = new Dictionary<int, TrailRendererController>();
    }

    void HandleEachTouchEvent()
    {
        for(int iTouch=0; iTouch < Input.touchCount; iTouch++)
        {
            HandleTouchEvent(Input.GetTouch(iTouch));
        }
    }

	void HandleTouchEvent(Touch touch)
	{
        if(touch.phase == TouchPhase.Stationary) {
            return;
        }
        
        ShapeController shape = null;
        // A finger that already holds a shape only moves its trail, or releases the shape when it
        // lifts. A Began phase on such a finger does nothing more.
        if (touchShapeMap.TryGetValue(touch.fingerId, out shape)) { //Get shape from currently pressed shapes
            
            TrailRendererController trail;
            if (touchTrailMap.TryGetValue(touch.fingerId, out trail)) {

                // A trail is dropped once its TimeProperty reaches zero or the finger lifts, so a
                // held finger can lose its trail while keeping its shape.
                if (trail.TimeProperty == 0 || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ) {
                    touchTrailMap.Remove(touch.fingerId);
                    Destroy(trail.gameObject);
                } else {
                    Vector2 trailPosition = Camera.main.ScreenToWorldPoint(touch.position);
                    trail.transform.position = trailPosition;
                }
            }

            if(touch.phase == TouchPhase.Moved) {
                return;
            }
            
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				Vector2 worldPosition = Camera.main.ScreenToWorldPoint(touch.position);
                shape.OnTouchUp(worldPosition);
                touchShapeMap.Remove(touch.fingerId);
            }

        } else {

			// A finger that lifts without a shape takes its trail with it.
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				TrailRendererController freeTrail;
				if (touchTrailMap.TryGetValue(touch.fingerId, out freeTrail)) {
					touchTrailMap.Remove(touch.fingerId);
					Destroy(freeTrail.gameObject);
				}
				return;
			}
			
			// Moved counts as well, so sliding a finger onto a shape picks it up.
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {

				TrailRendererController trail;
				if (!touchTrailMap.TryGetValue(touch.fingerId, out trail)) {
					GameObject trailGameObject = Instantiate(Prefabs.PlayerTrail);
					trail = trailGameObject.GetComponent<TrailRendererController>();
					touchTrailMap.Add(touch.fingerId, trail);
				}


				// At the cap, the new trail exists but is not placed at the finger.
				if(touchShapeMap.Count >= MaxTouchCount) {
					return;
				}

                Vector2 worldPosition = Camera.main.ScreenToWorldPoint(touch.position);
				trail.transform.position = worldPosition;
				
                shape = LookForShapeNearby(worldPosition);
                if(shape != null) {
                    // Static shapes still receive OnTouchDown but are not held, so the finger
                    // keeps searching on later Moved events.
                    shape.OnTouchDown(worldPosition, touch.fingerId);
                    if (!shape.IsStatic) {
						touchShapeMap.Add(touch.fingerId, shape);
						// Grabbing a shape schedules the finger's trail to disappear after 0.15
						// seconds.
						touchTrailMap[touch.fingerId].DisappearAfter(0.15f);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Shapes are found through the collider's parent, and a collider with no parent yields null.
    /// </summary>
    ShapeController GetShapeControllerFromCollider(Collider2D collider) 
    {
        Transform parent = collider.transform.parent;
        if(parent == null) {
            return null;
        }
        
        return parent.GetComponent<ShapeController>();
    }

    /// <summary>
    /// An exact hit on a shape wins. Otherwise the collider whose bounds come closest within
    /// touchRadius wins, comparing squared distances.
    /// </summary>
    ShapeController LookForShapeNearby(Vector2 position)
    {
        Collider2D onSpotHit = Physics2D.OverlapPoint(position);
        if(onSpotHit != null) {
            var shapeController = GetShapeControllerFromCollider(onSpotHit);
            if(shapeController != null) {
                return shapeController;
            }
        }

        Collider2D[] circleOverlaps = Physics2D.OverlapCircleAll(position, touchRadius);
        if(circleOverlaps.Length == 0) {
            return null;
        
        } else if(circleOverlaps.Length == 1) {
            // A single overlap is returned as is, so a collider that is not part of a shape gives
            // null.
            return GetShapeControllerFromCollider(circleOverlaps[0]);
            
        } else if(circleOverlaps.Length > 1) {

            ShapeController closestShapeController = null;
            // This is the starting value for squared distances, and with touchRadius 0.5 any
            // overlap is nearer. Bounds.ClosestPoint returns the point itself when it lies inside
            // the bounds, giving a distance of zero.
            float closestMagnitude = 100f;

            for(int i = 0 ; i < circleOverlaps.Length; i++) {

                var shapeController = GetShapeControllerFromCollider(circleOverlaps[i]);
                if (shapeController == null) {
                    continue;
                }
                
                float magnitude = ((Vector2)circleOverlaps[i].bounds.ClosestPoint(position) - position).sqrMagnitude;

                if(magnitude < closestMagnitude) {
                    closestShapeController = shapeController;
                    closestMagnitude = magnitude;
                }
            }

            return closestShapeController;
        }

        return null;
    }
	
	/// <summary>
	/// Returns Vector2.zero when no current touch has that finger ID.
	/// </summary>
	public Vector2 GetTouchWorldPosition(int fingerID)
	{
		for(int iTouch=0; iTouch < Input.touchCount; iTouch++) {
			Touch touch = Input.GetTouch(iTouch);
			if(touch.fingerId == fingerID) {
				return Camera.main.ScreenToWorldPoint(touch.position);
			}
		}
		return Vector2.zero;
	}
}
