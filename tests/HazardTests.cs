/*
 * Builds each hazard by hand inside a level, wiring its fields and child objects, then checks its
 * timing, motion and the kills it causes through the game manager's state name. DiskPrefab and
 * Pools give the spawning hazards a pooled blade disk. Pools replaces the level's Pool_Manager and
 * steps the engine once, so the pools are filled before any spawn. The waits are sized to land on
 * either side of each hazard's delays and speeds, so changing those numbers moves which phase an
 * assertion sees.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests : GameTest
{
    /// <summary>
    /// x and y are offsets from the parent, as the spike row's points at ±2 around x 5 show by
    /// giving spikes from 3 to 7.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) { return Scenes.Obj(name, parent.transform, x, y); }

    /// <summary>
    /// The short name of the game manager's state type, compared with names such as State_GM_Death.
    /// </summary>
    static string GameState { get { return GameManager.Instance.ActiveState.GetType().Name; } }

    /// <summary>
    /// Found fresh on each read, active and pooled disks alike.
    /// </summary>
    static blade_disk[] Disks { get { return EngineHost.FindAll(typeof(blade_disk)).Cast<blade_disk>().ToArray(); } }

    /// <summary>
    /// An unspawned disk template: Disk tag, a Rigidbody2D, a 0.6 box, a Blade child as avatar, and
    /// speeds of 2 across and -3 down.
    /// </summary>
    static GameObject DiskPrefab()
    {
        GameObject p = EngineHost.Prefab("Disk");
        p.tag = "Disk";
        p.AddComponent<Rigidbody2D>();
        var disk = p.AddComponent<blade_disk>();
        disk.Collider = Scenes.Box(p, 0.6f, 0.6f);
        disk.Avatar = Child(p, "Blade").transform;
        disk.H_Speed = 2;
        disk.V_Speed = -3;
        disk.Avatar_Rot_Speed = 90;
        disk.Cast_Offset = 0.4f;
        disk.Cast_Y_SizeOffset = 0.2f;
        disk.Death_Timer = 0.5f;
        // A layer mask with only the Scenes.Solid layer set.
        disk.layerCollision = 1 << Scenes.Solid;
        return p;
    }

    /// <summary>Puts a Pool_Manager with these pools in place of the level's empty one.</summary>
    static void Pools(params GameObject[] prefabs)
    {
        // DestroyImmediate drops the old manager at once so Instance can pass to the new one. Each
        // pool gets Size 2, and the Step lets the new manager start and fill them.
        Object.DestroyImmediate(Pool_Manager.Instance.gameObject);
        var pools = Scenes.Obj("Pools").AddComponent<Pool_Manager>();
        pools.PoolList = prefabs.Select(p => new Pool { Refrence = p, Size = 2 }).ToList();
        EngineHost.Step();
    }

    /// <summary>
    /// Adds an Animator holding one clip with named event calls at the given times. The cannon and
    /// thrower tests use it to reach their spawn methods.
    /// </summary>
    static Animator Animated(GameObject go, string clip, params (float time, string function)[] events)
    {
        var animator = go.AddComponent<Animator>();
        var c = new AnimationClip { name = clip };
        foreach (var e in events) c.AddEvent(new AnimationEvent { time = e.time, functionName = e.function });
        animator.clips.Add(c);
        return animator;
    }

    // Spike rows
    [Fact]
    public void SpikeRows_PlaceTheirSpikesBetweenTwoPoints_AndTheStaticRowKills()
    {
        StartLevel();
        // A static row of 5 between points 2 units either side of x 5, with its single template
        // spike hidden.
        var row = Scenes.Obj("SpikeRow", null, 5, 0);
        BoxCollider2D box = Scenes.Box(row, 1, 0.5f, false, 0.25f);
        var spikes = row.AddComponent<spike_static>();
        spikes.Right_Point = Child(row, "Right", 2).transform;
        spikes.Left_Point = Child(row, "Left", -2).transform;
        spikes.Avatars = new[] { Child(row, "Spike") };
        spikes.Avatars[0].SetActive(false);
        spikes.Iteration = 5;

        // A destructible row of 3 between points 1 unit either side of x 20.
        var desRow = Scenes.Obj("DesRow", null, 20, 0);
        var des = desRow.AddComponent<Spike_Static_Des>();
        des.Right_Point = Child(desRow, "Right", 1).transform;
        des.Left_Point = Child(desRow, "Left", -1).transform;
        des.Avatars = new[] { Child(desRow, "Spike") };
        des.Avatars[0].SetActive(false);
        des.Iteration = 3;
        Wait(0.05f);

        // Only active children are counted, which leaves the hidden template out. Five spikes over
        // 4 units gives a spacing of (7 − 3) / 4 = 1, ends included.
        float[] xs = row.transform.Cast<Transform>().Where(t => t.name.StartsWith("Spike") && t.gameObject.activeSelf).Select(t => t.position.x).OrderBy(x => x).ToArray();
        Assert.Equal(new[] { 3f, 4f, 5f, 6f, 7f }, xs);
        // The box is widened to the row's 4 units, keeps its 0.5 height and becomes a trigger.
        Assert.Equal(new Vector2(4, 0.5f), box.size);
        Assert.True(box.isTrigger);
        // These are counted whether active or not.
        float[] desXs = desRow.transform.Cast<Transform>().Where(t => t.name.StartsWith("Spike")).Select(t => t.position.x).OrderBy(x => x).ToArray();
        Assert.Equal(new[] { 19f, 20f, 21f }, desXs);

        // 0.8 s of walking reaches the row at x 3, which must kill.
        Hold(KeyCode.RightArrow, 0.8f);
        Assert.Equal("State_GM_Death", GameState);
    }

    // Active spikes
    [Fact]
    public void ActiveSpikes_RiseAndSink_DangerousOnlyWhileUp()
    {
        StartLevel();
        Settle();
        // One second safe, one second dangerous, a ground offset of -1 and speed 2.
        var data = ScriptableObject.CreateInstance<Obstacle_Data>();
        data.AS_Curve = Scenes.Linear(-1, 0.2f);
        data.AS_Safe_Time = 1;
        data.AS_Danger_Time = 1;
        data.AS_YOffset_Ground = -1;
        data.AS_Speed = 2;
        // Placed under the settled player, so the rising spikes hit.
        var trap = Scenes.Obj("ActiveSpikes", null, Player.transform.position.x, 0);
        trap.AddComponent<LineRenderer>();
        var spikes = trap.AddComponent<spike_active>();
        spikes.Data = data;
        spikes.Right_Point = Child(trap, "Right", 1.5f).transform;
        spikes.Left_Point = Child(trap, "Left", -1.5f).transform;
        var group = Child(trap, "Group");
        // The group's collider starts disabled.
        Scenes.Box(group, 1, 0.6f, true, 0.3f).enabled = false;
        group.AddComponent<Hazard>();
        spikes.Avatars_Group = group.transform;
        spikes.Avatar = EngineHost.Prefab("Spike");
        Wait(0.05f);
        // Three spikes fill the 3-unit span, the group starts sunk at -1, and the collider covers
        // 3 by 0.6.
        Assert.Equal(3, group.transform.childCount);
        Assert.Equal(-1f, group.transform.localPosition.y);
        Assert.Equal(new Vector2(3, 0.6f), spikes._collider.size);

        // Still harmless at 0.95 s. By 1.25 s the collider is on, the group has risen above -0.8
        // and the player is dead.
        Wait(0.9f);
        Assert.Equal("State_GM_Normal", GameState);
        Wait(0.3f);
        Assert.True(spikes._collider.enabled);
        Assert.True(group.transform.localPosition.y > -0.8f);
        Assert.Equal("State_GM_Death", GameState);
        // The collider is off a second later, and the group is back at -1 within 0.6 s more.
        Wait(1f);
        Assert.False(spikes._collider.enabled);
        Wait(0.6f);
        Assert.Equal(-1f, group.transform.localPosition.y);
    }

    // Wave spikes
    [Fact]
    public void WaveSpikes_RaiseOneAfterAnother_AlongTheSlots()
    {
        StartLevel(run: false);
        var data = ScriptableObject.CreateInstance<Obstacle_Data>();
        data.WS_Speed = 0.1f;
        data.WS_Y_Offset = 0.5f;
        data.WS_Amout_Spikes = 3;
        data.WS_Delay = 0.3f;
        var wave = Scenes.Obj("Wave", null, 10, 0).AddComponent<spike_wave>();
        wave.Data = data;
        wave.Right_Handle = Child(wave.gameObject, "Right", 1.5f).transform;
        wave.Left_Handle = Child(wave.gameObject, "Left", -1.5f).transform;
        wave.Avatar_Spike = Child(wave.gameObject, "Spike");
        wave.Avatar_Spike.AddComponent<Spike_Wave_Act>().Data = data;
        Wait(0.05f);

        // The local function queries again on each call, so it sees acts raised since the last
        // call.
        Spike_Wave_Act[] acts() => EngineHost.FindAll(typeof(Spike_Wave_Act)).Cast<Spike_Wave_Act>().Where(a => a.gameObject.activeSelf).ToArray();
        // Only one act is up at first, at local x -1.
        Assert.Single(acts());
        Assert.Equal(-1f, acts()[0].transform.localPosition.x, 3);
        // After 0.25 s its height lies between -0.5 and 0.6.
        Wait(0.2f);
        Assert.InRange(acts()[0].transform.localPosition.y, -0.5f, 0.6f);
        // By 0.45 s a second act is up, at -0.5.
        Wait(0.2f);
        Assert.Equal(new[] { -1f, -0.5f }, acts().Select(a => a.transform.localPosition.x).OrderBy(x => x).ToArray());
        // By 0.85 s the first act's component is disabled.
        Wait(0.4f);
        Assert.False(acts().OrderBy(a => a.transform.localPosition.x).First().enabled);
    }

    // Spike traps
    [Fact]
    public void SpikeTraps_ShakeThenSlideOrSwing_WhenTouched()
    {
        StartLevel();
        var trap = Scenes.Obj("Trap", null, 3, 1);
        Scenes.Box(trap, 1, 1);
        var slide = trap.AddComponent<SpikeTrap>();
        slide.Avatar = Child(trap, "Avatar").transform;
        slide.Pivot = Child(trap, "Pivot").transform;
        // The slide target sits 3 units above the trap.
        slide.TargetPoint = Child(trap, "Target", 0, 3).transform;
        slide.Curve = Scenes.Linear(0, 1);
        slide.FirstDelay = 0.5f;
        slide.ShakeRate = 20;
        slide.ShakeFrequency = 0.1f;
        slide.MoveSpeed = 10;

        var swingTrap = Scenes.Obj("TrapB", null, 6, 1);
        Scenes.Box(swingTrap, 1, 1);
        var swing = swingTrap.AddComponent<SpikeTrapB>();
        swing.Pivot = Child(swingTrap, "Pivot").transform;
        swing.Curve = Scenes.Linear(0, 1);
        swing.FisrtDelay = 0.5f;
        swing.ShakeRate = 20;
        swing.ShakeFrequency = 0.1f;
        swing.RotateSpeed = 10;
        Wait(0.5f);
        // Untouched, the pivot has not moved.
        Assert.Equal(Vector3.zero, slide.Pivot.localPosition);

        // Walking right touches both traps, which shake and then move.
        Hold(KeyCode.RightArrow, 1.3f);
        Wait(0.3f);
        // By now the slide trap's component has destroyed itself, so Unity's == reports null. Its
        // Pivot field still holds the transform, now at the 3-unit target.
        Assert.True(slide == null);
        Assert.Equal(new Vector3(0, 3, 0), slide.Pivot.localPosition);
        Wait(1f);
        // The swing trap likewise ends destroyed, with its pivot turned to 90 degrees.
        Assert.True(swing == null);
        Assert.Equal(90f, swing.Pivot.eulerAngles.z, 1);
    }

    // Destructible spike
    [Fact]
    public void DestructibleSpike_KillsLikeAHazard_AndADiskBreaksIt()
    {
        StartLevel();
        GameObject disk = DiskPrefab();
        Pools(disk);
        var spike = Scenes.Obj("Breakable", null, 8, 0);
        Scenes.Box(spike, 1, 1, true, 0.5f);
        // Both breakable spikes use the disk template as their Effect.
        spike.AddComponent<Spike_Destructible>().Effect = disk;
        var spike2 = Scenes.Obj("Breakable2", null, 3, 0);
        Scenes.Box(spike2, 1, 1, true, 0.5f);
        spike2.AddComponent<Spike_Destructible>().Effect = disk;
        // A disk dropped over the spike at x 8, not spawned from the pool.
        Object.Instantiate(disk, new Vector3(8, 3, 0), Quaternion.identity);
        // Within a second the spike at 8 is hidden and an active pooled disk exists.
        Wait(1f);
        Assert.False(spike.activeSelf);
        Assert.Contains(Disks, d => d.gameObject.activeSelf && d.Poolable);

        // The unbroken spike at x 3 still kills the walking vamp.
        Hold(KeyCode.RightArrow, 0.6f);
        Assert.Equal("State_GM_Death", GameState);
    }

    // Hammer
    [Fact]
    public void Hammer_WaitsWindsUpStrikesWithItsHazard_AndLiftsBack()
    {
        StartLevel(run: false);
        var hammer = Scenes.Obj("Hammer", null, 10, 5).AddComponent<Hammer>();
        hammer.Up_Hammer = Child(hammer.gameObject, "Up").transform;
        hammer.Target = Child(hammer.gameObject, "Target", 0, -3).transform;
        hammer.HazardCollider = Child(hammer.Up_Hammer.gameObject, "Hazard").transform;
        hammer.HazardCollider.gameObject.SetActive(false);
        hammer.Up_Hammer.position = new Vector3(10, 5, 1);
        hammer.FirstDelay = 0.5f;
        hammer.SecondDelay = 0.6f;
        hammer.UpBackwardPoint = 1;
        hammer.MoveSpeed = 20;
        hammer.BackwardSpeed = 10;
        // The hammer stays at 5 through its 0.5 s first delay.
        Wait(0.4f);
        Assert.Equal(5f, hammer.Up_Hammer.position.y);
        // Then the wind-up lifts it above 5.5.
        Wait(0.2f);
        Assert.True(hammer.Up_Hammer.position.y > 5.5f);
        // By 1.0 s it has struck down to y 2 (the target 3 below 5) with its hazard on.
        Wait(0.4f);
        Assert.True(hammer.HazardCollider.gameObject.activeSelf);
        Assert.Equal(2f, hammer.Up_Hammer.position.y, 2);
        // The hazard is off by 1.4 s, and the hammer is lifted back near 5 by 2.0 s.
        Wait(0.4f);
        Assert.False(hammer.HazardCollider.gameObject.activeSelf);
        Wait(0.6f);
        Assert.InRange(hammer.Up_Hammer.position.y, 4.85f, 5.05f);
        // By 2.7 s the next strike has the hazard on again.
        Wait(0.7f);
        Assert.True(hammer.HazardCollider.gameObject.activeSelf);

        // In double movement the halves start at y 4 and 0. The target is moved to local y 2,
        // midway, where both halves meet.
        var pair = Scenes.Obj("Hammers", null, 20, 0).AddComponent<Hammer>();
        pair.DoubleMovement = true;
        pair.Up_Hammer = Child(pair.gameObject, "Up", 0, 4).transform;
        pair.Down_Hammer = Child(pair.gameObject, "Down", 0, 0).transform;
        pair.Target = Child(pair.gameObject, "Target", 0, 0).transform;
        pair.HazardCollider = Child(pair.gameObject, "Hazard").transform;
        pair.UpBackwardPoint = 5;
        pair.DownBackwardPoint = -1;
        pair.MoveSpeed = 20;
        pair.BackwardSpeed = 10;
        pair.SecondDelay = 1f;
        Wait(0.7f);
        Assert.Equal(2f, pair.Target.localPosition.y);
        Assert.Equal(2f, pair.Up_Hammer.position.y, 2);
        Assert.Equal(2f, pair.Down_Hammer.position.y, 2);
    }

    // Blade disk
    [Fact]
    public void BladeDisk_FallsRollsTowardThePlayer_TurnsAtWalls_RidesPlatforms_AndGoesBackToThePool()
    {
        StartLevel(run: false);
        GameObject prefab = DiskPrefab();
        Pools(prefab);
        // A wall at x 3, between the spawn and the level's start.
        Scenes.Block("Wall", 3, 2, 1, 2);
        // Spawned at (6, 2), the disk must settle at about y 0.3 within 0.8 s, moving left from x
        // 6.
        var disk = Pool_Manager.Instance.Spawn(prefab, new Vector3(6, 2, 0), Quaternion.identity).GetComponent<blade_disk>();
        Wait(0.8f);
        Assert.Equal(0.3f, disk.transform.position.y, 1);
        float x = disk.transform.position.x;
        Assert.True(x < 6f);
        // After meeting the wall it must roll back to the right.
        Wait(1.5f);
        Assert.True(disk.transform.position.x > x);

        // On a block tagged MovingPlatform the disk must become that block's child.
        var platform = Scenes.Block("Lift", 12, 3, 2, 0.5f);
        platform.tag = "MovingPlatform";
        var riding = Pool_Manager.Instance.Spawn(prefab, new Vector3(12, 4, 0), Quaternion.identity).GetComponent<blade_disk>();
        Wait(0.5f);
        Assert.Same(platform.transform, riding.transform.parent);
        // It then goes back to the pool inactive, and the next Spawn returns that same object.
        Wait(1.5f);
        Assert.False(riding.gameObject.activeSelf);
        Assert.Same(riding.gameObject, Pool_Manager.Instance.Spawn(prefab, Vector3.zero, Quaternion.identity));

        // Rot_Rnadom 30 gives a z turn within ±30 degrees that isn't 0. eulerAngles wraps negative
        // turns to 330–360.
        var shark = Scenes.Obj("Shark").AddComponent<blade_shark>();
        shark.Rot_Rnadom = 30;
        Wait(0.05f);
        float z = shark.transform.eulerAngles.z;
        Assert.True(z <= 30f || z >= 330f);
        Assert.NotEqual(0f, z);
    }

    // Cannon
    [Fact]
    public void Cannon_FiresOneOrASpreadFromThePool_ThenCoolsDown()
    {
        StartLevel(run: false);
        GameObject bullet = DiskPrefab();
        Pools(bullet);
        // Each cannon's clip calls fire at 0.3 s and waitState at 0.9 s. The bullet spawns 1 unit
        // below it.
        SimpleCanon Cannon(float x, int iteration)
        {
            var go = Scenes.Obj("Cannon", null, x, 8);
            Animated(go, "anime_canon_simple", (0.3f, "fire"), (0.9f, "waitState"));
            var c = go.AddComponent<SimpleCanon>();
            c.Bullet = bullet;
            c.Bullet_RespawnPoint = new Vector2(0, -1);
            c.FireDelay = 0.5f;
            c.Iteration = iteration;
            c.Angle = 0;
            return c;
        }
        // One disk at x 10 by 0.4 s, still one at 1.4 s, and two by 1.8 s once the clip and
        // FireDelay have run.
        Cannon(10, 1);
        Wait(0.4f);
        Assert.Single(Disks, d => d.gameObject.activeSelf);
        Assert.Equal(10f, Disks.First(d => d.gameObject.activeSelf).transform.position.x, 1);
        Wait(1f);
        Assert.Single(Disks, d => d.gameObject.activeSelf);
        Wait(0.4f);
        Assert.Equal(2, Disks.Count(d => d.gameObject.activeSelf));

        // Three shots from a 30 degree cannon, each disk's local down direction taken in degrees,
        // must come out at -150, -60 and 30, 90 degrees apart.
        Cannon(30, 3).Angle = 30;
        Wait(0.4f);
        var spread = Disks.Where(d => d.gameObject.activeSelf && d.transform.position.x > 25).Select(d => d.transform.TransformDirection(Vector3.down));
        Assert.Equal(new double[] { -150, -60, 30 }, spread.Select(v => System.Math.Round(System.Math.Atan2(v.y, v.x) * 180 / System.Math.PI)).OrderBy(a => a));
    }

    // Thrower
    [Fact]
    public void Thrower_AfterItsDelay_PlaysItsClip_WhoseLaunchSpawnsFromThePool()
    {
        StartLevel(run: false);
        GameObject disk = DiskPrefab();
        Pools(disk);
        var go = Scenes.Obj("Thrower", null, 10, 8);
        Animated(go, "anime_thrower", (0.2f, "launch"));
        var thrower = go.AddComponent<Thrower>();
        thrower.Object = disk;
        thrower.Delay = 0.5f;
        thrower.Respawn_Point = new Vector2(1, 0);
        // At 0.6 s the clip is playing but nothing is thrown yet.
        Wait(0.6f);
        Assert.True(go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anime_thrower"));
        Assert.DoesNotContain(Disks, d => d.gameObject.activeSelf);
        // The launch event 0.2 s into the clip spawns a disk at x 11, one unit right of the
        // thrower.
        Wait(0.2f);
        Assert.Equal(11f, Disks.Single(d => d.gameObject.activeSelf).transform.position.x, 1);
        // By 1.6 s a second throw has followed.
        Wait(0.8f);
        Assert.Equal(2, Disks.Count(d => d.gameObject.activeSelf));
    }

    // Lancer
    [Fact]
    public void Lancer_AttacksEveryDelay_AfterItsFirstDelay()
    {
        StartLevel(run: false);
        var lancer = Scenes.Obj("Lancer").AddComponent<enm_lancer>();
        lancer.Avatar_Animator = Child(lancer.gameObject, "Avatar").AddComponent<Animator>();
        lancer.Delay = 1;
        lancer.First_Delay = 0.5f;
        // The attack must not have started at 1.4 s but must be playing by 1.6 s, matching
        // First_Delay plus Delay.
        Wait(1.4f);
        Assert.False(lancer.Avatar_Animator.GetCurrentAnimatorStateInfo(0).IsName("animation_lancer_attack"));
        Wait(0.2f);
        Assert.True(lancer.Avatar_Animator.GetCurrentAnimatorStateInfo(0).IsName("animation_lancer_attack"));
        // 0.8 s in, the attack is past 70%. By 0.3 s more a new cycle has begun.
        Wait(0.8f);
        Assert.True(lancer.Avatar_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.7f);
        Wait(0.3f);
        Assert.True(lancer.Avatar_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.3f);
    }

    // Holy water
    [Fact]
    public void HolyWater_ActsThrowsTowardThePlayer_LandsAsAHazard_ThenWaitsAgain()
    {
        StartLevel();
        Settle();
        // Four units right of the settled player.
        var trap = Scenes.Obj("HolyWater", null, Player.transform.position.x + 4, 0).AddComponent<trap_holyWaterA>();
        trap.Line = trap.gameObject.AddComponent<LineRenderer>();
        trap.HolyWater_Area = Child(trap.gameObject, "Area");
        Scenes.Box(trap.HolyWater_Area, 1, 1, true);
        trap.HolyWater_Area.AddComponent<Hazard>();
        trap.HolyWater_bullet = Child(trap.gameObject, "Bottle").transform;
        trap.ParticleEffect = Child(trap.gameObject, "Splash").AddComponent<ParticleSystem>();
        trap.Hand_Pivot = Child(trap.gameObject, "HandPivot").transform;
        trap.Hand = Child(trap.Hand_Pivot.gameObject, "Hand").AddComponent<Animator>();
        trap.WaitTime = 1;
        trap.WaitTimer2 = 0.5f;
        trap.Progression = 2;
        trap.AreaHazard = 1;
        trap.P0 = new Vector3(0, 1, 0);
        trap.P1 = new Vector3(2, 4, 0);
        trap.P2 = new Vector3(4, 0, 0);
        // Before the one-second WaitTime neither the hand nor the area shows.
        Wait(0.5f);
        Assert.False(trap.Hand.gameObject.activeSelf);
        Assert.False(trap.HolyWater_Area.activeSelf);

        // By 1.1 s the hand shows and points left, mapping right to x -1. The 10-point line ends 4
        // units left of the trap, mirroring P2 toward the player.
        Wait(0.6f);
        Assert.True(trap.Hand.gameObject.activeSelf);
        Assert.Equal(-1f, (trap.Hand_Pivot.rotation * Vector3.right).x, 2);
        Assert.Equal(10, trap.Line.positionCount);
        Assert.Equal(trap.transform.position + new Vector3(-4, 0, 0), trap.Line.GetPosition(9));
        // At 1.8 s the bottle is in the air above y 1.
        Wait(0.7f);
        Assert.True(trap.HolyWater_bullet.gameObject.activeSelf);
        Assert.True(trap.HolyWater_bullet.position.y > 1f);
        // By 2.2 s it has landed: the area sits 4 units left with the splash playing, and the
        // player there is dead.
        Wait(0.4f);
        Assert.True(trap.HolyWater_Area.activeSelf);
        Assert.True(trap.ParticleEffect.isPlaying);
        Assert.Equal(trap.transform.position.x - 4, trap.HolyWater_Area.transform.position.x, 2);
        Assert.Equal("State_GM_Death", GameState);
        // A second later the area and hand are hidden again.
        Wait(1f);
        Assert.False(trap.HolyWater_Area.activeSelf);
        Assert.False(trap.Hand.gameObject.activeSelf);
    }

    // Pool
    [Fact]
    public void Pool_BuildsAtStart_Spawns_GrowsWhenEmpty_TakesBack_AndRefusesOthers()
    {
        StartLevel(run: false);
        GameObject disk = DiskPrefab();
        Pools(disk);
        // Two disks are built at start, all inactive.
        Assert.Equal(2, Disks.Length);
        Assert.All(Disks, d => Assert.False(d.gameObject.activeSelf));

        GameObject a = Pool_Manager.Instance.Spawn(disk, new Vector3(1, 9, 0), Quaternion.identity);
        GameObject b = Pool_Manager.Instance.Spawn(disk, new Vector3(2, 9, 0), Quaternion.identity);
        // A third spawn with both in use grows the pool to 3 and places the new disk where asked.
        GameObject c = Pool_Manager.Instance.Spawn(disk, new Vector3(3, 9, 0), Quaternion.identity);
        Assert.Equal(3, Disks.Length);
        Assert.True(a.activeSelf && b.activeSelf && c.activeSelf);
        Assert.Equal(new Vector3(3, 9, 0), c.transform.position);

        // Delete deactivates b, and the next Spawn hands b back.
        Pool_Manager.Instance.Delete(b);
        Assert.False(b.activeSelf);
        Assert.Same(b, Pool_Manager.Instance.Spawn(disk, Vector3.zero, Quaternion.identity));

        // A disk made outside the pool is deactivated by Delete but never handed out by Spawn.
        GameObject stray = Object.Instantiate(disk);
        Pool_Manager.Instance.Delete(stray);
        Assert.False(stray.activeSelf);
        Assert.NotSame(stray, Pool_Manager.Instance.Spawn(disk, Vector3.zero, Quaternion.identity));

        GameObject plain = EngineHost.Prefab("Rock");
        // Spawning a prefab with no pool gives null, and deleting an object with no pool must not
        // throw.
        Assert.Null(Pool_Manager.Instance.Spawn(plain, Vector3.zero, Quaternion.identity));
        Pool_Manager.Instance.Delete(Scenes.Obj("Rock"));
        // After the pools are rebuilt with only the rock, a disk Spawn gives null.
        Pools(plain);
        Assert.Null(Pool_Manager.Instance.Spawn(disk, Vector3.zero, Quaternion.identity));
    }
}
