/*
 * Checks the world-side behaviours: the duck flock and single ducks moving on a NavMesh limited by
 * NavMesh.area, the pond reacting to something entering it, timed effect spawning, material
 * swapping, engine sounds, position following and a rigidbody script. Each test clears the stage
 * and wires fields through Set. It then advances time with Host.Frame and Stage.Play, and judges
 * results by positions, agent destinations, audio state and the count of spawned "(Clone)"
 * objects. The constructor parks the cursor at (100, 0, 100), far outside the 2-unit runaway
 * distance of every duck set up here.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WorldTests
{
    public WorldTests()
    {
        Stage.Clean();
        PlayerControls.MousePosition = new Vector3(100, 0, 100);
    }

    /// <summary>
    /// Counts live objects by exact name. Instantiated copies carry Unity's "(Clone)" suffix, so a
    /// count of 0 shows that spawned effects have been destroyed.
    /// </summary>
    private static int Count(string name) => Host.Objects.Count(go => go.name == name);

    /// <summary>
    /// Builds a duck at (x, 0, z) with a 60-degree view angle and a 2-unit runaway distance,
    /// following the given target. The agent is returned as well so tests can read its destination
    /// or warp it.
    /// </summary>
    private static (DuckController duck, NavMeshAgent agent) Duck(float x, float z, Transform followTarget)
    {
        var agent = Stage.Add<NavMeshAgent>(x, 0, z);
        var duck = agent.gameObject.AddComponent<DuckController>().Set("m_agent", agent).Set("m_viewAngle", 60f)
            .Set("m_runawayDistance", 2f).Set("m_followTarget", followTarget);
        return (duck, agent);
    }

    /// <summary>
    /// A pond at the origin, 10 by 6, that is also the NavMesh, with the flock's target.
    /// </summary>
    private static (Ducks flock, Transform target) Pond()
    {
        NavMesh.area = new Bounds(Vector3.zero, new Vector3(10, 0, 6));
        var target = Stage.Add<Transform>();
        var flock = Stage.Add<Ducks>();
        // The pond collider has the same 10 × 6 footprint as the NavMesh bounds, and each move of
        // the flock target takes 1 s.
        flock.Set("m_pondCollider", Stage.Box(flock, new Vector3(10, 1, 6), true)).Set("m_ducksFollowTargetParent", flock.transform)
            .Set("m_ducksFollowTarget", target).Set("m_movementTime", 1f);
        return (flock, target);
    }

    [Fact]
    public void FlockTargetWandersThePondAndDucksFollowIt()
    {
        var (_, target) = Pond();
        var duck = Duck(-4.5f, -2.5f, target).duck;
        Host.Frame();
        // Samples the target after each of three 1-second moves. Every point must lie within the
        // pond's half-extents (|x| ≤ 5, |z| ≤ 3, y = 0), the three must all differ, and the duck,
        // starting in a corner, must end within 4 units of the target.
        var legs = Enumerable.Range(0, 3).Select(_ =>
        {
            Stage.Play(1);
            return target.position;
        }).ToList();
        Assert.All(legs, p => Assert.True(System.Math.Abs(p.x) <= 5 && System.Math.Abs(p.z) <= 3 && p.y == 0));
        Assert.Equal(3, legs.Distinct().Count());
        Assert.True(Vector3.Distance(duck.transform.position, target.position) < 4);
    }

    [Fact]
    public void DuckRunsFromACursorInFrontButNotBehind()
    {
        NavMesh.area = new Bounds(new Vector3(20, 0, 10), new Vector3(20, 0, 20));
        var target = Stage.Add<Transform>(12, 0, 10);
        var (duck, agent) = Duck(20, 10, target);
        Host.Frame();
        // The cursor sits 1.5 units from the duck on the -z side, inside the runaway distance. The
        // duck is expected not to flee to (20, 0, 13) but to keep its destination near the target
        // at x = 12.
        PlayerControls.MousePosition = new Vector3(20, 0, 8.5f);
        Host.Frame();
        Assert.NotEqual(new Vector3(20, 0, 13), agent.destination);
        Assert.True(Vector3.Distance(agent.destination, target.position) < 3);

        // With identity rotation the duck faces +z, so the cursor 1.5 units ahead is in view. The
        // duck flees along -z: its destination lands near (20, 0, 7), 3 units behind its start,
        // and it ends more than 3 units from the cursor.
        agent.Warp(new Vector3(20, 0, 10));
        duck.transform.rotation = Quaternion.identity;
        PlayerControls.MousePosition = new Vector3(20, 0, 11.5f);
        Stage.Play(0.6f);
        Stage.Near(new Vector3(20, 0, 7), agent.destination);
        Assert.True(Vector3.Distance(duck.transform.position, PlayerControls.MousePosition) > 3);
    }

    [Fact]
    public void SomethingEnteringThePondDrawsTheFlockAndSplashes()
    {
        var (flock, target) = Pond();
        var trigger = flock.gameObject.AddComponent<DucksTriggerEnter>();
        trigger.m_ducks = flock;
        trigger.m_effectPrefab = new GameObject("Splash");
        trigger.m_effectLifetime = 0.5f;
        // A 4-second move keeps the target from leaving the splash point during the 3.5 s wait
        // that follows.
        flock.Set("m_movementTime", 4f);
        var duck = Duck(-4.5f, -2.5f, target).duck;
        var car = Stage.Add<Rigidbody>(10, 0, 0);
        car.isKinematic = true;
        Stage.Box(car, Vector3.one);
        Host.Frame();

        // Moving the car's box from x = 10 into the pond at (3, 0, 1) should, on the next frame,
        // pull the flock target there and spawn one splash at that point. The splash's 0.5 s
        // lifetime is over by the end of the 3.5 s wait.
        car.transform.position = new Vector3(3, 0, 1);
        Host.Frame();
        Stage.Near(new Vector3(3, 0, 1), target.position);
        Assert.Equal(new Vector3(3, 0, 1), Host.Objects.Single(go => go.name == "Splash(Clone)").transform.position);
        Stage.Play(3.5f);
        Stage.Near(new Vector3(3, 0, 1), target.position);
        Assert.True(Vector3.Distance(duck.transform.position, target.position) < 3);
        Assert.Equal(0, Count("Splash(Clone)"));
    }

    [Fact]
    public void DuckSetDestinationGoesNearThePoint()
    {
        NavMesh.area = new Bounds(Vector3.zero, new Vector3(20, 0, 20));
        var (duck, agent) = Duck(0, 0, Stage.Add<Transform>(-8, 0, -8));
        Host.Frame();
        // The destination only has to land within 3 units of the requested point. After 0.5 s the
        // duck must be nearer to it than its starting point at the origin was.
        duck.SetDestination(new Vector3(6, 0, 4));
        Assert.True(Vector3.Distance(agent.destination, new Vector3(6, 0, 4)) < 3);
        Stage.Play(0.5f);
        Assert.True(Vector3.Distance(duck.transform.position, agent.destination) < Vector3.Distance(Vector3.zero, agent.destination));
    }

    [Fact]
    public void EffectSpawnerSpawnsAtItsPositionNotTooOftenAndForAWhile()
    {
        var spawner = Stage.Add<EffectSpawner>(2, 0, 3).Set("m_prefab", new GameObject("Spark")).Set("m_lifeTime", 0.5f);
        // Time is run past 3.1 s before spawning. Of the two back-to-back calls only one may
        // produce a clone, placed at the spawner's (2, 0, 3), and its 0.5 s lifetime has ended
        // after 0.6 s.
        while (Time.time <= 3.1f)
            Host.Frame();
        spawner.SpawnPrefab();
        spawner.SpawnPrefab();
        Assert.Equal(new Vector3(2, 0, 3), Host.Objects.Single(go => go.name == "Spark(Clone)").transform.position);
        Stage.Play(0.6f);
        Assert.Equal(0, Count("Spark(Clone)"));
    }

    [Fact]
    public void MaterialSwapperSetsTheMaterial()
    {
        var renderer = Stage.Add<Renderer>();
        var material = new Material();
        // SetMaterial is called directly, with no frame, and must assign the very same Material
        // instance.
        renderer.gameObject.AddComponent<MaterialSwapper>().Set("m_renderer", renderer).Set("m_material", material).SetMaterial();
        Assert.Same(material, renderer.material);
    }

    [Fact]
    public void EngineSoundsFollowMovement()
    {
        var car = Stage.Add<AudioSource>();
        // The looping source is the first AudioSource itself, and the start and stop sounds are
        // two more sources on the same object.
        var loop = car;
        var start = car.gameObject.AddComponent<AudioSource>();
        var stop = car.gameObject.AddComponent<AudioSource>();
        car.gameObject.AddComponent<PlayIfMoving>().Set("m_drivingContinuousAudio", loop).Set("m_startingAudio", start)
            .Set("m_stoppingAudio", stop).Set("m_minSpeed", 0.01f).Set("m_fadeTime", 0.5f);
        Host.Frame();
        Assert.False(loop.isPlaying || start.isPlaying);
        // Thirty frames of 0.1-unit steps keep the speed above m_minSpeed of 0.01. That must start
        // the start sound and the loop, with the loop at full volume.
        for (int i = 0; i < 30; i++)
        {
            car.transform.position += new Vector3(0.1f, 0, 0);
            Host.Frame();
        }
        Assert.True(loop.isPlaying && start.isPlaying && !stop.isPlaying);
        Assert.Equal(1f, loop.volume, 3);

        // One frame without movement starts the stop sound while the loop is still playing. Within
        // 0.6 s the loop fades over the 0.5 s fade time to volume 0 and stops.
        Host.Frame();
        Assert.True(stop.isPlaying && loop.isPlaying);
        Stage.Play(0.6f);
        Assert.False(loop.isPlaying);
        Assert.Equal(0f, loop.volume, 3);
    }

    [Fact]
    public void SimpleFollowKeepsItsOffset()
    {
        // The follower starts one unit behind the target on z. After the target moves to (5, 0,
        // 3), the same (0, 0, -1) offset puts the follower at (5, 0, 2).
        var target = Stage.Add<Transform>(1, 0, 0);
        var shadow = Stage.Add<SimpleFollow>(1, 0, -1).Set("m_target", target);
        Host.Frame();
        target.position = new Vector3(5, 0, 3);
        Host.Frame();
        Assert.Equal(new Vector3(5, 0, 2), shadow.transform.position);
    }

    [Fact]
    public void TestingRigidbodyTurnsAndRepeatsTheMoveOfSphere1()
    {
        // The sphere is only created with the name Sphere1 and is never assigned to the script.
        // After 0.5 s it has turned 45 degrees without moving; after one more second it is within
        // 0.05 of (1, 0, 3.5), and it is back there a second later.
        var sphere = new GameObject("Sphere1");
        Stage.Add<TestingRigidbodyCS>();
        Stage.Play(0.5f);
        Assert.Equal(45, Quaternion.Angle(Quaternion.identity, sphere.transform.rotation), 1);
        Assert.Equal(Vector3.zero, sphere.transform.position);
        Stage.Play(1);
        Stage.Near(new Vector3(1, 0, 3.5f), sphere.transform.position, 0.05f);
        Stage.Play(1);
        Stage.Near(new Vector3(1, 0, 3.5f), sphere.transform.position, 0.05f);
    }
}
