/*
 * Builds every scene the game loads by name, as callbacks registered with EngineHost that run when
 * that scene loads. Each builder creates GameObjects, adds components and fills the public fields,
 * or through SetField the non-public ones, that the scripts read. The helpers Obj, UiObj, Box and
 * Block keep positions local to a parent when one is given, and the level builder assembles the
 * player forms as prefabs handed to PlayerManager. The layer numbers defined in Register are
 * reused as bit masks in the player data and the form fields, so the two must agree.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part of loading: a builder for each scene that the game loads by name, with the
/// objects, names, tags, layers and field values that the scripts look up, and the prefabs and data
/// assets they are handed. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Name of the scene Program loads first; Register maps it to BuildStart.
    /// </summary>
    public const string First = "lv_start";
    /// <summary>
    /// Layer indices 8 to 11; masks are built from them as 1 &lt;&lt; Solid and 1 &lt;&lt; Edge,
    /// e.g. 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 11 = 2048.
    /// </summary>
    public const int Solid = 8, PlayerLayer = 9, ParryLayer = 10, Edge = 11;

    public static void Register()
    {
        EngineHost.DefineLayer(Solid, "Solid");
        EngineHost.DefineLayer(PlayerLayer, "Player");
        EngineHost.DefineLayer(ParryLayer, "ParryWidow");
        EngineHost.DefineLayer(Edge, "Edge");
        EngineHost.RegisterScene(First, BuildStart);
        EngineHost.RegisterScene("lv_splash", BuildSplash);
        EngineHost.RegisterScene("lv_mainMenu", BuildMainMenu);
        EngineHost.RegisterScene("lv_loading", BuildLoading);
        EngineHost.RegisterScene("lv_essential", BuildEssential);
        // The info scene holds only a UiInfo with its music clip.
        EngineHost.RegisterScene("lv_info", () => Add<UiInfo>(Obj("Info")).Music = Clip("info"));
        // The ten level scenes, lv_1 to lv_10, share one builder, so they all get the same layout.
        for (int i = 1; i <= 10; i++) EngineHost.RegisterScene("lv_" + i, Level);
    }

    // ------------------------------------------------------------------ helpers

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        // Set after parenting, so x and y are relative to the parent, or world coordinates when
        // there is none.
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    public static GameObject UiObj(string name, Transform parent, float x = 0, float y = 0)
    {
        // Created with a RectTransform, which the casts to RectTransform in the UI builders rely
        // on.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false, float offsetY = 0)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        // offsetY moves the collider up from the pivot, so Box(go, 1, 4, true, 2) spans y 0 to 4
        // in the object's frame.
        box.offset = new Vector2(0, offsetY);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
    public static void SetField(object target, string field, object value)
    {
        // The field must be declared on the target's runtime type, since GetField with these flags
        // doesn't return private fields of base classes; when nothing is found, GetField returns
        // null and SetValue throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// A two-key curve from v0 at time 0 to v1 at time 1; Linear(0, 0) stays at zero.
    /// </summary>
    public static AnimationCurve Linear(float v0, float v1) { return new AnimationCurve(new Keyframe(0, v0), new Keyframe(1, v1)); }

    /// <summary>A solid block on layer Solid with its top at y; with a ledge, a thin Edge strip on its
    /// top is climbed by itself.</summary>
    public static GameObject Block(string name, float x, float top, float w, float h, bool ledge = false)
    {
        // The centre sits h/2 below top, so Block("Ground", 0, 0, 200, 2) spans y -2 to 0 and x
        // -100 to 100.
        var go = Obj(name, null, x, top - h / 2);
        go.layer = Solid;
        Box(go, w, h);
        if (ledge)
        {
            // The strip is 0.1 tall and centred 0.05 below the top, so it fills the block's top
            // 0.1, from top - 0.1 to top.
            var strip = Obj(name + "Edge", go.transform, 0, h / 2 - 0.05f);
            strip.layer = Edge;
            Box(strip, w, 0.1f);
        }
        return go;
    }

    public static T PowerUp<T>(float x, float y) where T : PowerUp
    {
        var go = Obj(typeof(T).Name, null, x, y);
        // Tagged "Power Up", with a 1 by 1 trigger and an Icon child holding a SpriteRenderer; the
        // PowerUp component is added last and returned.
        go.tag = "Power Up";
        Box(go, 1, 1, true);
        Obj("Icon", go.transform).AddComponent<SpriteRenderer>();
        return Add<T>(go);
    }

    // ------------------------------------------------------------------ game flow scenes

    static void BuildStart()
    {
        Add<Starter>(Obj("Starter"));
        var music = Obj("Music");
        Add<AudioSource>(music);
        // The MusicController shares its object with the AudioSource added just before it.
        var controller = Add<MusicController>(music);
        controller.Menu = Clip("menu");
        controller.Info_Music = Clip("info");
        // A single level track.
        controller.Audio_C = new[] { Clip("level") };
        Add<SaveLoad_Manager>(Obj("SaveLoad"));
    }

    static void BuildSplash()
    {
        var go = Obj("Splash");
        var splash = Add<Splash>(go);
        splash.First_Delay = 0.5f;
        // The splash timeline lives on the same object as Splash and is given a duration of one
        // second.
        splash.Splash_Play = Add<PlayableDirector>(go);
        splash.Splash_Play.duration = 1.0;
    }

    static GameObject MainCamera(float z)
    {
        var cam = Obj("Main Camera");
        // Tagged MainCamera so that Camera.main finds it; both callers place it at z -10.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, z);
        Add<Camera>(cam);
        return cam;
    }

    static void BuildMainMenu()
    {
        var cam = MainCamera(-10);
        var canvas = UiObj("Canvas", null);
        Add<Canvas>(canvas);
        var menu = Add<UiMenuController>(canvas);
        menu.MainCamera = cam.transform;
        menu.ButtonsPanel = (RectTransform)UiObj("ButtonsPanel", canvas.transform).transform;
        menu.Fade = Add<Animator>(UiObj("Fade", canvas.transform));
        menu.TapToStart = UiObj("TapToStart", canvas.transform);
        Add<Text>(UiObj("Text", menu.TapToStart.transform));
        menu.Point0 = Vector2.zero;
        // Point1 lies 10 below the start, and Point2 and Point3 lie 20 to either side of it.
        menu.Point1 = new Vector2(0, -10);
        menu.Point2 = new Vector2(20, -10);
        menu.Point3 = new Vector2(-20, -10);
        menu.CameraSpeed = 1;
        // Linear(0, 1) maps time straight to progress.
        menu.curve = Linear(0, 1);

        var levels = UiObj("LevelPanel", canvas.transform);
        var panel = Add<Ui_LevelPanel>(levels);
        panel.Coffin_Sprites = new[] { new Sprite { name = "coffin_closed" }, new Sprite { name = "coffin_open" } };
        // Ten level slots, Level1 to Level10, at x 60 to 600 in steps of 60 under the panel.
        for (int i = 1; i <= 10; i++) Add<Image>(UiObj("Level" + i, levels.transform, i * 60, 0));
    }

    static void BuildLoading()
    {
        var go = Obj("Loading");
        Add<Level_Manager>(go);
        Add<Loading>(go);
        var name = UiObj("LevelName", null);
        // The Text is a child of LevelName and is assigned to ui_levelName.MyText in the same
        // statement.
        Add<ui_levelName>(name).MyText = Add<Text>(UiObj("Text", name.transform));
    }

    // ------------------------------------------------------------------ levels

    static void BuildEssential()
    {
        var cam = MainCamera(-10);
        Add<CameraManager>(cam);
        // The pool manager starts with an empty list, not null.
        Add<Pool_Manager>(Obj("Pool_Manager")).PoolList = new List<Pool>();

        var canvas = UiObj("Canvas", null);
        Add<Canvas>(canvas);
        var ui = Add<UiManager>(canvas);
        var fade = UiObj("fade", canvas.transform);
        Add<Animator>(fade);
        var levelName = UiObj("levelName", canvas.transform);
        Add<Animator>(levelName);
        // A 400 by 20 slider bar at (1000, 680) on the canvas.
        var timeBar = TimeBar("timeBar", canvas.transform, 1000, 680);
        // The three markers are children of the bar, 12 above its centre; the first is set through
        // Add's return, the other two through GetComponent on the same bar.
        Add<UiTimeBar>(timeBar).SssMarker = Marker(timeBar, "SssMarker");
        timeBar.GetComponent<UiTimeBar>().SsMarker = Marker(timeBar, "SsMarker");
        timeBar.GetComponent<UiTimeBar>().SMarker = Marker(timeBar, "SMarker");
        var inputs = UiObj("inputButtons", canvas.transform);
        Add<UiInputButton>(inputs);
        var darkness = UiObj("OverlayDarkness", canvas.transform);
        var pause = UiObj("pausePanel", canvas.transform);
        var scope = UiObj("scopePanel", canvas.transform);
        Add<Animator>(scope);
        var ending = UiObj("endingPanel", canvas.transform, 640, 360);
        var endPanel = Add<UiEndingPanel>(ending);
        // A second bar inside the ending panel, 100 above its centre, with its own three markers.
        var bigBar = TimeBar("BigTimeBar", ending.transform, 0, 100);
        var big = Add<UiBigTimeBar>(bigBar);
        big.SssMarker = Marker(bigBar, "SssMarker");
        big.SsMarker = Marker(bigBar, "SsMarker");
        big.SMarker = Marker(bigBar, "SMarker");
        endPanel.BigTimeBar = (RectTransform)bigBar.transform;
        endPanel.Bottle = (RectTransform)UiObj("Bottle", ending.transform).transform;
        endPanel.SubText = Add<Text>(UiObj("SubText", ending.transform));
        // UIGroup holds these eight objects in this order; OverlayDarkness and pausePanel carry
        // nothing but their RectTransform.
        ui.UIGroup = new[] { fade, levelName, timeBar, inputs, darkness, pause, scope, ending };
        ui.TimeBarTrans = (RectTransform)timeBar.transform;
    }

    static GameObject TimeBar(string name, Transform parent, float x, float y)
    {
        var bar = UiObj(name, parent, x, y);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(400, 20);
        Add<Slider>(bar);
        return bar;
    }

    static RectTransform Marker(GameObject bar, string name) { return (RectTransform)UiObj(name, bar.transform, 0, 12).transform; }

    /// <summary>
    /// One OpenClose_Data asset is handed to both the OpeningController and the EndingTrigger. The
    /// ground is 200 wide with its top at y 0, the end trigger stands at x 15, a black-wings
    /// power-up at (-4, 1) and a hazard at x -7.
    /// </summary>
    public static void Level()
    {
        var data = ScriptableObject.CreateInstance<OpenClose_Data>();
        data.Doors_Object = new[] { AnimatedPrefab("Door") };
        data.VampAction = AnimatedPrefab("VampAction");
        data.StartDoor_X_Offset = -1;
        data.EndDoor_X_Offset = 1;
        data.Z_Offset = 1;

        var gm = Add<GameManager>(Obj("GameManager"));
        // A 60 second level, with Ssstar, Sstar and Star thresholds at 45, 30 and 15.
        gm.TimeOfLevel = 60;
        gm.Ssstar = 45;
        gm.Sstar = 30;
        gm.Star = 15;
        gm.Opening_State = Opening.OpenGate;
        gm.Enging_State = Ending.Flashy;
        // An empty array rather than null, so a loop over Sequences finds nothing.
        gm.Sequences = new PlayableDirector[0];

        // An empty object tagged Respawn at the origin.
        Obj("Respawn").tag = "Respawn";
        Block("Ground", 0, 0, 200, 2);

        var pm = Add<PlayerManager>(Obj("PlayerManager"));
        // The upright Vamp and the Bat share this one asset, while the inverse Vamp gets its own
        // fresh asset, because Mirrored changes the asset it is given in place.
        PlayerData playerData = NewPlayerData();
        pm.PlayerList = new[] { VampPrefab(playerData, false), BatPrefab(playerData), VampPrefab(Mirrored(NewPlayerData()), true) };
        pm.FirstCharacter = Characters.Vamp;
        pm.BatDeadline = 5;

        Add<OpeningController>(Obj("OpeningController")).Data = data;

        var end = Obj("EndingTrigger", null, 15, 0);
        // 1 wide and 4 tall, raised by 2, so it covers y 0 to 4 above the ground's top.
        Box(end, 1, 4, true, 2);
        var trigger = Add<EndingTrigger>(end);
        trigger.Data = data;
        trigger.FlashEffect = Obj("Flash", end.transform);
        // The flash starts inactive.
        trigger.FlashEffect.SetActive(false);

        Add<PowerUpMap>(Obj("PowerUpMap"));
        PowerUp<PowerUpBlackWings>(-4, 1);
        var hazard = Obj("Hazard", null, -7, 0);
        // The hazard trigger covers y 0 to 2.
        Box(hazard, 1, 2, true, 1);
        Add<Hazard>(hazard);
    }

    static GameObject AnimatedPrefab(string name)
    {
        // EngineHost.Prefab makes an object in no scene, so it is not woken and serves as a
        // template for copies.
        var go = EngineHost.Prefab(name);
        Add<Animator>(go);
        return go;
    }

    public static PlayerData NewPlayerData()
    {
        // Every call returns a new asset, which Mirrored relies on when it changes the inverse
        // form's data.
        var d = ScriptableObject.CreateInstance<PlayerData>();
        d.VampMoveSpeed = 5;
        d.VampSprint = 1.8f;
        d.SprintDuration = 2;
        d.TeleLength = 4;
        d.TeleCoolDown = 1;
        d.TeleSpeed = 3;
        d.TeleIteration = 8;
        d.Timing1 = d.Timing2 = d.Timing3 = 0.05f;
        d.Timing4 = 0.15f;
        d.Colors = new[] { Color.white, Color.red };
        d.Curve = Linear(0, 0);
        d.Iteration = 8;
        d.CurveMulti = 0.5f;
        d.EdgeClimb_Ray_A = new Vector2(0.7f, 2.6f);
        d.HighClimbVEndOffset = 1;
        d.EdgeClimb_HorizOffset = 0.5f;
        d.EdgeClimbTiming = 3;
        d.Climb_RayDis = 1;
        // Both auto-climb masks cover only the Edge layer, 1 << 11 = 2048, such as the ledge
        // strips Block adds.
        d.HighAutoClimb_Mask = 1 << Edge;
        d.MidAutoRayPoint = new Vector2(0.7f, 1.2f);
        d.MidClimbHorizStartOffset = 0.5f;
        d.MidClimbHorizEndOffset = 0.5f;
        d.MidAutoClimbTiming = 3;
        d.MidAutoClimb_Mask = 1 << Edge;
        d.WallClimb_Ray_Front = new Vector2(0.3f, 1f);
        d.WallClimb_Ray_Back = new Vector2(-0.3f, 1f);
        d.WallClimb_Front_Dis = 0.5f;
        d.WallClimb_Back_Dis = 4;
        d.WallClimb_Speed = 2;
        d.WallClimb_CurveMulti = 1;
        // Rises from 0 at the start to 1 at the middle and falls back to 0.
        d.WallClimb_Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        return d;
    }

    /// <summary>The upside-down form's data: its points mirrored in y, as its overlap points are.</summary>
    static PlayerData Mirrored(PlayerData d)
    {
        // Only the four ray points flip; offsets, distances and timings keep their sign. For
        // example, EdgeClimb_Ray_A (0.7, 2.6) becomes (0.7, -2.6).
        d.EdgeClimb_Ray_A.y *= -1;
        d.MidAutoRayPoint.y *= -1;
        d.WallClimb_Ray_Front.y *= -1;
        d.WallClimb_Ray_Back.y *= -1;
        return d;
    }

    // The parts that every form's code looks up: the avatar with an Animator child, the side and top
    // overlap points, a kinematic body, and the death effect. Upside down, the y's are mirrored.
    static T FormPrefab<T>(string name, PlayerData data, float up) where T : Player_Controller
    {
        // up is 1 for an upright form and -1 for the upside-down one; it scales the y of each
        // overlap point and selects the rotation, gravity and ray settings.
        var root = EngineHost.Prefab(name);
        root.tag = "Player";
        root.layer = PlayerLayer;
        Add<Rigidbody2D>(root).bodyType = RigidbodyType2D.Kinematic;
        var center = Obj("AvatarCenter", root.transform);
        // Upright forms turn the avatar 180 degrees about y; the upside-down form also turns it 90
        // degrees about x.
        center.transform.localRotation = up > 0 ? Quaternion.Euler(0, 180, 0) : Quaternion.Euler(90, 180, 0);
        var avatar = Obj("Avatar", center.transform);
        Add<Animator>(Obj("Model", avatar.transform));
        var side = Obj("SideOverLap", root.transform);
        var top = Obj("TopOverLap", root.transform);
        // The death effect is a separate prefab named after the form plus "Death", not a child of
        // the root.
        var death = EngineHost.Prefab(name + "Death");
        var form = Add<T>(root);
        form.Data = data;
        form.AvatarTransform = avatar.transform;
        form.SideOverLapGroup = side.transform;
        // With up = -1 the points mirror; for example, APointSide at (0.45, 1.6) becomes (0.45,
        // -1.6).
        form.APointSide = Obj("APointSide", side.transform, 0.45f, 1.6f * up).transform;
        form.BPointSide = Obj("BPointSide", side.transform, 0.6f, 0.3f * up).transform;
        form.TopOverLapGroup = top.transform;
        form.APointTop = Obj("APointTop", top.transform, -0.3f, 1.85f * up).transform;
        form.BPointTop = Obj("BPointTop", top.transform, 0.3f, 2f * up).transform;
        form.DeathEffect = Add<ParticleSystem>(death);
        form.GravityDown = up > 0;
        form.CanMove = true;
        // The solid, movement and head masks all cover only the Solid layer, 1 << 8 = 256.
        form.SolidLayer = form.MovementLayer = form.HeadLayer = 1 << Solid;
        form.CameraOffset = new Vector2(2, 1.5f);
        form.CpointDivide = 0.05f;
        form.MinJumpHeight = 1;
        form.MaxJumpHeight = 3;
        form.JumpSpeed = 4;
        form.FallSpeed = 4;
        // Upright forms use 0.2 and 0.3 for these two values, the upside-down form 0.1 and 0.05.
        form.YRayOffset = up > 0 ? 0.2f : 0.1f;
        form.RayDepthAmound = up > 0 ? 0.3f : 0.05f;
        return form;
    }

    static GameObject VampPrefab(PlayerData data, bool inverse)
    {
        // Vamp_Inverse is assigned to a Vamp_Controller variable, so it must derive from
        // Vamp_Controller.
        Vamp_Controller vamp = inverse ? FormPrefab<Vamp_Inverse>("VampInverse", data, -1) : FormPrefab<Vamp_Controller>("Vamp", data, 1);
        var root = vamp.gameObject;
        var capsule = Add<CapsuleCollider2D>(root);
        capsule.size = new Vector2(0.8f, 1.8f);
        // The 1.8 tall capsule sits above the pivot when upright, y 0 to 1.8, and below it when
        // inverted, y -1.8 to 0.
        capsule.offset = new Vector2(0, inverse ? -0.9f : 0.9f);
        // The trail starts disabled.
        Add<TrailRenderer>(root).enabled = false;
        Add<SpriteRenderer>(Obj("plane", root.transform));
        vamp.CanClimb = true;
        vamp.CanTeleDash = true;

        // The parry zone turns with the side probe, so it is always in front of her.
        float up = inverse ? -1 : 1;
        var parry = Obj("ParryZone", vamp.SideOverLapGroup);
        vamp.ParryWidow = Add<ParryClass>(parry);
        // APoint and BPoint are set by name through SetField; in the zone's frame they span x 0.5
        // to 1.5 and y 0.5 to 1.6, mirrored in y when inverted.
        SetField(vamp.ParryWidow, "APoint", Obj("APoint", parry.transform, 0.5f, 0.5f * up).transform);
        SetField(vamp.ParryWidow, "BPoint", Obj("BPoint", parry.transform, 1.5f, 1.6f * up).transform);

        var tele = Obj("TeleMechanic", root.transform);
        vamp.TeleMechanic = Add<VampTeleport>(tele);
        vamp.TeleMechanic.Data = data;
        vamp.TeleMechanic.BatParticle = Add<ParticleSystem>(Obj("BatParticle", tele.transform));
        // Four ghosts, each a child of TeleMechanic with a SpriteRenderer, all sharing the form's
        // PlayerData and all left inactive.
        vamp.TeleMechanic.GhostObejcts = new RushGhost[4];
        for (int i = 0; i < 4; i++)
        {
            var ghost = Obj("Ghost" + i, tele.transform);
            Add<SpriteRenderer>(ghost);
            vamp.TeleMechanic.GhostObejcts[i] = Add<RushGhost>(ghost);
            vamp.TeleMechanic.GhostObejcts[i].Data = data;
            ghost.SetActive(false);
        }
        return root;
    }

    static GameObject BatPrefab(PlayerData data)
    {
        // Built as an upright form. Its overlap points are then moved in to fit its circle
        // collider, radius 0.4 centred 0.4 up, which spans y 0 to 0.8.
        var bat = FormPrefab<Bat_Controller>("Bat", data, 1);
        var circle = Add<CircleCollider2D>(bat.gameObject);
        circle.radius = 0.4f;
        circle.offset = new Vector2(0, 0.4f);
        bat.APointSide.localPosition = new Vector2(0.35f, 0.7f);
        bat.BPointSide.localPosition = new Vector2(0.5f, 0.2f);
        bat.APointTop.localPosition = new Vector2(-0.2f, 0.85f);
        bat.BPointTop.localPosition = new Vector2(0.2f, 1f);
        bat.RayDistance = -0.1f;
        // Overrides the MaxJumpHeight of 3 set by FormPrefab.
        bat.MaxJumpHeight = 2;
        bat.CanDoubleJump = true;
        bat.BatMoveSpeed = 4;
        bat.WingEffect = Obj("WingEffect", bat.transform);
        bat.Text = Add<TextMesh>(Obj("StateText", bat.transform));
        return bat.gameObject;
    }
}
