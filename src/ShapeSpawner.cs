/*
 * Spawns the current level's shape collections one at a time. Each one is snapped to the grid,
 * parented under Grid and nudged up until it clears other collections. A once-per-second check
 * spawns the next shape when the spawner has climbed the delay set for the previous shape, or at
 * once when no shape is alive. RespawnShape pauses that schedule, sends the Mover back to a
 * shape's recorded spawn point and spawns the same ID on arrival. Game over deactivates the
 * spawner, after which the repeating check cancels itself.
 */
using UnityEngine;

public class ShapeSpawner : Singleton<ShapeSpawner>
{
	float lastSpawnPosition = -1;
	int nextShapeID;
	bool firstShape = true;
	bool noShapesLeftToSpawn;

	int respawnShapeID;
	bool respawningShape;

	public bool NoShapesLeftToSpawn { get { return noShapesLeftToSpawn; } }
	public bool RespawningShape { get { return respawningShape; } }

	protected void Start()
	{
		GameOverController.OnGameOver.AddListener(() => gameObject.SetActive(false));
		InvokeRepeating("UpdateEverySecond", 0f, 1f);
	}

	public void UpdateEverySecond()
	{
		if (!gameObject.activeSelf) {
			CancelInvoke("UpdateEverySecond");
			return;
		}

		if (respawningShape) {
			return;
		}

		if (SceneController.Level == null) {
			noShapesLeftToSpawn = true;
			return;
		}

		// IDs run from 0 up to Count, and reaching Count lets SpawnShape mark the level as
		// exhausted. For example, with 3 collections, IDs 0, 1 and 2 spawn and ID 3 sets
		// noShapesLeftToSpawn. Shape 1 spawns once y reaches the last spawn height plus delay[0].
		// The first shape skips the delay test, which also keeps the index from being -1.
		if (nextShapeID <= SceneController.Level.ShapeCollections.Count && (
			firstShape || (
				transform.position.y >= lastSpawnPosition + SceneController.Level.ShapeDelaysData[nextShapeID - 1] ||
				!SceneController.IsShapeAliveInScene()
			)
		)) {
			firstShape = false;
			lastSpawnPosition = Mathf.Round(transform.position.y);
			SpawnShape(nextShapeID);
			++nextShapeID;
		}
	}

	public void SpawnShape(int shapeID)
	{
		if (shapeID < SceneController.Level.ShapeCollections.Count) {
			var shapeCollection = Instantiate(SceneController.Level.ShapeCollections[shapeID]);
			shapeCollection.transform.position += transform.position;
			shapeCollection.transform.position =
				GridSnapper.SnapVectorToGrid(shapeCollection.transform.position);

			// Parent it to grid
			var grid = GameObject.Find("Grid");
			shapeCollection.transform.parent = grid.transform;

			// Add ShapeData component
			var shapeData = shapeCollection.AddComponent<ShapeData>();
			shapeData.SpawnedPosition = transform.position;
			shapeData.ShapeID = shapeID;

			FixShapeOverlap(shapeCollection);
		} else {
			noShapesLeftToSpawn = true;
		}
	}

	void FixShapeOverlap(GameObject shapeCollection)
	{
		Vector2 shapeSize = ShapeController.GetShapeCollectionSize(shapeCollection);

		bool hitSomething = false;
		do {
			hitSomething = false;

			RaycastHit2D[] raycastsOnSpawn = Physics2D.BoxCastAll(shapeCollection.transform.position, 
				           shapeSize, 0, Vector2.up, 0f);

			if (raycastsOnSpawn.Length > 0) {
				for (int currentCastIndex = 0; currentCastIndex < raycastsOnSpawn.Length; ++currentCastIndex) {
					if (raycastsOnSpawn [currentCastIndex].collider.gameObject.tag == Tags.Cube) {
						ShapeCollectionController collection =
							raycastsOnSpawn [currentCastIndex].collider.GetComponentInParent<ShapeCollectionController> ();
						if (collection != null && collection.gameObject != shapeCollection) {
							shapeCollection.transform.Translate (0f, 1f, 0f);
							// The recorded spawn height follows each one-unit shift, so the next
							// delay is measured from where the shape actually ended up.
							++lastSpawnPosition;
							hitSomething = true;
							break;
						}
					}
				}
			}
		} while (hitSomething);
	}

	public void RespawnShape(ShapeData shape)
	{
		Mover.Instance.TargetPosition = shape.SpawnedPosition - transform.localPosition;
		Mover.Instance.OnArrivedAtTargetPosition.AddListener(SpawnShapeAfterArrivingAtTargetPosition);
		respawnShapeID = shape.ShapeID;
		respawningShape = true;
	}

	void SpawnShapeAfterArrivingAtTargetPosition()
	{
		// The old spawn height is saved and restored so that a respawn leaves the regular schedule
		// unchanged.
		float oldLastSpawnPosition = lastSpawnPosition;
		lastSpawnPosition = Mathf.Round(transform.position.y);
		SpawnShape(respawnShapeID);
		Mover.Instance.OnArrivedAtTargetPosition.RemoveListener(SpawnShapeAfterArrivingAtTargetPosition);
		lastSpawnPosition = oldLastSpawnPosition;
		respawningShape = false;
	}
}
