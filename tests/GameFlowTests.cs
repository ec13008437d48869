/*
 * Walks the game's flow from the first scene to a level's end. It covers start-up and the kept
 * music, the splash timeline, the menu camera pans, level select, the loading scene, save
 * progress, the level openings, the clock, death, pause and the endings. Tests load scenes by name
 * through the GameTest helpers and read the active scene's name through Active. The waits are
 * sized to land on either side of timed transitions, so changing a delay in the game moves which
 * scene or panel the assertions see. LevelWith swaps lv_5's scene builder so a test can choose an
 * opening and an ending on the plain level layout.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : GameTest
{
    /// <summary>
    /// Looks a UiManager panel up by its GameObject name; a name that isn't there gives index -1
    /// and the array access throws.
    /// </summary>
    static GameObject Panel(string name) { return UiManager.Instance.UIGroup[System.Array.FindIndex(UiManager.Instance.UIGroup, g => g.name == name)]; }

    static void WalkToTheEnd()
    {
        // 3.5 s of walking right reaches the end trigger, and the 3 s wait lets the ending play
        // out.
        Hold(KeyCode.RightArrow, 3.5f);
        Wait(3f);
    }

    /// <summary>Registers lv_5 as the level layout with its opening and ending changed.</summary>
    static void LevelWith(Opening opening, Ending ending)
    {
        // The builder runs on every load of lv_5, so it edits the GameManager that this load of
        // Scenes.Level creates.
        EngineHost.RegisterScene("lv_5", () =>
        {
            Scenes.Level();
            var gm = (GameManager)EngineHost.FindAll(typeof(GameManager))[0];
            gm.Opening_State = opening;
            gm.Enging_State = ending;
            // A two-second timeline becomes the only entry in Sequences, the one the Sequence
            // opening is checked to play.
            var director = Scenes.Obj("Timeline").AddComponent<PlayableDirector>();
            director.duration = 2;
            gm.Sequences = new[] { director };
        });
    }

    // Start-up
    [Fact]
    public void StartUp_LoadsSplash_KeepsMusicAndSave()
    {
        // The first scene must route to lv_splash with the menu clip playing and a save file
        // already on disk.
        Load(Scenes.First);
        Assert.Equal("lv_splash", Active);
        Assert.Equal("menu", MusicController.Instance.Music_Source.clip.name);
        Assert.True(MusicController.Instance.Music_Source.isPlaying);
        Assert.True(File.Exists(SaveLoad_Manager.SavePath));

        // Loading the first scene again must keep the same MusicController and never create a
        // second one.
        MusicController music = MusicController.Instance;
        Load(Scenes.First);
        Assert.Same(music, MusicController.Instance);
        Assert.Single(EngineHost.FindAll(typeof(MusicController)));
    }

    // Splash
    [Fact]
    public void Splash_WaitsPlaysItsTimeline_ThenLoadsTheMenu()
    {
        Load(Scenes.First);
        var director = Find<PlayableDirector>();
        // The timeline must still be stopped at 0.4 s and playing at 0.6 s. The menu must not be
        // up at 1.4 s but must be by 1.6 s.
        Wait(0.4f);
        Assert.False(director.playing);
        Wait(0.2f);
        Assert.True(director.playing);
        Wait(0.8f);
        Assert.Equal("lv_splash", Active);
        Wait(0.2f);
        Assert.Equal("lv_mainMenu", Active);
    }

    // Main menu
    [Fact]
    public void MainMenu_PansTheCameraOnceAtATime()
    {
        Load(Scenes.First);
        // The menu is loaded by 1.8 s, and its tap-to-start prompt shows 1.6 s after that.
        Wait(1.8f);
        var menu = Find<UiMenuController>();
        Assert.Equal("lv_mainMenu", Active);
        Wait(1.6f);
        Assert.True(menu.TapToStart.activeSelf);

        menu.OnMenu();
        Wait(1f);
        // OnCredits comes 1 s after OnMenu, while the first pan still runs. The camera must still
        // end at Point1, so the second call is dropped, not redirected.
        menu.OnCredits();
        Wait(1.1f);
        Assert.InRange(Vector2.Distance(menu.Point1, menu.MainCamera.position), 0f, 0.05f);
        // Every pan keeps the camera at z -10.
        Assert.Equal(-10f, menu.MainCamera.position.z);
        Assert.True(menu.ButtonsPanel.gameObject.activeSelf);
        Assert.False(menu.TapToStart.activeSelf);

        // OnPlayLevel(1) arrives in the same frame as OnPlay. The camera ends at Point2 and the
        // scene stays lv_mainMenu, so the level call is dropped too.
        menu.OnPlay();
        menu.OnPlayLevel(1);
        Wait(1.8f);
        Assert.InRange(Vector2.Distance(menu.Point2, menu.MainCamera.position), 0f, 0.05f);
        Assert.Equal(-10f, menu.MainCamera.position.z);
        Assert.Equal("lv_mainMenu", Active);

        // Once that pan has finished, a new call is taken and credits pans to Point3.
        menu.OnCredits();
        Wait(1.8f);
        Assert.InRange(Vector2.Distance(menu.Point3, menu.MainCamera.position), 0f, 0.05f);
        Assert.Equal(-10f, menu.MainCamera.position.z);
    }

    // Level select (and the unlocked level shows open)
    [Fact]
    public void LevelSelect_ShowsTheUnlockedLevelsOpen_AndOpensOneThroughLoading()
    {
        StartLevel();
        // Finishing level 1 unlocks level 2 before Home returns to the menu.
        WalkToTheEnd();
        Find<UiInputButton>().OnHome();
        Wait(1.2f);
        Assert.Equal("lv_mainMenu", Active);

        var panel = Find<Ui_LevelPanel>();
        // Each child of the level panel is one level slot, in order.
        Image[] slots = Enumerable.Range(0, panel.transform.childCount).Select(i => panel.transform.GetChild(i).GetComponent<Image>()).ToArray();
        for (int i = 0; i < slots.Length; i++)
        {
            // Only slots 0 and 1 (levels 1 and 2) are open. They show Coffin_Sprites[1] and take
            // raycasts, and every other slot shows Coffin_Sprites[0] and ignores clicks.
            bool open = i < 2;
            Assert.Same(panel.Coffin_Sprites[open ? 1 : 0], slots[i].sprite);
            Assert.Equal(open, slots[i].raycastTarget);
        }

        // Setting lv_lock_10 by hand and calling PanelRefresher opens slot 9, so slot i reads the
        // key lv_lock_(i+1).
        SaveLoad_Manager.SetFloat("lv_lock_10", 1f);
        panel.PanelRefresher();
        Assert.Same(panel.Coffin_Sprites[1], slots[9].sprite);

        Wait(1.6f);
        // After the menu settles, OnPlayLevel(2) passes through lv_loading and reaches lv_2 a
        // second later.
        Find<UiMenuController>().OnPlayLevel(2);
        Wait(0.1f);
        Assert.Equal("lv_loading", Active);
        Wait(1f);
        Assert.Equal("lv_2", Active);
    }

    // Loading
    [Fact]
    public void Loading_ShowsTheScene_LoadsItAfterASecond_AndTurnsTheMusic()
    {
        Load(Scenes.First);
        // LoadingScene shows lv_loading with the target's name on its label and switches to the
        // info clip at once. It opens the target after about a second.
        Level_Manager.LoadingScene("lv_info");
        Wait(0.1f);
        Assert.Equal("lv_loading", Active);
        Assert.Equal("lv_info", Find<ui_levelName>().MyText.text);
        Assert.Equal("info", MusicController.Instance.Music_Source.clip.name);
        Wait(1f);
        Assert.Equal("lv_info", Active);

        // The clip is picked by target: a numbered level gets level, and the main menu gets menu.
        Level_Manager.LoadingScene("lv_3");
        Assert.Equal("level", MusicController.Instance.Music_Source.clip.name);
        Level_Manager.LoadingScene("lv_mainMenu");
        Assert.Equal("menu", MusicController.Instance.Music_Source.clip.name);
    }

    // Progress
    [Fact]
    public void Progress_IsUnlockedSavedOnPauseAndQuit_AndReadAtStart()
    {
        Load(Scenes.First);
        // LevelUnlocker(1) sets lv_lock_2, but LevelUnlocker(10) leaves lv_lock_11 at 0, so
        // nothing opens after level ten.
        Level_Manager.LevelUnlocker(1);
        Level_Manager.LevelUnlocker(10);
        Assert.Equal(1f, SaveLoad_Manager.GetFloat("lv_lock_2"));
        Assert.Equal(0f, SaveLoad_Manager.GetFloat("lv_lock_11"));

        // Pausing writes the file. A key set after that reaches disk on quit, which makes the file
        // longer.
        EngineHost.Pause(true);
        long paused = new FileInfo(SaveLoad_Manager.SavePath).Length;
        SaveLoad_Manager.SetFloat("lv_lock_3", 1f);
        EngineHost.Quit();
        Assert.True(new FileInfo(SaveLoad_Manager.SavePath).Length > paused);

        // ClearData empties the values in memory but leaves the file. After a full engine reset,
        // loading the first scene reads both keys back from disk.
        Find<SaveLoad_Manager>().ClearData();
        Assert.Equal(0f, SaveLoad_Manager.GetFloat("lv_lock_2"));
        EngineHost.Reset();
        Scenes.Register();
        Load(Scenes.First);
        Assert.Equal(1f, SaveLoad_Manager.GetFloat("lv_lock_2"));
        Assert.Equal(1f, SaveLoad_Manager.GetFloat("lv_lock_3"));
        // A second load must not drop the values read on the first.
        Load(Scenes.First);
        Assert.Equal(1f, SaveLoad_Manager.GetFloat("lv_lock_2"));

        SaveLoad_Manager.RemoveSave();
        Assert.False(File.Exists(SaveLoad_Manager.SavePath));
    }

    // Progress: the save's other-device and broken-file paths
    [Theory]
    [InlineData("another-device", 1)]
    [InlineData(null, 5)]
    public void Progress_ASaveFromAnotherDeviceOrABrokenOne_LeavesTheDefaults(string device, int count)
    {
        Directory.CreateDirectory(DataDir);
        // The file is written by hand as a device ID string, an entry count, then key and float
        // pairs. The first case has a foreign device with one valid entry. The second has this
        // device but claims five entries while only one is written.
        using (var writer = new BinaryWriter(File.Create(SaveLoad_Manager.SavePath)))
        {
            writer.Write(device ?? SystemInfo.deviceUniqueIdentifier);
            writer.Write(count);
            writer.Write("lv_lock_2");
            writer.Write(1f);
        }
        Load(Scenes.First);
        // Both cases must leave lv_lock_2 at its default of 0.
        Assert.Equal(0f, SaveLoad_Manager.GetFloat("lv_lock_2"));
    }

    // Level start
    [Fact]
    public void LevelStart_LoadsTheEssentials_PlaysTheIntro_SummonsThePlayer_AndWaitsForInput()
    {
        Load(Scenes.First);
        Load("lv_1");
        // Loading lv_1 must also bring in the camera and pool managers.
        Assert.NotNull(CameraManager.Instance);
        Assert.NotNull(Pool_Manager.Instance);
        Assert.Equal("lv_1", Active);
        // Intro as timed here: fade and level name by 0.5 s, time bar by 1.5 s, input buttons and
        // door state 0 by 2.5 s, the player at the Respawn point by 3.7 s. By 4.2 s the player
        // waits in a stopped game with the clock at 60 and the fade gone.
        Wait(0.5f);
        Assert.True(Panel("fade").activeSelf);
        Assert.True(Panel("levelName").activeSelf);
        Assert.False(Panel("timeBar").activeSelf);
        Wait(1f);
        Assert.True(Panel("timeBar").activeSelf);
        Wait(1f);
        Assert.True(Panel("inputButtons").activeSelf);
        Assert.True(EngineHost.FindAll(typeof(Animator)).Cast<Animator>().Single(a => a.name == "Door(Clone)").GetCurrentAnimatorStateInfo(0).IsName("0"));
        Wait(1.2f);
        Assert.True(Player.gameObject.activeSelf);
        Assert.Equal(GameObject.FindWithTag("Respawn").transform.position, Player.transform.position);
        Wait(0.5f);
        Assert.Equal("wait", Player.ActiveState);
        Assert.False(GameManager.Instance.Running);
        Assert.Equal(60f, GameManager.BigTimer);
        Assert.False(Panel("fade").activeSelf);

        // The first Space starts the game in the normal state and frees the camera.
        Tap(KeyCode.Space);
        Assert.True(GameManager.Instance.Running);
        Assert.Equal("State_GM_Normal", GameManager.Instance.ActiveState.GetType().Name);
        Assert.True(CameraManager.Instance.CanMove);
        // A second later the clock reads about 59 and the camera has risen off y 0 while keeping z
        // -10.
        Wait(1f);
        Assert.InRange(GameManager.BigTimer, 58.9f, 59.1f);
        Assert.True(Camera.main.transform.position.y > 0.1f);
        Assert.Equal(-10f, Camera.main.transform.position.z);

        // A state that isn't registered leaves the running one in place.
        State running = GameManager.Instance.ActiveState;
        GameManager.Instance.TransitionTo<State>();
        Assert.Same(running, GameManager.Instance.ActiveState);
    }

    // Level start: the Sequence opening
    [Fact]
    public void Opening_Sequence_PlaysTheTimeline_WithoutTheDoor()
    {
        LevelWith(Opening.Sequence, Ending.Sequence);
        Load(Scenes.First);
        Load("lv_5");
        // The Sequence opening uses no OpeningController.
        Assert.True(OpeningController.Instance == null);
        // The timeline plays by 1.6 s and has stopped by 3.6 s, after its 2 s duration, with the
        // player active.
        Wait(1.6f);
        Assert.True(GameManager.Instance.Sequences[0].playing);
        Wait(2f);
        Assert.False(GameManager.Instance.Sequences[0].playing);
        Assert.True(Player.gameObject.activeSelf);
    }

    // Level start: the FlashSummon opening
    [Fact]
    public void Opening_FlashSummon_SummonsAtOnce()
    {
        LevelWith(Opening.FlashSummon, Ending.Sequence);
        Load(Scenes.First);
        Load("lv_5");
        // The player is already active at 1.6 s, where the default opening only shows it by 3.7 s.
        Wait(1.6f);
        Assert.True(Player.gameObject.activeSelf);
        Assert.NotNull(OpeningController.Instance);
    }

    // Level clock
    [Fact]
    public void Clock_CountsDownOnTheBar_AndKillsAtZero()
    {
        StartLevel();
        var bar = Find<UiTimeBar>();
        Wait(1f);
        // The bar's slider follows BigTimer. The markers sit at x -300 and -100.
        Assert.Equal(GameManager.BigTimer, bar.GetComponent<Slider>().value, 2);
        Assert.Equal(-300f, bar.SssMarker.anchoredPosition.x, 2);
        Assert.Equal(-100f, bar.SMarker.anchoredPosition.x, 2);

        // 0.3 s of waiting takes a 0.2 s clock past zero, which must enter the death state and
        // hide the player.
        GameManager.BigTimer = 0.2f;
        Wait(0.3f);
        Assert.Equal("State_GM_Death", GameManager.Instance.ActiveState.GetType().Name);
        Assert.False(Player.gameObject.activeSelf);
    }

    // Death and restart
    [Fact]
    public void Death_ByHazard_TheLevelReloadsAfterTwoSeconds()
    {
        StartLevel();
        // A trigger box with Hazard on it, at x 3 on the player's path.
        var hazard = Scenes.Obj("Spikes", null, 3, 0);
        Scenes.Box(hazard, 1, 2, true, 1);
        hazard.AddComponent<Hazard>();
        // Walking into it must give the death state, a hidden dead player, playing VampDeath
        // particles and an idle camera.
        Hold(KeyCode.RightArrow, 0.6f);
        Assert.Equal("State_GM_Death", GameManager.Instance.ActiveState.GetType().Name);
        Assert.False(Player.gameObject.activeSelf);
        Assert.True(Player.isDead);
        Assert.True(EngineHost.FindAll(typeof(ParticleSystem)).Cast<ParticleSystem>().Single(p => p.name == "VampDeath(Clone)").isPlaying);
        Assert.Equal("state_CM_idle", CameraManager.Instance.ActiveState.GetType().Name);
        // The camera must hold still while dead.
        Vector3 held = Camera.main.transform.position;
        Wait(0.4f);
        Assert.Equal(held, Camera.main.transform.position);
        // lv_1 is still active at 1.6 s after the death, loading shows at 1.9 s, and lv_1 is
        // loaded again a second later.
        Wait(1.2f);
        Assert.Equal("lv_1", Active);
        Wait(0.3f);
        Assert.Equal("lv_loading", Active);
        Wait(1f);
        Assert.Equal("lv_1", Active);
    }

    // Pause and the level's buttons
    [Fact]
    public void Pause_StopsTime_AndTheButtonsRestartGoHomeAndSlowDown()
    {
        StartLevel();
        var buttons = Find<UiInputButton>();
        // A move input held before pausing must be cleared to 0.
        buttons.OnMove(1);
        buttons.OnPause();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Panel("pausePanel").activeSelf);
        Assert.True(Panel("OverlayDarkness").activeSelf);
        Assert.False(Panel("inputButtons").activeSelf);
        // Pausing halves the music volume, and unpausing restores it to 1.
        Assert.Equal(0.5f, MusicController.Instance.Music_Source.volume);
        Assert.Equal(0f, UiInputButton.BtnMove);
        // With timeScale at 0 a one-second wait leaves the clock unchanged.
        float clock = GameManager.BigTimer;
        Wait(1f);
        Assert.Equal(clock, GameManager.BigTimer);

        buttons.OnPause();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Panel("pausePanel").activeSelf);
        Assert.Equal(1f, MusicController.Instance.Music_Source.volume);

        // Each SlowMotionState call toggles timeScale between 0.2 and 1.
        GameManager.Instance.SlowMotionState();
        Assert.Equal(0.2f, Time.timeScale);
        GameManager.Instance.SlowMotionState();
        Assert.Equal(1f, Time.timeScale);

        // Restart reloads lv_1 within 1.1 s. After the 4.2 s intro, Home returns to the menu.
        buttons.OnRestart();
        Wait(1.1f);
        Assert.Equal("lv_1", Active);
        Wait(4.2f);
        Find<UiInputButton>().OnHome();
        Wait(1.1f);
        Assert.Equal("lv_mainMenu", Active);
    }

    // Level end
    [Fact]
    public void LevelEnd_WalksOut_ShowsTheEndingPanel_UnlocksAndOpensTheNextLevel()
    {
        StartLevel();
        // Three seconds of walking reach the end trigger. At that moment the player is on
        // autopilot, the flash shows, input is hidden, the scope-in animation plays and level 2 is
        // unlocked.
        Hold(KeyCode.RightArrow, 3f);
        Assert.Equal("autoPilot", Player.ActiveState);
        Assert.True(EndingTrigger.Instance.FlashEffect.activeSelf);
        Assert.False(Panel("inputButtons").activeSelf);
        Assert.True(Panel("scopePanel").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anime_scopeIn"));
        Assert.Equal(1f, SaveLoad_Manager.GetFloat("lv_lock_2"));
        // A second later the player has walked out to x 15.85–16.1 and hidden, the camera has
        // followed and the flash is off.
        Wait(1f);
        Assert.False(Player.gameObject.activeSelf);
        Assert.InRange(Player.transform.position.x, 15.85f, 16.1f);
        Assert.InRange(Camera.main.transform.position.x, 14.5f, 16.1f);
        Assert.False(EndingTrigger.Instance.FlashEffect.activeSelf);
        Wait(1.2f);
        Assert.True(Panel("endingPanel").activeSelf);
        // The big time bar's maximum is 60, the clock a level starts with.
        Assert.Equal(60f, Find<UiBigTimeBar>().GetComponent<Slider>().maxValue);

        Find<UiInputButton>().OnNextLevel();
        Wait(1.1f);
        Assert.Equal("lv_2", Active);
    }

    // Level end: the other ending, and level 10's end
    [Fact]
    public void LevelEnd_WithoutTheFlash_AndAfterLevelTenTheInfoScene()
    {
        // With Ending.Sequence on lv_5 the trigger still turns on autopilot but never shows the
        // flash.
        LevelWith(Opening.OpenGate, Ending.Sequence);
        StartLevel(5);
        Hold(KeyCode.RightArrow, 3f);
        Assert.Equal("autoPilot", Player.ActiveState);
        Assert.False(EndingTrigger.Instance.FlashEffect.activeSelf);

        // Finishing level 10 unlocks nothing, and Next Level goes to lv_info.
        StartLevel(10);
        WalkToTheEnd();
        Assert.Equal(0f, SaveLoad_Manager.GetFloat("lv_lock_11"));
        Find<UiInputButton>().OnNextLevel();
        Wait(0.1f);
        Assert.Equal("lv_info", Active);
    }

    // Info
    [Fact]
    public void Info_GoesHome()
    {
        Load(Scenes.First);
        Load("lv_info");
        // Home from the info scene must reach the menu within 1.1 s and bring back the menu clip.
        Find<UiInfo>().OnHome();
        Wait(1.1f);
        Assert.Equal("lv_mainMenu", Active);
        Assert.Equal("menu", MusicController.Instance.Music_Source.clip.name);
    }
}
