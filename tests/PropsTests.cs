/*
 * Exercises prop components in a blank engine scene: each test builds objects with World.Add,
 * configures them before they wake, advances time, and checks body types, enabled flags,
 * velocities, written animation files or ray hit points. Timed props are checked by two runs, the
 * first ending before the configured delay and the second after it, so a check can tell an action
 * that has not happened yet from one that has. Contact-driven props are set off by moving the
 * activating collider onto the prop and stepping once. The recording test writes into a fresh
 * temporary folder and parses the text files it finds there.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PropsTests
{
    /// <summary>
    /// Exposes the inherited hitPos through a public property so the assertions can read the hit
    /// point.
    /// </summary>
    class Probe : RaycastTest
    {
        public Vector3 Hit { get { return hitPos; } }
    }

    /// <summary>
    /// Gravity scale 0 keeps the body still, so any velocity the asserts see comes from the prop
    /// acting on it.
    /// </summary>
    static Rigidbody2D Body(string name, float x, float y, Transform parent)
    {
        return World.Add<Rigidbody2D>(name, x, y, b => b.gravityScale = 0, parent);
    }

    [Fact]
    public void J45_ActivatorCollKillerDeactivatorHingeKiller_ActAfterDelayOrOnContact()
    {
        Engine.Clear();
        // Starting kinematic lets the activator's effect show as the switch to Dynamic at the
        // second check.
        Rigidbody2D box = World.Add<Rigidbody2D>("box", 0, 10, b => b.bodyType = RigidbodyType2D.Kinematic);
        World.Add<Activator>("activator", 0, 0, a => a.delay = 0.5f).itemsToActivate = new[] { box };
        // The ball starts 50 units from the killer, so the killer cannot fire until the ball is
        // moved to the origin near the end.
        CircleCollider2D ball = World.Add<CircleCollider2D>("ball", 50, 0);
        BoxCollider2D wall = World.Add<BoxCollider2D>("wall", 20, 0);
        World.Add<CollKiller>("killer", 0, 0, k =>
        {
            k.activatorColl = ball;
            k.itemsToKill = new Collider2D[] { wall };
            // The trigger box is added inside the set-up action, so it exists before the killer
            // wakes.
            k.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        });
        BoxCollider2D own = World.Add<BoxCollider2D>("deactivator", 30, 0, c => c.gameObject.AddComponent<Deactivator>().delay = 0.5f);
        HingeJoint2D hinge = World.Add<HingeJoint2D>("hinge", 40, 0);
        World.Add<HingeKiller>("hingeKiller", 40, 0, h => { h.hinge = hinge; h.delay = 0.5f; });
        // 0.4 falls before the 0.5 delay of the activator, deactivator and hinge killer; the next
        // 0.2 brings the total to 0.6, past it.
        Engine.Run(0.4f);
        Assert.Equal(RigidbodyType2D.Kinematic, box.bodyType);
        Assert.True(own.enabled && hinge.enabled && wall.enabled);
        Engine.Run(0.2f);
        Assert.Equal(RigidbodyType2D.Dynamic, box.bodyType);
        Assert.False(own.enabled || hinge.enabled);
        // The killer reacts to the ball's contact, not to time, so the wall is still enabled after
        // the delays.
        Assert.True(wall.enabled);
        ball.transform.position = Vector3.zero;
        Engine.Step();
        Assert.False(wall.enabled);
    }

    [Fact]
    public void J46_ExploderContactExploderBoosterExplodePhys_PushBodies()
    {
        Engine.Clear();
        Transform source = World.Add<PosMarker>("source", 0, 0).transform;
        Rigidbody2D left = null, right = null;
        World.Add<Exploder>("exploder", 0, 0, e =>
        {
            e.sourcePoint = source;
            e.strengthFact = 10;
            // With a 0.1 delay, the first 0.15 run is long enough for the explosion to have
            // happened.
            e.delay = 0.1f;
            // left sits at -1 and right at +1 from the source at the origin, so the asserts expect
            // them pushed apart, each faster than 9 with strength 10.
            left = Body("left", -1, 0, e.transform);
            right = Body("right", 1, 0, e.transform);
        });
        Rigidbody2D inner = null;
        CircleCollider2D rock = World.Add<CircleCollider2D>("rock", 100, 0);
        World.Add<ContactExploder>("implosion", 20, 0, c =>
        {
            c.exploOrigin = c.transform;
            c.strengthFact = 10;
            // inner sits at 21, right of the origin at 20; with the implosion inverted, the assert
            // after contact expects a negative x velocity, toward the origin.
            c.invertToImplosion = true;
            // rock stays 80 units away until it is moved onto the implosion, and before that inner
            // is expected to be unsimulated.
            c.exploCollider = rock;
            c.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            inner = Body("inner", 21, 0, c.transform);
        });
        Rigidbody2D turned = Body("turned", 40, 0, null);
        // With a 90 degree turn the body's local x axis points along world +y, so a boost of 5
        // along it gives the expected velocity (0, 5).
        turned.transform.localEulerAngles = new Vector3(0, 0, 90);
        World.Add<Booster>("booster", 40, 0, b =>
        {
            b.exploItems = new[] { turned };
            b.strengthFact = 5;
            b.torqueStrength = 1;
            // The 0.2 delay keeps turned still at 0.15 and boosted by 0.25.
            b.delay = 0.2f;
        });
        Rigidbody2D pushed = null;
        World.Add<ExplodePhys>("explodePhys", 60, 0, e => pushed = Body("pushed", 61, 0, e.transform));
        // These bodies are turned as well, yet the asserts still expect pushes along x.
        foreach (Rigidbody2D rb in new[] { right, inner, pushed }) rb.transform.localEulerAngles = new Vector3(0, 0, 90);
        Engine.Run(0.15f);
        Assert.True(left.velocity.x < -9 && right.velocity.x > 9);
        Assert.False(inner.simulated);
        Assert.Equal(Vector2.zero, turned.velocity);
        Engine.Run(0.1f);
        Assert.Equal(new Vector2(0, 5), turned.velocity);
        Assert.NotEqual(0f, turned.angularVelocity);
        rock.transform.position = new Vector3(20, 0, 0);
        Engine.Step();
        Assert.True(inner.simulated && inner.velocity.x < 0);
        // ExplodePhys has not moved its child after about 0.25 seconds but has after one more
        // second.
        Assert.Equal(Vector2.zero, pushed.velocity);
        Engine.Run(1);
        Assert.True(pushed.velocity.x > 1);
    }

    [Fact]
    public void J47_PhysicsRecording_RecordsBodiesAtFpsUntilMaxOrReturn_StopsPhysics_SavesClip()
    {
        Engine.Clear();
        // A unique folder name keeps runs apart; the trailing slash is needed because file paths
        // are built as dir plus file name.
        string dir = Path.Combine(Path.GetTempPath(), "physAnim" + System.Guid.NewGuid().ToString("N")) + "/";
        Rigidbody2D a = null;
        World.Add<PhysAnim>("rec", 0, 0, r =>
        {
            r.fps = 50;
            // At 50 fps, 10 frames cover 0.2 seconds, so the 0.5 run reaches the cap.
            r.numFramesMax = 10;
            r.folderPath = dir;
            r.animName = "fall";
            a = World.Add<Rigidbody2D>("a", -1, 5, null, r.transform);
            World.Add<Rigidbody2D>("b", 1, 5, null, r.transform);
        });
        World.Add<PhysAnimDeep>("deep", 10, 0, r =>
        {
            r.fps = 50;
            r.numFramesMax = 100;
            r.folderPath = dir;
            r.animName = "deep";
            World.Add<Rigidbody2D>("c", 0, 0, null, World.Add<PosMarker>("holder", 0, 5, null, r.transform).transform);
        });
        Engine.Run(0.5f);
        string[] curves = File.ReadAllLines(dir + "fall.anim");
        // 14 lines are 7 curves for each of the two bodies; each line has a body name, a property
        // and 10 keys, so 12 fields.
        Assert.Equal(14, curves.Length);
        Assert.All(curves, c => Assert.Equal(12, c.Split(' ').Length));
        // Keys are "time:value" pairs; only the value is parsed, with the invariant culture so the
        // decimal point parses the same under any locale.
        float[] ys = curves.First(c => c.StartsWith("a localPosition.y")).Split(' ').Skip(2).Select(k => float.Parse(k.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        // Each key lower than the one before means body a was falling for the whole recording.
        Assert.True(ys.Zip(ys.Skip(1), (p, q) => q < p).All(falling => falling));
        // Recording ends with the recorded bodies made kinematic.
        Assert.True(a.isKinematic);

        // Return ends the deep recording well before its 100-frame cap.
        World.Press(KeyCode.Return);
        string[] deep = File.ReadAllLines(dir + "deep.anim");
        Assert.Equal(7, deep.Length);
        // The curve path includes the intermediate holder, so deep recording walks nested
        // children.
        Assert.StartsWith("holder/c localPosition.x", deep[0]);
        // Subtracting the two header fields leaves the key count.
        Assert.InRange(deep[0].Split(' ').Length - 2, 10, 15);
    }

    [Fact]
    public void J48_LeanAudioStream_ReadsSamplesFromPosition_SetPositionSeeks()
    {
        LeanAudioStream stream = new LeanAudioStream(new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f });
        float[] buffer = new float[2];
        // Reading from the start fills the 2-sample buffer with samples 0 and 1.
        stream.OnAudioRead(buffer);
        Assert.Equal(new[] { 0.1f, 0.2f }, buffer);
        // Seeking to 3 makes the next read return samples 3 and 4.
        stream.OnAudioSetPosition(3);
        stream.OnAudioRead(buffer);
        Assert.Equal(new[] { 0.4f, 0.5f }, buffer);
    }

    [Fact]
    public void J49_RaycastTest_FindsTheGroundPoint2UnitsBelowOnItsMask()
    {
        World.Level(1);
        Probe near = World.Add<Probe>("near", 3, 1.5f, p => p.collMask = 1 << Scenes.GroundLayer);
        Probe far = World.Add<Probe>("far", 3, 2.5f, p => p.collMask = 1 << Scenes.GroundLayer);
        Probe masked = World.Add<Probe>("masked", 3, 1.5f, p => p.collMask = 1 << Scenes.SideLayer);
        // near is 1.5 above the ground at x 3 and hits it, far at 2.5 is out of reach and keeps a
        // zero hit, and masked looks only on the side layer, so it keeps a zero hit too.
        Engine.Step();
        Assert.Equal(new Vector3(3, 0, 0), near.Hit);
        Assert.Equal(Vector3.zero, far.Hit);
        Assert.Equal(Vector3.zero, masked.Hit);
    }
}
