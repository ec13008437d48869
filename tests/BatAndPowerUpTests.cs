/*
 * Drives a running level with simulated key presses and timed waits to check the bat form,
 * pick-ups and their map, the Lost Boots sprint and the Night Keeper clock gift. Each test starts
 * a level through the shared GameTest helpers, then alternates Hold, Tap and Wait with assertions.
 * Player is swapped between the vamp and bat controllers as the form changes, so every read of
 * Player or Bat must come after the wait that produces the expected form.
 */
using System;
using UnityEngine;
using Xunit;

public class BatAndPowerUpTests : GameTest
{
    /// <summary>
    /// The cast throws InvalidCastException while the vamp is the player, so read Bat only after
    /// BecomeTheBat.
    /// </summary>
    static Bat_Controller Bat { get { return (Bat_Controller)Player; } }

    /// <summary>Walks left into the level's black wings and lands as the bat.</summary>
    static void BecomeTheBat()
    {
        StartLevel();
        // The 0.7 s walk left is what carries the vamp from the spawn into the wings, and the half
        // second after it lets the form change finish.
        Hold(KeyCode.LeftArrow, 0.7f);
        Wait(0.5f);
    }

    // The bat
    [Fact]
    public void BlackWings_TurnTheVampIntoTheBat_ThatWalksJumpsDoubleJumps_AndTurnsBack()
    {
        BecomeTheBat();
        Assert.IsType<Bat_Controller>(Player);
        Assert.Equal("idle", Player.ActiveState);
        Assert.True(Player.Ground);

        // Holding right for one second must move the bat 0.9 to 1.1 units, a walking speed near
        // one unit per second.
        float x = Player.transform.position.x;
        Hold(KeyCode.RightArrow, 1f);
        Assert.InRange(Player.transform.position.x - x, 0.9f, 1.1f);

        Tap(KeyCode.Space);
        Assert.Equal("jump", Player.ActiveState);
        Assert.True(Bat.WingEffect.activeSelf);
        // The second tap 0.15 s after the first is the double jump.
        Wait(0.15f);
        Tap(KeyCode.Space);
        float top = 0;
        // The engine is stepped by hand 30 times while the highest y is kept, so the apex is
        // caught even if it falls between waits.
        for (int i = 0; i < 30; i++)
        {
            EngineHost.Step();
            top = Math.Max(top, Player.transform.position.y);
        }
        // The peak must clear MinJumpHeight by more than 0.3 units, so the second tap has to add
        // height.
        Assert.True(top > Player.MinJumpHeight + 0.3f);
        Wait(1f);
        Assert.Equal("idle", Player.ActiveState);

        // After 2.5 s more the bat's time has run out, and the vamp must be back standing at y 0
        // to within 0.01.
        Wait(2.5f);
        Assert.IsType<Vamp_Controller>(Player);
        Assert.InRange(Player.transform.position.y, 0f, 0.01f);
    }

    // The bat: refresh and head room
    [Fact]
    public void BlackWings_RefreshTheBatsTime_AndWithoutHeadRoomTheVampComesBackLower()
    {
        BecomeTheBat();
        Wait(2f);
        // After 2 s as the bat, BatRestorTime is between 2.3 and 2.6.
        Assert.InRange(Bat.BatRestorTime, 2.3f, 2.6f);
        // A second pair of wings 1.5 units ahead is walked into, which must push the time back up
        // to between 4 and 5 while the bat stays.
        Scenes.PowerUp<PowerUpBlackWings>(Player.transform.position.x + 1.5f, 0.5f);
        Hold(KeyCode.RightArrow, 1f);
        Assert.IsType<Bat_Controller>(Player);
        Assert.InRange(Bat.BatRestorTime, 4f, 5f);

        // A ceiling block over the bat leaves no head room, so when the time runs out the vamp
        // must appear 1.4 units lower than the bat stood, compared to two decimal places.
        Scenes.Block("Ceiling", Player.transform.position.x, 2.5f, 4f, 1f);
        float y = Player.transform.position.y;
        Wait(5f);
        Assert.IsType<Vamp_Controller>(Player);
        Assert.Equal(y - 1.4f, Player.transform.position.y, 2);
    }

    // PowerUp and PowerUpMap
    [Fact]
    public void PowerUp_HidesOnTouch_ComesBackWithReplay_AndTheMapKeepsPositions()
    {
        StartLevel();
        GameObject wings = GameObject.FindWithTag("Power Up");
        // PowerUpMap must have stored the level's own wings at (-4, 1, 0) under their instance ID.
        Assert.Equal(new Vector3(-4, 1, 0), PowerUpMap.Instance.PowerUpsPos[wings.GetInstanceID()]);

        // One plain power-up replays one second after being touched, and the one at x 6 is left
        // one-shot.
        var replay = Scenes.PowerUp<PowerUp>(3, 1);
        replay.Replay = true;
        replay.RestoreTime = 1;
        var once = Scenes.PowerUp<PowerUp>(6, 1);
        Hold(KeyCode.RightArrow, 1.5f);
        // The one-shot is the later of the two on the path, and its ID is the one that must be
        // recorded.
        Assert.Equal(once.gameObject.GetInstanceID(), PowerUpMap.ReachedPowerID);
        // A touched power-up loses its collider and hides its first child, but the replaying one
        // is already showing again by now.
        Assert.False(once.GetComponent<Collider2D>().enabled);
        Assert.False(once.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(replay.GetComponent<Collider2D>().enabled);
        Assert.True(replay.transform.GetChild(0).gameObject.activeSelf);
        Wait(2f);
        // Two more seconds bring nothing back for the one-shot.
        Assert.False(once.transform.GetChild(0).gameObject.activeSelf);
    }

    // Lost Boots
    [Fact]
    public void LostBoots_Sprint_LongerWithEachBootTakenDuringIt()
    {
        StartLevel();
        var vamp = (Vamp_Controller)Player;
        Scenes.PowerUp<PowerUpLostBoots>(2, 1);
        Scenes.PowerUp<PowerUpLostBoots>(4, 1);
        // Half a second of walking reaches the first boot at x 2 and starts the sprint.
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.True(vamp.Sprinting);
        float x = Player.transform.position.x;
        Hold(KeyCode.RightArrow, 0.5f);
        // 0.5 × 5 × 1.8 gives 4.5, so the next half second must cover 4.3 to 4.7 units.
        Assert.InRange(Player.transform.position.x - x, 0.5f * 5 * 1.8f - 0.2f, 0.5f * 5 * 1.8f + 0.2f);
        // The sprint still runs 2.5 s later and has ended 1.2 s after that, lengthened by the
        // second boot at x 4 that was taken during it.
        Wait(2.5f);
        Assert.True(vamp.Sprinting);
        Wait(1.2f);
        Assert.False(vamp.Sprinting);

        // A single boot taken after the sprint is over gives a shorter run, which has ended by 2.3
        // s.
        Scenes.PowerUp<PowerUpLostBoots>(Player.transform.position.x + 1.5f, 1);
        Hold(KeyCode.RightArrow, 0.3f);
        Assert.True(vamp.Sprinting);
        Wait(2f);
        Assert.False(vamp.Sprinting);
    }

    // Night Keeper
    [Fact]
    public void NightKeeper_StopsTheClock_FliesToTheBar_AndAddsItsTime()
    {
        StartLevel();
        var keeper = Scenes.PowerUp<PowerUpNightKeeper>(3, 1);
        keeper.GiftTime = 10;
        // The flyer is built by hand: a trail, a straight MainCurve, an effect prefab and speed 2.
        // It is then set as the object the power-up at x 3 launches.
        GameObject flyer = EngineHost.Prefab("NightKeeperObject");
        flyer.AddComponent<TrailRenderer>();
        var night = flyer.AddComponent<NightKeeperObject>();
        night.MainCurve = Scenes.Linear(0, 0);
        night.Effect = EngineHost.Prefab("Sparkle");
        night.Speed = 2;
        keeper.NightKeeperObject = flyer;
        // A short wait lets the new components start before the vamp walks in.
        Wait(0.05f);

        Hold(KeyCode.RightArrow, 0.6f);
        Assert.False(GameManager.Instance.TimerState);
        float clock = GameManager.BigTimer;
        // The first NightKeeperObject found is the one launched by the touch.
        var flying = (NightKeeperObject)EngineHost.FindAll(typeof(NightKeeperObject))[0];
        Wait(0.2f);
        // While the flyer is in the air BigTimer must stay frozen.
        Assert.Equal(clock, GameManager.BigTimer);
        Assert.True(flying.transform.position.x > 3.5f);
        Wait(0.5f);
        // Half a second later the flyer has been destroyed, so Unity's overloaded == reports it
        // equal to null.
        Assert.True(flying == null);
        Assert.True(GameManager.Instance.TimerState);
        // The clock runs again and has gained between 9.5 and 10 of the 10 s GiftTime.
        Assert.InRange(GameManager.BigTimer, clock + 9.5f, clock + 10f);
    }
}
