/*
 * Tests the cursor scripts by driving whole frames. Each test builds a scene with Stage, including
 * the rig's top-down camera at 20 pixels a unit. It places the cursor with Stage.Mouse in world x
 * and z, steps Host.Frame and checks the state the scripts left behind. Every test calls
 * Stage.Rig, which supplies the PlayerControls, CursorForce and HotspotFinder singletons that the
 * asserts read. Two tests call EndLookingForHotspots on the rig's beat to check that cursor
 * effects stop afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CursorTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this constructor runs before every test. It
    /// resets the scene, puts the cursor on the screen's centre (the world origin under the rig)
    /// and seeds Random.
    /// </summary>
    public CursorTests() => Stage.Clean();

    [Fact]
    public void CursorPushesTheBallWhileSearching()
    {
        var beat = Stage.Rig(true);
        var ball = Stage.Add<Rigidbody>(0, 0.5f, 0);
        Stage.Box(ball, Vector3.one);
        var push = ball.gameObject.AddComponent<PhysicsInteractable>().Set("m_rigidbody", ball).Set("m_forceMultiplier", 50f);
        int moved = 0;
        push.OnPositionChanged.AddListener(() => moved++);
        // Sweeps the cursor from x = -5 onto the ball in two frames, a 100-pixel move in +x. The
        // first assert then expects the ball to move in +x along ForceDirection.
        void Enter()
        {
            Stage.Mouse(-5, 0);
            Host.Frame();
            Stage.Mouse(ball.transform.position.x, 0);
            Host.Frame();
        }

        Enter();
        Assert.True(ball.velocity.x > 0.9f && Vector3.Angle(ball.velocity, CursorForce.Instance.ForceDirection) < 0.1f);
        Assert.Equal(0, moved);
        // Runs 75 frames of 0.02 seconds. OnPositionChanged is expected to have fired once after
        // this wait and the two sweeps that follow, but not after the first sweep.
        Stage.Play(1.5f);
        Enter();
        Enter();
        Assert.Equal(1, moved);

        beat.EndLookingForHotspots();
        var velocity = ball.velocity;
        Enter();
        Assert.Equal(Vector3.zero, CursorForce.Instance.ForceDirection);
        Assert.Equal(velocity, ball.velocity);
    }

    [Fact]
    public void CursorShowsTheEyeWhileSearchingAndNormalInDialogue()
    {
        Stage.Rig(true);
        var normal = new Texture2D(32, 32);
        var eye = new Texture2D(32, 32);
        Stage.Add<CursorStates>().Set("m_normal", normal).Set("m_eye", eye);
        var talk = Stage.Add<NarrationProvider>().Set("m_narrativeBubbles", new System.Collections.Generic.List<NarrationProvider.NarrativeBubble>
        {
            new NarrationProvider.NarrativeBubble { Character = ScriptableObject.CreateInstance<CharacterData>() },
        });
        Host.Frame();
        // The hotspot (16, 16) is the centre of the 32-by-32 eye texture.
        Assert.Equal((eye, new Vector2(16, 16)), (Cursor.texture, Cursor.hotspot));
        talk.StartNarrative();
        Host.Frame();
        Assert.Equal(normal, Cursor.texture);
    }

    [Fact]
    public void HotspotSearchFillsClearsAndEndsTheBeat()
    {
        var first = Stage.Add<Hotspot>(5, 0, 0);
        var hidden = Stage.Add<Hotspot>(5, 0, 1);
        foreach (var spot in new[] { first, hidden })
            spot.Set("m_hotspotCenter", spot.transform);
        hidden.SetInvisible();
        var beat = Stage.Rig(true, first, hidden);
        int cleared = 0, ends = 0;
        first.OnHotspotCleared.AddListener(() => cleared++);
        beat.OnEnd.AddListener(() => ends++);

        // At 20 pixels a unit, x = 1 is 80 pixels from first and x = 3 is 40 pixels from it. The
        // expected fills, 0.2 and 0.6, equal 1 minus that distance over m_maxDistance of 100.
        Stage.Mouse(1, 0);
        Host.Frame();
        Assert.Equal(0.2f, HotspotFinder.Instance.fill, 3);
        Stage.Mouse(3, 0);
        Host.Frame();
        Assert.Equal(0.6f, HotspotFinder.Instance.fill, 3);
        // x = 4.6 is 0.4 units, or 8 pixels, from first, which is under m_minDistance of 10.
        Stage.Mouse(4.6f, 0);
        Host.Frame();
        Assert.True(first.IsCleared);
        Assert.Equal(1, cleared);
        // One frame later the fill is back to 0, and the beat has still not ended while hidden is
        // invisible.
        Host.Frame();
        Assert.Equal((0f, 0), (HotspotFinder.Instance.fill, ends));

        hidden.SetVisible();
        Stage.Mouse(5, 1);
        Host.Frame();
        Assert.Equal(1, ends);
    }

    [Fact]
    public void FocusHighlightsTheObjectUnderTheCursor()
    {
        var beat = Stage.Rig(true);
        var lamp = Stage.Add<Interactable>(0, 0.5f, 0);
        var toy = Stage.Add<Interactable>(5, 0.5f, 0);
        int hovers = 0;
        toy.gameObject.AddComponent<HoverInteractable>().InteractEvent.AddListener(() => hovers++);
        foreach (var item in new[] { lamp, toy })
            Stage.Box(item, Vector3.one);

        // The cursor starts at the origin after Stage.Clean, over lamp. Layer 8 is the layer that
        // Stage.Rig names Highlight.
        Host.Frame();
        Assert.Equal((8, lamp), (lamp.gameObject.layer, PlayerControls.Instance.Focus));
        Stage.Mouse(5, 0);
        Host.Frame();
        Assert.Equal((0, 8, 1), (lamp.gameObject.layer, toy.gameObject.layer, hovers));
        // At x = -5 the ray meets only the backdrop box.
        Stage.Mouse(-5, 0);
        Host.Frame();
        Assert.Equal((0, null), (toy.gameObject.layer, PlayerControls.Instance.Focus));

        beat.EndLookingForHotspots();
        Stage.Mouse(0, 0);
        Host.Frame();
        Assert.Equal((0, null), (lamp.gameObject.layer, PlayerControls.Instance.Focus));
    }

    [Fact]
    public void InventorySlotLiftsAndTiltsItsImageWhileFocused()
    {
        Stage.Rig(true);
        var image = Stage.Add<Image>();
        var slot = Stage.Add<InventorySlot>(0, 0.5f, 0).Set("m_image", image).Set("m_yOffset", 1f).Set("m_rotation", 10f);
        Stage.Box(slot, Vector3.one);
        Host.Frame();
        // m_yOffset of 1 lifts the image from the slot's 0.5 to 1.5, and m_rotation of 10 degrees
        // leans its up toward -x.
        Stage.Near(new Vector3(0, 1.5f, 0), image.transform.position);
        Assert.Equal(10, Quaternion.Angle(Quaternion.identity, image.transform.rotation), 2);
        Assert.True(image.transform.up.x < 0);

        Stage.Mouse(5, 0);
        Host.Frame();
        Stage.Near(new Vector3(0, 0.5f, 0), image.transform.position);
        Assert.Equal(0, Quaternion.Angle(Quaternion.identity, image.transform.rotation), 2);
    }

    [Fact]
    public void PickableIsGrabbedDraggedAndDropped()
    {
        Stage.Rig(true);
        var body = Stage.Add<Rigidbody>(0, 0.5f, 0);
        // The 2-by-1-by-2 box spans x and z from -1 to 1, so the cursor at (0.5, 0.5) is still
        // over it.
        Stage.Box(body, new Vector3(2, 1, 2));
        var car = body.gameObject.AddComponent<Pickable>().Set("m_rigidBody", body);
        body.gameObject.AddComponent<HoverInteractable>().InteractEvent.AddListener(car.OnPickup);
        int firstPickUps = 0;
        car.OnFirstPickUp.AddListener(() => firstPickUps++);

        Host.Frame();
        Assert.True(car.PickedUp && body.isKinematic);
        Stage.Mouse(0.5f, 0.5f);
        Host.Frame();
        Stage.Mouse(1, 1);
        Host.Frame();
        Stage.Near(new Vector3(1, 0.5f, 1), car.transform.position);
        // Each pass moves the cursor to (8, 8), off the car, where it is expected to be dropped,
        // then back over it. The two passes must still count only one first pickup.
        for (int i = 0; i < 2; i++)
        {
            Stage.Mouse(8, 8);
            Host.Frame();
            Assert.False(car.PickedUp || body.isKinematic);
            Stage.Mouse(1, 1);
            Host.Frame();
        }
        Assert.Equal(1, firstPickUps);

        // Debug.Log in the stub writes to standard output, so swapping Console.Out captures what a
        // Pickable without a rigidbody logs.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        Stage.Add<Pickable>().OnPickup();
        Console.SetOut(console);
        Assert.Contains("missing rb", log.ToString());
    }
}
