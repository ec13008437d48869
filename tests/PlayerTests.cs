/*
 * Plays the vampire player through the GameTest harness with simulated key and touch input,
 * checking movement, jumps, climbing, the tele-dash, the parry and the upside-down phantom turn.
 * Each test starts a level, usually lets the player Settle on the floor, and builds blocks, walls,
 * triggers or power-ups around the player's position. It then advances time with Wait, Hold, Tap
 * or single EngineHost steps at 60 per second. Assertions read ActiveState names, positions,
 * FaceDirection and animator values, and HighestDuring records the peak height over a run of
 * steps. Layouts are placed relative to the player's x after settling.
 */
using System;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Casts the shared Player, so it throws whenever Player is of a type incompatible with
    /// Vamp_Controller.
    /// </summary>
    static Vamp_Controller Vamp { get { return (Vamp_Controller)Player; } }

    /// <summary>
    /// Steps the engine seconds × 60 times and returns the highest y seen. It starts from the
    /// current y, so a jump that never rises still reports the starting height.
    /// </summary>
    static float HighestDuring(float seconds)
    {
        float top = Player.transform.position.y;
        for (int i = 0; i < seconds * 60; i++)
        {
            EngineHost.Step();
            top = Math.Max(top, Player.transform.position.y);
        }
        return top;
    }

    // Input
    [Fact]
    public void Input_KeysAndTouchButtonsDriveTheSameMoves()
    {
        StartLevel();
        float x = Player.transform.position.x;
        // Half a second of D moves the player 2.2 to 2.8 to the right, about 5 units per second.
        Hold(KeyCode.D, 0.5f);
        Assert.InRange(Player.transform.position.x - x, 2.2f, 2.8f);

        var buttons = Find<UiInputButton>();
        // The touch buttons feed GameInput the same way as the keys: moving left for the same time
        // brings the player back within 0.3 of the start.
        buttons.OnMove(-1);
        Wait(0.5f);
        Assert.Equal(-1, GameInput.Horizontal);
        Assert.InRange(Player.transform.position.x - x, -0.3f, 0.3f);
        // OnMove(0) clears the held direction before the jump buttons are tried.
        buttons.OnMove(0);

        // A jump press followed by a hold enters the jump state, and the release then clears
        // JumpHold.
        buttons.OnJumpPressed();
        buttons.OnJumpHold();
        Wait(0.05f);
        Assert.Equal("jump", Player.ActiveState);
        buttons.OnJumpReleased();
        Wait(0.05f);
        Assert.False(GameInput.JumpHold);
    }

    // Walk
    [Fact]
    public void Walk_TurnsTheAvatar_StopsAtWalls_LeadsTheCamera()
    {
        StartLevel();
        // FaceDirection is true while the player faces left, and the camera target leads the
        // player on the side it faces.
        Hold(KeyCode.LeftArrow, 0.1f);
        Assert.True(Player.FaceDirection);
        Assert.True(Player.CameraTargetPoint().x < Player.transform.position.x);
        Settle();
        Assert.Equal("idle", Player.ActiveState);

        // A wall block at x 3 stops the run. After 1.7 s of holding right, the player stands
        // between 1.8 and 2.1, short of the wall, and was still in 'run' shortly after the press.
        Scenes.Block("Wall", 3, 4, 1, 4);
        EngineHost.PressKey(KeyCode.RightArrow);
        Wait(0.2f);
        Assert.Equal("run", Player.ActiveState);
        Assert.False(Player.FaceDirection);
        Wait(1.5f);
        EngineHost.ReleaseKey(KeyCode.RightArrow);
        Assert.InRange(Player.transform.position.x, 1.8f, 2.1f);
        Assert.True(Player.CameraTargetPoint().x > Player.transform.position.x);
    }

    // Jump and fall: the height's bounds
    [Fact]
    public void Jump_HeightFollowsTheHold_WithinItsBounds_AndLands()
    {
        StartLevel();
        Settle();
        // Pressing Space for a single step gives the shortest jump, whose peak must lie within 0.1
        // of MinJumpHeight, and the player then lands back at y 0.
        EngineHost.PressKey(KeyCode.Space);
        EngineHost.Step();
        EngineHost.ReleaseKey(KeyCode.Space);
        Assert.InRange(HighestDuring(1.5f), Player.MinJumpHeight - 0.1f, Player.MinJumpHeight + 0.1f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.InRange(Player.transform.position.y, 0f, 0.01f);

        // Holding Space for the whole 2 s gives the full jump, which may not peak more than 0.05
        // above MaxJumpHeight.
        EngineHost.PressKey(KeyCode.Space);
        float top = HighestDuring(2f);
        EngineHost.ReleaseKey(KeyCode.Space);
        Assert.InRange(top, Player.MaxJumpHeight - 0.1f, Player.MaxJumpHeight + 0.05f);
        Settle();
        Assert.True(Player.Ground);
    }

    // Jump and fall: a ceiling
    [Fact]
    public void Jump_EndsAtACeiling()
    {
        StartLevel();
        // The ceiling block cuts a held jump short, keeping its peak between 0.4 and 0.7, and the
        // player is back on the ground within a second.
        Scenes.Block("Ceiling", 0, 4, 6, 1.5f);
        Settle();
        EngineHost.PressKey(KeyCode.Space);
        float top = HighestDuring(1f);
        EngineHost.ReleaseKey(KeyCode.Space);
        Assert.InRange(top, 0.4f, 0.7f);
        Wait(1f);
        Assert.True(Player.Ground);
    }

    // Jump and fall: moving platforms carry the player
    [Fact]
    public void MovingPlatform_CarriesThePlayer()
    {
        StartLevel();
        Settle();
        float x = Player.transform.position.x;
        // The platform is placed under the player, tagged MovingPlatform and put on the Solid
        // layer, so the player stands on it from the start.
        var platform = Scenes.Obj("Platform", null, x, 0);
        platform.tag = "MovingPlatform";
        platform.layer = Scenes.Solid;
        Scenes.Box(platform, 2, 0.1f);
        var path = platform.AddComponent<MovingPlatform>();
        // The nodes, 0 and 3 along x at Speed 1, are added to the list that the new component
        // already holds.
        path.Nodes.Add(Vector3.zero);
        path.Nodes.Add(new Vector3(3, 0, 0));
        path.Speed = 1;
        // After 2 s the player is a child of the platform and has been carried 1.5 to 2.1 along x.
        Wait(2f);
        Assert.Same(platform.transform, Player.transform.parent);
        Assert.InRange(Player.transform.position.x - x, 1.5f, 2.1f);
    }

    // Sit
    [Fact]
    public void Sit_WhileDownIsHeld()
    {
        StartLevel();
        Settle();
        // Sitting lasts only while Down is held: the state is 'sit' with Sitting set, then 'idle'
        // with Sitting cleared once Down is released.
        EngineHost.PressKey(KeyCode.DownArrow);
        Wait(0.1f);
        Assert.Equal("sit", Player.ActiveState);
        Assert.True(Vamp.Sitting);
        EngineHost.ReleaseKey(KeyCode.DownArrow);
        Wait(0.1f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.False(Vamp.Sitting);
    }

    // Tele-dash
    [Fact]
    public void TeleDash_JumpsAhead_WithItsGhosts_ThenCoolsDown()
    {
        StartLevel();
        Settle();
        float x = Player.transform.position.x;
        // A tap enters 'tele' at once.
        Tap(KeyCode.LeftShift);
        Assert.Equal("tele", Player.ActiveState);
        Wait(0.1f);
        // Ghost 1 is active and already more than 2 ahead. Ghost 2's sprite is fading from white
        // and, with the player facing right, is not flipped.
        RushGhost ghost = Vamp.TeleMechanic.GhostObejcts[1];
        Assert.True(ghost.gameObject.activeSelf);
        Assert.True(ghost.transform.position.x > x + 2f);
        SpriteRenderer fading = Vamp.TeleMechanic.GhostObejcts[2].GetComponent<SpriteRenderer>();
        Wait(0.15f);
        Assert.NotEqual(Color.white, fading.color);
        Assert.False(fading.flipX);
        // After 0.5 s in all, the dash is over: the player stands 4 ahead, ghost 1 is hidden and
        // TeleDone is set.
        Wait(0.25f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.InRange(Player.transform.position.x - x, 3.99f, 4.01f);
        Assert.False(ghost.gameObject.activeSelf);
        Assert.True(Vamp.TeleDone);

        // While TeleDone is set, a second tap leaves the player idle. The flag clears within a
        // second, ending the cool-down.
        Tap(KeyCode.LeftShift);
        Assert.Equal("idle", Player.ActiveState);
        Wait(1f);
        Assert.False(Vamp.TeleDone);
    }

    // Tele-dash: stepping back out of a wall
    [Fact]
    public void TeleDash_StepsBackOutOfASolidWall()
    {
        StartLevel();
        Settle();
        float x = Player.transform.position.x;
        // The wall stands 4 ahead, where the dash would otherwise end, and a 2-wide trigger sits 3
        // ahead. The dash is expected to end 3 ahead, outside the wall.
        Scenes.Block("Wall", x + 4, 4, 1, 4);
        Scenes.Box(Scenes.Obj("Trigger", null, x + 3, 1), 2, 2, true);
        Tap(KeyCode.LeftShift);
        Wait(0.5f);
        Assert.InRange(Player.transform.position.x - x, 2.99f, 3.01f);
    }

    // Climbing: ledges
    [Fact]
    public void Climbing_MidAndHighLedgesAreClimbedByThemselves()
    {
        StartLevel();
        Settle();
        float x = Player.transform.position.x;
        // A 0.8-high step just ahead is climbed from a tap as 'midAutoClimb', leaving the player
        // on its top at y 0.8.
        Scenes.Block("Step", x + 1.3f, 0.8f, 1.6f, 0.8f, true);
        Tap(KeyCode.Space);
        Assert.Equal("midAutoClimb", Player.ActiveState);
        Wait(1.2f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.InRange(Player.transform.position.y, 0.79f, 0.81f);

        x = Player.transform.position.x;
        // A 3-high ledge needs Space held for 0.3 s and is climbed as 'autoClimb', ending on its
        // top at y 3.
        Scenes.Block("Ledge", x + 1.6f, 3f, 2.4f, 3f, true);
        EngineHost.PressKey(KeyCode.Space);
        Wait(0.3f);
        EngineHost.ReleaseKey(KeyCode.Space);
        Assert.Equal("autoClimb", Player.ActiveState);
        Wait(1.2f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.InRange(Player.transform.position.y, 2.99f, 3.01f);
    }

    // Climbing: the wall climb
    [Fact]
    public void WallClimb_ClimbsUp_WallJumps_ClimbsOntoTheTop_AndFallsOffTheEnd()
    {
        StartLevel();
        Settle();
        float x = Player.transform.position.x;
        // Wall A stands just ahead and reaches y 6, and wall B stands 2.5 behind. Holding the jump
        // against wall A grabs it.
        Scenes.Block("WallA", x + 1f, 6f, 1f, 6f, true);
        Scenes.Block("WallB", x - 2.5f, 6f, 1f, 4.5f);
        EngineHost.PressKey(KeyCode.Space);
        Wait(0.3f);
        EngineHost.ReleaseKey(KeyCode.Space);
        Assert.Equal("wallClimb", Player.ActiveState);

        float y = Player.transform.position.y;
        // Climbing runs at about 2 units per second, so 0.5 s of Up gains 0.9 to 1.1.
        Hold(KeyCode.UpArrow, 0.5f);
        Assert.InRange(Player.transform.position.y - y, 0.9f, 1.1f);

        // A jump from wall A lands on wall B, leaving the player between 1.7 and 1.5 behind its
        // start x and facing left.
        Tap(KeyCode.Space);
        Wait(1.2f);
        Assert.Equal("wallClimb", Player.ActiveState);
        Assert.InRange(Player.transform.position.x, x - 1.7f, x - 1.5f);
        Assert.True(Player.FaceDirection);

        // Two seconds of climbing down wall B take the player off the wall, and it falls to the
        // floor.
        Hold(KeyCode.DownArrow, 2f);
        Assert.NotEqual("wallClimb", Player.ActiveState);
        Wait(1f);
        Assert.True(Player.Ground);

        // Back on wall A, the climb goes on up to its top.
        Hold(KeyCode.RightArrow, 0.5f);
        EngineHost.PressKey(KeyCode.Space);
        Wait(0.3f);
        EngineHost.ReleaseKey(KeyCode.Space);
        Assert.Equal("wallClimb", Player.ActiveState);
        // Three seconds of climbing wall A reach its top, where the player climbs onto it and
        // stands idle at y 6.
        Hold(KeyCode.UpArrow, 3f);
        Wait(1.2f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.InRange(Player.transform.position.y, 5.99f, 6.01f);
    }

    // Climbing: down the wall to the floor
    [Fact]
    public void WallClimb_DownToTheFloor_EndsStandingOnIt()
    {
        StartLevel();
        Settle();
        // The tap turns the player to face left, so the wall placed 1 to the left is in front of
        // it.
        Tap(KeyCode.LeftArrow);
        float x = Player.transform.position.x;
        Scenes.Block("Wall", x - 1f, 6f, 1f, 6f);
        Hold(KeyCode.Space, 0.3f);
        Assert.Equal("wallClimb", Player.ActiveState);

        // Climbing down ends with the player idle and grounded on the floor, free to walk right
        // more than 1 past where it stood.
        Hold(KeyCode.DownArrow, 1f);
        Wait(0.1f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.True(Player.Ground);
        Assert.InRange(Player.transform.position.y, 0f, 0.11f);
        Hold(KeyCode.RightArrow, 0.3f);
        Assert.True(Player.transform.position.x > x + 1f);
    }

    // Parry
    [Fact]
    public void Parry_DestroysTheOneObjectInTheZone_InFrontOfHer()
    {
        StartLevel();
        Settle();
        // The bolt is a small trigger 1 ahead of the player at y 1.
        var target = Scenes.Obj("Bolt", null, Player.transform.position.x + 1, 1);
        Scenes.Box(target, 0.4f, 0.4f, true);
        Tap(KeyCode.X);
        Wait(0.05f);
        // Unity's overloaded == reports a destroyed object as null, which is how its removal is
        // checked.
        Assert.True(target == null);
        Assert.Equal("parry", Player.ActiveState);
        Wait(1.1f);
        Assert.Equal("idle", Player.ActiveState);
        // After 1.1 s the parry is over, and the animator on the avatar's first child is back in
        // its OnIdle state.
        Assert.True(Player.AvatarTransform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("OnIdle"));

        // Facing left, the zone is on her left.
        Tap(KeyCode.LeftArrow);
        Wait(0.1f);
        float x = Player.transform.position.x;
        // With the player facing left, only the object on the left is destroyed.
        var left = Scenes.Obj("Left", null, x - 1, 1);
        Scenes.Box(left, 0.4f, 0.4f, true);
        var right = Scenes.Obj("Right", null, x + 1, 1);
        Scenes.Box(right, 0.4f, 0.4f, true);
        Tap(KeyCode.X);
        Wait(1.2f);
        Assert.True(left == null);
        Assert.True(right != null);

        // With two objects on her left, at 1 and at 1.2, the one at 1 is expected to survive.
        var first = Scenes.Obj("A", null, x - 1, 1);
        Scenes.Box(first, 0.4f, 0.4f, true);
        Scenes.Box(Scenes.Obj("B", null, x - 1.2f, 1), 0.4f, 0.4f, true);
        Tap(KeyCode.X);
        Wait(0.05f);
        Assert.True(first != null);
    }

    // Upside down
    [Fact]
    public void Phantom_TurnsTheVampUpsideDown_AndASecondTurnsItBack()
    {
        StartLevel();
        Settle();
        float x = Player.transform.position.x;
        // A long ceiling block spans the area. One phantom power-up sits 1.5 ahead near the floor,
        // and another sits 4 ahead at y 3.5, near the ceiling.
        Scenes.Block("Ceiling", x, 6f, 20f, 2f);
        Scenes.PowerUp<PowerUpPhantom>(x + 1.5f, 1);
        Scenes.PowerUp<PowerUpPhantom>(x + 4f, 3.5f);
        Hold(KeyCode.RightArrow, 0.3f);
        // Touching the first power-up starts 'turnA'. The Player then becomes a Vamp_Inverse in
        // 'turnB' and settles idle at y 3.9 to 4.3, with the avatar's parent rotated so its up
        // points down.
        Assert.Equal("turnA", Player.ActiveState);
        Wait(1.2f);
        Assert.IsType<Vamp_Inverse>(Player);
        Assert.Equal("turnB", Player.ActiveState);
        Wait(3f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.InRange(Player.transform.position.y, 3.9f, 4.3f);
        Assert.Equal(-1f, (Player.AvatarTransform.parent.rotation * Vector3.up).y, 2);

        // On the ceiling, a jump goes down and comes back.
        Hold(KeyCode.Space, 0.2f);
        Assert.Equal("jump", Player.ActiveState);
        Assert.True(Player.transform.position.y < 3.5f);
        Wait(2f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.InRange(Player.transform.position.y, 3.9f, 4.3f);

        // Walking on reaches the second power-up, which turns the player back into a
        // Vamp_Controller standing on the floor with its up pointing up.
        Hold(KeyCode.RightArrow, 0.7f);
        Assert.Equal("turnA", Player.ActiveState);
        Wait(1.2f);
        Assert.IsType<Vamp_Controller>(Player);
        Wait(3f);
        Assert.Equal("idle", Player.ActiveState);
        Assert.Equal(1f, (Player.AvatarTransform.parent.rotation * Vector3.up).y, 2);
        Assert.InRange(Player.transform.position.y, 0f, 0.11f);

        // Upright again, she walks, and a rising jump reads as rising.
        x = Player.transform.position.x;
        Hold(KeyCode.RightArrow, 0.3f);
        Assert.True(Player.transform.position.x > x + 1f);
        EngineHost.PressKey(KeyCode.Space);
        Wait(0.15f);
        // The animator's yVelocity reads positive while the upright jump rises.
        Assert.True(Player.AvatarTransform.GetChild(0).GetComponent<Animator>().GetFloat("yVelocity") > 0);
        EngineHost.ReleaseKey(KeyCode.Space);
    }
}
