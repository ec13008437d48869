/*
 * Drives platform, scenery, music and helper components through the shared GameTest harness and
 * checks their results frame by frame. Each test builds its objects with Scenes, advances the
 * engine with Wait, Hold or EngineHost.Step at 60 steps per second, and asserts on positions,
 * enabled flags, renderers and animator parameters. Path<T> builds the path that both the PathMove
 * and MovingPlatform tests use, Visits reads that path's stops, and Child parents new objects
 * under a given one. Tests that involve the player call StartLevel first and then walk it right,
 * with held arrow keys, into areas placed ahead of it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlatformAndSceneryTests : GameTest
{
    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) { return Scenes.Obj(name, parent.transform, x, y); }

    /// <summary>
    /// Builds a path of type T at (1,1) with nodes 0, 2 and 4 along x, so its stops in world space
    /// are at x 1, 3 and 5, which is what Visits looks for. At Speed 4 each 2-unit leg takes 0.5 s,
    /// and each stop lasts 0.25 s.
    /// </summary>
    static PathMove Path<T>(eMode mode) where T : PathMove
    {
        var path = Scenes.Obj("Path", null, 1, 1).AddComponent<T>();
        path.MovementType = mode;
        path.Nodes = new List<Vector3> { Vector3.zero, new Vector3(2, 0, 0), new Vector3(4, 0, 0) };
        path.Speed = 4;
        path.DelayOnNode = 0.25f;
        return path;
    }

    /// <summary>The nodes the path stops at, in order, over the given seconds.</summary>
    static List<int> Visits(PathMove path, float seconds)
    {
        var visits = new List<int>();
        // seconds * 60 turns the duration into steps at 60 per second, one engine step per pass.
        for (int i = 0; i < seconds * 60; i++)
        {
            float before = path.transform.position.x;
            EngineHost.Step();
            int node = Array.FindIndex(new[] { 1f, 3f, 5f }, x => Math.Abs(path.transform.position.x - x) < 0.001f);
            // A node counts only when the path stood still across a step within 0.001 of that
            // node's x, and only if it differs from the last one recorded. A stop of many frames
            // is therefore listed once, and passing through x 3 on the way back in Loop mode is
            // not listed.
            if (node >= 0 && before == path.transform.position.x && (visits.Count == 0 || visits[visits.Count - 1] != node)) visits.Add(node);
        }
        return visits;
    }

    // PathMove: Loop, Ping and Once
    [Theory]
    [InlineData(eMode.Loop, new[] { 0, 1, 2, 0 })]
    [InlineData(eMode.Ping, new[] { 0, 1, 2, 1, 0 })]
    [InlineData(eMode.Once, new[] { 0, 1, 2 })]
    public void PathMove_GoesOverItsNodes_WithADelayAtEach(eMode mode, int[] expected)
    {
        PathMove path = Path<PathMove>(mode);
        // Loop trace: the stop at 0 and the legs to 1 and 2, with their stops, end at 1.75 s, the
        // 4-unit leg back takes 1 s, and the next arrival at 3.5 s falls after 3.3 s. Ping reaches
        // node 0 again at 3.0 s, and Once ends at node 2 with the component expected to be
        // disabled.
        Assert.Equal(expected, Visits(path, 3.3f));
        Assert.Equal(mode != eMode.Once, path.enabled);
    }

    // MovingPlatform's line
    [Fact]
    public void MovingPlatform_DrawsItsLine_ToThePlatformsOuterEdges()
    {
        var platform = Path<MovingPlatform>(eMode.Loop);
        Scenes.Box(platform.gameObject, 2, 0.5f);
        ((MovingPlatform)platform).Line_Render = true;
        // 0.05 s is three steps, inside the 0.25 s stop at node 0, so the line is read before the
        // platform moves.
        Wait(0.05f);
        var line = platform.GetComponent<LineRenderer>();
        Assert.Equal(3, line.positionCount);
        // The ends sit half the box width outside the end nodes (1 − 1 = 0 and 5 + 1 = 6), while
        // the middle point stays on node 1 at x 3. The y of 1 is the path's own height.
        Assert.Equal(new Vector3(0, 1, 0), line.GetPosition(0));
        Assert.Equal(new Vector3(3, 1, 0), line.GetPosition(1));
        Assert.Equal(new Vector3(6, 1, 0), line.GetPosition(2));
    }

    // SlipPlatform
    [Fact]
    public void SlipPlatform_Touched_ShakesFallsAndComesBack()
    {
        StartLevel();
        var slip = Scenes.Obj("Slip", null, 3, 0).AddComponent<SlipPlatform>();
        Scenes.Box(slip.gameObject, 2, 2, false, 1);
        slip.SolidCollider = Scenes.Box(Child(slip.gameObject, "Solid"), 2, 0.5f);
        slip.Avatar = new[] { Child(slip.gameObject, "Left").transform, Child(slip.gameObject, "Right").transform };
        foreach (Transform t in slip.Avatar) t.gameObject.AddComponent<Animator>();
        slip.Curve = Scenes.Linear(0, 1);
        slip.ShakeRate = 20;
        slip.ShakeDelay = 0.2f;
        slip.FallDelay = 0.5f;
        slip.NormalDelay = 1f;
        // Walking right for 0.4 s puts the player on the slip platform.
        Hold(KeyCode.RightArrow, 0.4f);
        Wait(0.25f);
        // By now the shake has tilted the left half, so its z rotation is no longer zero.
        Assert.NotEqual(0f, slip.Avatar[0].localRotation.z);
        Wait(0.7f);
        // After a further 0.7 s the platform has fallen: the solid collider is off, the left
        // half's animator has 'fall' set, and the left half has dropped below -0.5, lower than the
        // right half.
        Assert.False(slip.SolidCollider.enabled);
        Assert.True(slip.Avatar[0].GetComponent<Animator>().GetBool("fall"));
        Assert.True(slip.Avatar[1].localPosition.y > slip.Avatar[0].localPosition.y);
        Assert.True(slip.Avatar[0].localPosition.y < -0.5f);
        // After the player leaves to the left and 0.3 s more pass, the collider, the left half's
        // height and the right half's 'fall' flag are expected back at their starting values.
        Hold(KeyCode.LeftArrow, 0.5f);
        Wait(0.3f);
        Assert.True(slip.SolidCollider.enabled);
        Assert.Equal(0f, slip.Avatar[0].localPosition.y);
        Assert.False(slip.Avatar[1].GetComponent<Animator>().GetBool("fall"));
    }

    // Conveyor
    [Fact]
    public void Conveyor_LaysItsBelt_TurnsItsWheels_ScrollsAndCarriesItsChildren()
    {
        var belt = Scenes.Obj("Conveyor", null, 0, 0).AddComponent<platform_conveyor>();
        // The covers and wheels sit 3 to either side of the centre, Line1 carries a 0.3-high box
        // collider and a crate child, and Line2 sits 0.5 below.
        belt.Cover_Right = Child(belt.gameObject, "Right", 3).transform;
        belt.Cover_Left = Child(belt.gameObject, "Left", -3).transform;
        belt.Circle_R = Child(belt.gameObject, "WheelR", 3).transform;
        belt.Circle_L = Child(belt.gameObject, "WheelL", -3).transform;
        belt.Line1 = Child(belt.gameObject, "Line1");
        Scenes.Box(belt.Line1, 1, 0.3f);
        belt.Line2 = Child(belt.gameObject, "Line2", 0, -0.5f);
        belt.Line_Material = new Material();
        belt.Speed = 1;
        belt.Rot_speed = 90;
        var crate = Child(belt.Line1, "Crate");
        // One second at Speed 1 and Rot_speed 90 should scroll the texture by 1, carry the crate 1
        // along x and turn the right wheel 90 degrees.
        Wait(1f);
        LineRenderer top = belt.Line1.GetComponent<LineRenderer>(), bottom = belt.Line2.GetComponent<LineRenderer>();
        // The top line runs from the right cover to the left one at height 0.85, and the bottom
        // line runs at Line2's y of -0.5. The collider spans 8, which is wider than the 6 between
        // the covers.
        Assert.Equal(new Vector3(3, 0.85f, 0), top.GetPosition(0));
        Assert.Equal(new Vector3(-3, 0.85f, 0), top.GetPosition(1));
        Assert.Equal(new Vector3(-3, -0.5f, 0), bottom.GetPosition(0));
        Assert.Equal(LineTextureMode.Tile, top.textureMode);
        Assert.Equal(8f, belt.Line1.GetComponent<BoxCollider2D>().size.x);
        Assert.Equal(90f, belt.Circle_R.eulerAngles.z, 0);
        Assert.Equal(1f, belt.Line_Material.mainTextureOffset.x, 1);
        Assert.Equal(1f, crate.transform.localPosition.x, 1);
    }

    // Rhythm box
    [Fact]
    public void RhythmBox_ShowsTheObjectsInItsArea_WhileSomethingIsInside()
    {
        StartLevel();
        var box = Scenes.Obj("Rhythm", null, 4, 0).AddComponent<Rhythm_box>();
        Scenes.Box(box.gameObject, 1, 3, false, 1.5f);
        // The handles, at x 3 to 5 and y 4 to 6 in world space, bound the area. The Floating block
        // at (4,5) lies inside it, and the block at x 9 lies outside.
        box.Handle1 = Child(box.gameObject, "H1", -1, 4).transform;
        box.Handle2 = Child(box.gameObject, "H2", 1, 6).transform;
        // This is a Unity layer bitmask, so only objects on the Solid layer are considered.
        box.Layers = 1 << Scenes.Solid;
        GameObject platform = Scenes.Block("Floating", 4, 5, 1, 0.5f);
        GameObject outside = Scenes.Block("Outside", 9, 5, 1, 0.5f);
        Wait(0.05f);
        // With no one inside, the object in the area is hidden, while the object outside is left
        // active.
        Assert.False(platform.activeSelf);
        Assert.True(outside.activeSelf);
        // Walking right brings the player into the box at x 4, which shows the platform. Walking
        // on takes the player out again and hides it.
        Hold(KeyCode.RightArrow, 0.7f);
        Assert.True(platform.activeSelf);
        Hold(KeyCode.RightArrow, 0.4f);
        Assert.False(platform.activeSelf);
    }

    // Activators
    [Fact]
    public void Activators_BySwitchOnFirstTouch_ByDistanceWhileInRange()
    {
        StartLevel();
        var switchGo = Scenes.Obj("Switch", null, 3, 0);
        Scenes.Box(switchGo, 1, 2, false, 1);
        var byTouch = switchGo.AddComponent<Activator_By_Switch>();
        var wheel = Scenes.Obj("Wheel", null, 3, 5).AddComponent<SimpleRotate>();
        // Touching the switch enables every behaviour listed in Behaviours.
        byTouch.Behaviours = new MonoBehaviour[] { wheel };

        var near = Scenes.Obj("Near", null, 7, 0).AddComponent<Activator_By_Distance>();
        var fan = Scenes.Obj("Fan", null, 7, 5).AddComponent<SimpleRotate>();
        near.Behaviour = fan;
        // The fan is enabled only while the player is within 4 of the Near object at x 7.
        near.Threshold_Distance = 4;
        Wait(0.05f);
        Assert.False(wheel.enabled);
        Assert.False(fan.enabled);

        Hold(KeyCode.RightArrow, 0.6f);
        Assert.True(wheel.enabled);
        // The switch's own object is deactivated once it has been touched.
        Assert.False(switchGo.activeSelf);
        Assert.False(fan.enabled);
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.True(fan.enabled);
        // A further second takes the player out of range, and the fan turns off again.
        Hold(KeyCode.RightArrow, 1f);
        Assert.False(fan.enabled);
    }

    // Scenery
    [Fact]
    public void Scenery_ParallaxByDepth_RotateAndSmokeTrail()
    {
        StartLevel();
        var viewer = Scenes.Obj("Viewer").AddComponent<Parallax>();
        viewer.NameOfTag = "BG";
        viewer.Speed = 1;
        var near = Scenes.Obj("bg0");
        // Depth comes from z: bg0 sits at -1 and bg1 at -2.
        near.transform.position = new Vector3(0, 0, -1);
        near.tag = "BG";
        var far = Scenes.Obj("bg1");
        far.transform.position = new Vector3(0, 0, -2);
        far.tag = "BG";
        var wheel = Scenes.Obj("Wheel").AddComponent<SimpleRotate>();
        wheel.RotationSpeed = 90;
        Wait(0.05f);
        // Moving the viewer 0.1 per step for 30 steps shifts it 3 along x.
        for (int i = 0; i < 30; i++)
        {
            viewer.transform.position += new Vector3(0.1f, 0, 0);
            EngineHost.Step();
        }
        // bg0 moved -3, against the viewer's motion and scaled by its depth of 1, and bg1 moved
        // twice as far for its depth of 2.
        Assert.Equal(-3f, near.transform.position.x, 3);
        Assert.Equal(2 * near.transform.position.x, far.transform.position.x, 3);
        // Read after 0.05 s, the angle is near 4.5 degrees, so adding 45 more does not wrap past
        // 360 and the difference stays meaningful.
        float z = wheel.transform.eulerAngles.z;
        Wait(0.5f);
        // 90 degrees per second for 0.5 s gives 45, and the half-degree band allows for step
        // timing.
        Assert.InRange(wheel.transform.eulerAngles.z - z, 44.5f, 45.5f);

        var smoke = Scenes.Obj("Chimney", null, 6, 3).AddComponent<SmokeTrail>();
        smoke.Effect = EngineHost.Prefab("Smoke").transform;
        smoke.Curve = Scenes.Linear(0, 0);
        smoke.MovementSpeed = 1;
        smoke.YOffset = 1;
        Wait(0.05f);
        // InitialCalculates runs after the chimney's start steps. Setting EffectPlay then yields
        // one Smoke clone on the next step.
        smoke.InitialCalculates();
        smoke.EffectPlay = true;
        EngineHost.Step();
        // Single throws unless exactly one object named Smoke(Clone) exists.
        Transform trail = EngineHost.FindAll(typeof(Transform)).Cast<Transform>().Single(t => t.gameObject.name == "Smoke(Clone)");
        // The trail starts at the player raised by YOffset 1. At MovementSpeed 1 along a flat
        // curve, it reaches the chimney within one second.
        Vector3 start = Player.transform.position + new Vector3(0, 1, 0);
        Assert.InRange(Vector2.Distance(trail.position, start), 0f, 0.2f);
        Wait(1f);
        Assert.InRange(Vector2.Distance(trail.position, smoke.transform.position), 0f, 0.01f);
    }

    // Music
    [Fact]
    public void Music_PlaysAndStopsClips_HalfVolumeInPause()
    {
        Load(Scenes.First);
        MusicController music = MusicController.Instance;
        music.PlayClip(music.Info_Music);
        Assert.Same(music.Info_Music, music.Music_Source.clip);
        Assert.True(music.Music_Source.loop);
        music.StopClip();
        Assert.False(music.Music_Source.isPlaying);
        // PauseState(true) halves the volume, and PauseState(false) brings it back to full.
        music.PauseState(true);
        Assert.Equal(0.5f, music.Music_Source.volume);
        music.PauseState(false);
        Assert.Equal(1f, music.Music_Source.volume);
    }

    // For callers
    [Fact]
    public void Helpers_WorldToCanvas_MarkerPositions_CurvedMoves_AndLayerNames()
    {
        StartLevel(run: false);
        var canvas = Scenes.UiObj("Canvas", null).AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(800, 600);
        Camera cam = Camera.main;
        // This is half the view's width in world units, from the orthographic half-height times
        // the screen's aspect ratio.
        float halfWidth = cam.orthographicSize * Screen.width / Screen.height;
        // A point a quarter of the view's width right of the camera, on the top edge, maps to
        // (200, 300) on an 800×600 canvas, so canvas coordinates are measured from the canvas
        // centre.
        Vector2 onCanvas = canvas.WorldToCanvas(cam.transform.position + new Vector3(halfWidth / 2, cam.orthographicSize, 0));
        Assert.Equal(200f, onCanvas.x, 2);
        Assert.Equal(300f, onCanvas.y, 2);

        Assert.Equal(new Vector2(-100, 5), UtilitiesMethods.SetMarkerPos(30, 400, 120, 5));
        // These are the expected results of the two helpers for fixed inputs, with the curve
        // running linearly from 0 to 2.
        Vector3 half = UtilitiesMethods.MoveTowardsWithCurve(0.25f, Vector2.zero, new Vector2(4, 2), 2, Scenes.Linear(0, 2), 1);
        Assert.Equal(new Vector3(2.5f, 1, 0), half);

        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured for LayerFinder and restored in finally, so a failing step
        // cannot leave later tests writing into this buffer.
        Console.SetOut(output);
        try
        {
            Scenes.Obj("Finder").AddComponent<LayerFinder>().Names = "Solid";
            Wait(0.05f);
        }
        finally { Console.SetOut(console); }
        Assert.Contains("Ground", output.ToString());
        Assert.DoesNotContain("Respawn", output.ToString());
    }
}
