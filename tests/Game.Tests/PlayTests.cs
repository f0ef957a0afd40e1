/*
 * Tests play inside Level1: how collections spawn and stack, how fast the lift moves, finger
 * dragging and snapping, which shape a touch picks, the click cooldown on static shapes, shapes
 * pulled out at the sides and their cubes returned to the pool, and respawning. Collections finds
 * spawned collection clones by tag and prefab name. Several tests set Mover.Instance.IsMoving to
 * false so that positions hold still while they assert.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayTests
{
    /// <summary>
    /// Spawned collections are clones, so "(Clone)" is added to the prefab name before matching.
    /// </summary>
    static GameObject[] Collections(string name)
    {
        return GameObject.FindGameObjectsWithTag(Tags.ShapeCollection).Where(c => c.name == name + "(Clone)").ToArray();
    }

    [Fact]
    public void ALevelSpawnsItsCollectionsInOrderUnderTheGrid()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(0.1f);

        Assert.Equal(5.5f, Camera.main.orthographicSize);
        GameObject domino = Collections("Domino").Single();
        Assert.Equal("Grid", domino.transform.parent.name);
        Assert.Equal(0, domino.GetComponent<ShapeData>().ShapeID);
        Assert.Equal(2, Play.Find("Domino").GetComponentsInChildren<Cube>().Length);
        Assert.True(Play.Find("DragMessage(Clone)").activeSelf);
        float liftStart = Play.Find("ObjectLift").transform.position.y;

        Play.Drag("Domino", 0.97f);
        Assert.True(Play.WaitUntil(() => domino == null));
        EngineLoop.Run(0.1f);

        Assert.Null(Play.Find("DragMessage(Clone)"));
        Assert.NotNull(Play.Find("WellDoneMessage(Clone)"));
        Assert.True(Play.WaitUntil(() => Collections("WallAndBar").Length == 1));
        // The next collection spawns at 8 + 6 = 14 or higher.
        Assert.True(Collections("WallAndBar")[0].transform.position.y >= 8 + 6);
        Assert.True(Play.Find("ObjectLift").transform.position.y > liftStart);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ACollectionSpawnedOnAnotherIsPushedUp()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(0.1f);
        // With the lift stopped, a second domino spawned over the first must end exactly one unit
        // above it.
        Mover.Instance.IsMoving = false;

        ShapeSpawner.Instance.SpawnShape(0);

        GameObject[] dominos = Collections("Domino");
        Assert.Equal(2, dominos.Length);
        Assert.Equal(dominos[0].transform.position.y + 1, dominos[1].transform.position.y);
    }

    [Fact]
    public void TheLiftSpeedsUpWhileTheShapeAreaIsEmptyAndSlowsForACollection()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        Transform lift = Play.Find("ObjectLift").transform;
        EngineLoop.Run(0.5f);
        float y = lift.position.y;
        EngineLoop.Run(0.5f);
        // With the shape area empty the lift rises 1.5 in 0.5 s. With a current collection it
        // rises 0.5, and once the speed modifier is 0.5 it rises 0.25. Each value allows 0.05 of
        // slack.
        Assert.Equal(1.5, lift.position.y - y, 0.05);

        Assert.True(Play.WaitUntil(() => Mover.Instance.currentShapeCollectionController != null));
        EngineLoop.Run(0.5f);
        y = lift.position.y;
        EngineLoop.Run(0.5f);
        Assert.Equal(0.5, lift.position.y - y, 0.05);

        Assert.True(Play.WaitUntil(() => Mover.Instance.ShapeCollectionSpeedModifier == 0.5f));
        y = lift.position.y;
        EngineLoop.Run(0.5f);
        Assert.Equal(0.25, lift.position.y - y, 0.05);
    }

    [Fact]
    public void AFingerDragsAShapeThatSnapsToTheGridWhenReleased()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(2);
        Transform domino = Play.Find("Domino").transform;
        Vector3 grab = domino.position;

        // While held, the shape follows the finger to 1.4 to the right. On release it snaps to the
        // nearest whole cell, +1 in x, and its local y rounds to a whole cell.
        Play.Touch("touch", 1, grab);
        Play.Touch("move", 1, grab + new Vector3(1.4f, 0, 0));
        EngineLoop.Run(0.3f);

        var shape = domino.GetComponent<ShapeController>();
        Assert.True(shape.IsSelected);
        Assert.Equal(grab.x + 1.4f, domino.position.x, 1);
        // While held, the shape's single trail has a time of 0. The highlight is tinted and goes
        // back to white after release.
        Assert.Equal(0, Object.FindObjectsOfType<TrailRenderer>().Single().time);
        Assert.Equal(new Color(1f, 1f, 0.6f), domino.GetComponentInChildren<CubeFrontHighlighter>().GetComponent<SpriteRenderer>().color);

        Play.Do("lift 1", "wait 1");

        Assert.False(shape.IsSelected);
        Assert.Equal(grab.x + 1, domino.position.x, 3);
        float cellY = Mathf.Round(domino.localPosition.y);
        Assert.Equal(cellY, domino.localPosition.y, 2);
        // Two more seconds must leave the snapped x and y unchanged.
        EngineLoop.Run(2);
        Assert.Equal(grab.x + 1, domino.position.x, 3);
        Assert.Equal(cellY, domino.localPosition.y, 3);
        Assert.Empty(Object.FindObjectsOfType<TrailRenderer>());
        Assert.Equal(Color.white, domino.GetComponentInChildren<CubeFrontHighlighter>().GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void AFingerPicksTheNearestShapeAndTwoAtMostAreHeld()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(0.1f);
        ShapeSpawner.Instance.SpawnShape(0);
        ShapeSpawner.Instance.SpawnShape(0);
        EngineLoop.Run(2);
        ShapeController[] dominos = Collections("Domino").Select(c => c.GetComponentInChildren<ShapeController>()).ToArray();
        Mover.Instance.IsMoving = false;

        // The offset touch lands nearest dominos[1], so that is the one picked.
        Play.Touch("touch", 1, dominos[1].transform.position + new Vector3(-0.7f, 0.3f, 0));
        Assert.True(dominos[1].IsSelected);
        Assert.False(dominos[2].IsSelected);

        Play.Touch("touch", 2, dominos[0].transform.position);
        // A third finger selects nothing, because two shapes are already held.
        Play.Touch("touch", 3, dominos[2].transform.position + new Vector3(1, 0, 0));
        Assert.True(dominos[0].IsSelected);
        Assert.False(dominos[2].IsSelected);
    }

    [Fact]
    public void TouchingAStaticShapeOnlyClicksWithACooldown()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        Assert.True(Play.WaitUntil(() => Play.Find("Wall") != null && Play.Find<ShapeController>("Wall").IsVisible()));
        Mover.Instance.IsMoving = false;
        AudioSource click = Play.Find("SoundsController").GetComponents<AudioSource>()[1];
        Transform wall = Play.Find("Wall").transform;

        Play.Touch("touch", 1, wall.position);
        Assert.True(click.isPlaying);
        Assert.False(wall.GetComponent<ShapeController>().IsSelected);
        // A touch 0.5 s after the first plays no click; after 1.1 s in all, the click plays again.
        Play.Do("lift 1", "wait 0.5");
        Play.Touch("touch", 1, wall.position);
        Assert.False(click.isPlaying);
        Play.Do("lift 1", "wait 0.6");
        Play.Touch("touch", 1, wall.position);
        Assert.True(click.isPlaying);
    }

    [Fact]
    public void AReleasedShapeAtASideIsPulledOutDestroyedAndItsCubesPooled()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        GameObject domino = null;
        Play.WaitUntil(() => (domino = Play.Find("Domino")) != null);
        Cube[] cubes = domino.GetComponentsInChildren<Cube>();

        Play.Drag("Domino", 0.97f);
        EngineLoop.Run(0.05f);
        // Released at the right edge, the shape moves right at 10 to 15 units per second.
        Assert.InRange(domino.GetComponent<Rigidbody2D>().velocity.x, 10, 15);

        Assert.True(Play.WaitUntil(() => domino == null, 3));
        EngineLoop.Run(0.1f);
        Assert.Empty(Collections("Domino"));
        AudioSource cleared = Play.Find("ShapeSoundsController").GetComponents<AudioSource>()[1];
        Assert.True(cleared.isPlaying);
        // Lerp(1, 0.5, 2/15) = 1 - 0.5 × 0.1333 ≈ 0.933.
        Assert.Equal(Mathf.Lerp(1, 0.5f, 2f / 15), cleared.pitch, 3);
        Assert.Equal(3, HealthManager.Instance.CurrentHealth);
        Assert.All(cubes, c => Assert.False(c.gameObject.activeSelf));
        // Each cube is deactivated and moved under the pool, and the next domino reuses the same
        // instances, compared here as sets.
        Assert.All(cubes, c => Assert.Equal(GameObjectPool.Instance.transform, c.transform.parent));

        ShapeSpawner.Instance.SpawnShape(0);
        Assert.Equal(cubes.OrderBy(c => c.GetHashCode()), Collections("Domino").Single().GetComponentsInChildren<Cube>().OrderBy(c => c.GetHashCode()));
    }

    [Fact]
    public void AShapeIsPulledToTheSideItIsReleasedAt()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        Play.Drag("Domino", 0.03f);
        EngineLoop.Run(0.05f);
        // Released at the left edge, the velocity is negative.
        Assert.InRange(Play.Find<Rigidbody2D>("Domino").velocity.x, -15, -10);
    }

    [Fact]
    public void AShapeIsDestroyedOnlyAfterItWasSeen()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        // With the lift stopped, the domino never comes into view, so after 3 seconds it must
        // still exist.
        Mover.Instance.IsMoving = false;
        EngineLoop.Run(3);
        Assert.False(Play.Find<ShapeController>("Domino").IsVisible());
        Assert.NotNull(Play.Find("Domino"));
    }

    [Fact]
    public void RespawningSendsTheLiftBackAndSpawnsTheShapeOnceOnArrival()
    {
        Play.StartGame();
        Play.StartLevel("Level1");
        EngineLoop.Run(1.5f);
        ShapeData data = Collections("Domino").Single().GetComponent<ShapeData>();

        // Respawning sends the lift back to y 0 and spawns a new domino. Moving the lift again
        // afterwards must not spawn a second one.
        ShapeSpawner.Instance.RespawnShape(data);
        Assert.True(ShapeSpawner.Instance.RespawningShape);
        Assert.True(Play.WaitUntil(() => !ShapeSpawner.Instance.RespawningShape, 5));

        Assert.Equal(0, Play.Find("ObjectLift").transform.position.y, 0.05);
        GameObject respawned = Collections("Domino").Single();
        Assert.NotSame(data.gameObject, respawned);
        Mover.Instance.TargetPosition = new Vector3(0, 1, 0);
        EngineLoop.Run(1);
        Assert.Same(respawned, Collections("Domino").Single());
    }
}
