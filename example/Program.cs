// The example host: does the engine's part and no more. It builds the main menu scene in code,
// logs player 1001 in as the login screen would, runs frames and clicks as a player would, then
// loads the game scene and runs frames, printing what the components did. Start the backend
// stand-in first (see README).
using System;
using System.IO;
using Facebook.Unity;
using Fenrivel;
using Fenrivel.Audios;
using Fenrivel.BikePlayer;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Customization;
using Fenrivel.Enviroment;
using Fenrivel.Events;
using Fenrivel.Factory;
using Fenrivel.HUD;
using Fenrivel.HUD.DailyBonus;
using Fenrivel.HUD.Facebook;
using Fenrivel.HUD.Loading;
using Fenrivel.HUD.NewMainMenuHUD;
using Fenrivel.Level;
using Fenrivel.Particles;
using UnityEngine;

/// <summary>
/// Main runs three stages in order (login, main menu, game scene), loading each scene through
/// EngineHost, building its objects in code and printing what the components did. The later stages
/// run only after the login stage has logged the profile in.
/// </summary>
static class Program
{
    /// <summary>
    /// This is the fixed step handed to every frame run. Run divides seconds by it and truncates,
    /// so Run(1.5f) runs 75 frames, Run(0.5f) runs 25 and Run(0.1f) runs 5.
    /// </summary>
    const float Frame = 0.02f;

    /// <summary>
    /// Each call creates a new named GameObject and parents it under parent unless parent is null.
    /// It returns the one component added to that object.
    /// </summary>
    static T Add<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// This fills a field by name, the way a scene would set an inspector reference. The names
    /// passed are the target types' own field names, such as _okButtonCallback.
    /// </summary>
    static void Set(object target, string field, object value) { EngineHost.SetSerializedField(target, field, value); }

    /// <summary>
    /// The popup becomes a child of the manager's object and is deactivated at once, so every popup
    /// starts hidden.
    /// </summary>
    static T Popup<T>(PopupManager manager) where T : Popup
    {
        T popup = Add<T>(manager.gameObject, typeof(T).Name);
        popup.gameObject.SetActive(false);
        return popup;
    }

    static void Run(float seconds) { EngineHost.RunFrames((int)(seconds / Frame), Frame); }

    static void Main()
    {
        EngineHost.Reset();
        // graph.json is read from the executable's folder (AppContext.BaseDirectory), so it must
        // be present there, or File.ReadAllText throws.
        FB.SetGraphData(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "graph.json")));

        // ---- Login: the login screen's part, logging player 1001 in ----
        EngineHost.LoadScene("Login");
        PlayerProfile profile = ApplicationFactory.GetLocalPlayerProfile();
        profile.LogIn("1001", "example-token");
        // m_isLogIn turns true only after both /registerLogin and the profile's own /loadProfile
        // succeed. A false result from RunUntil, which is bounded by 1000, ends the example.
        if (!EngineHost.RunUntil(() => profile.m_isLogIn, Frame, 1000))
        {
            Console.WriteLine("Login failed: is the backend stand-in running? (see README)");
            return;
        }
        // The score screen of the last ride had flagged a level-up.
        profile.m_newLeveledUp = true;
        // These values come from the loaded document. A document without loginBonus.type leaves
        // the bonus name null, which prints as empty.
        Console.WriteLine("Logged in: level " + profile.m_currentLevel + ", hearts " + profile.m_heartCount + ", bonus " + profile.m_bonusTypeName);

        // ---- Main menu ----
        EngineHost.LoadScene("MainMenu");
        AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
        music.gameObject.AddComponent<MusicMenu>();

        // The manager is built first because the day-bonus, trick, invite and warning popups hang
        // under it. The notices and invite components also receive it through _popupManager.
        PopupManager popups = Add<PopupManager>(null, "Popups");
        DailyBonusPopup bonus = Popup<DailyBonusPopup>(popups);
        DailyDayPanel[] days = new DailyDayPanel[5];
        UISprite[] dayItems = new UISprite[5];
        // Each of the five day panels gets three labels, two sprites and an item sprite. The item
        // sprite's spriteName is printed once the bonus popup shows.
        for (int i = 0; i < days.Length; i++)
        {
            days[i] = Add<DailyDayPanel>(bonus.gameObject, "Day" + (i + 1));
            foreach (string field in new[] { "_dayNumberLabel", "_itemCount", "_targetDayLabel" }) Set(days[i], field, Add<UILabel>(days[i].gameObject, field));
            foreach (string field in new[] { "_targetDayBG", "_lightAnimSprite" }) Set(days[i], field, Add<UISprite>(days[i].gameObject, field));
            Set(days[i], "_itemSprite", dayItems[i] = Add<UISprite>(days[i].gameObject, "Item"));
        }
        Set(bonus, "_dailyDayPanelList", days);
        ButtonCallBack bonusOk = Add<ButtonCallBack>(bonus.gameObject, "OK");
        Set(bonus, "_okButtonCallback", bonusOk);
        foreach (string field in new[] { "_bonusTitleLabel", "_prizeItemGotLabel", "_congratLabel" }) Set(bonus, field, Add<UILabel>(bonus.gameObject, field));
        Set(bonus, "_prizeGotSprite", Add<UISprite>(bonus.gameObject, "Prize"));
        TrickGetPopUp trick = Popup<TrickGetPopUp>(popups);
        UILabel trickName = Add<UILabel>(trick.gameObject, "Name");
        Set(trick, "_trickNameLabel", trickName);
        ButtonCallBack trickOk = Add<ButtonCallBack>(trick.gameObject, "OK");
        Set(trick, "_closeButtonCallback", trickOk);
        GoPlayAddFriendPopUp goPlay = Popup<GoPlayAddFriendPopUp>(popups);
        Popup<HeartShopPopup>(popups);
        // The warning label is created under the manager's object, not under the warning popup
        // itself.
        Set(Popup<GameLoginWarningPopup>(popups), "_messageLabel", Add<UILabel>(popups.gameObject, "Warning"));
        LoadingSceneHUD loading = Add<LoadingSceneHUD>(null, "Loading");

        NewMainMenuHeartBar heartBar = Add<NewMainMenuHeartBar>(null, "HeartBar");
        UILabel heartText = Add<UILabel>(heartBar.gameObject, "TimeLeft");
        UISprite[] lights = new UISprite[5];
        // This creates five light sprites, the same count as PlayerProfile.MAX_HEART.
        for (int i = 0; i < lights.Length; i++) lights[i] = Add<UISprite>(heartBar.gameObject, "Light" + i);
        Set(heartBar, "_nextHeartTimeLeft", heartText);
        Set(heartBar, "_countLightList", lights);
        Set(heartBar, "_plusButton", Add<ButtonCallBack>(heartBar.gameObject, "Plus"));
        NewMainMenuAddFriendButton invite = Add<NewMainMenuAddFriendButton>(null, "AddFriend");
        Set(invite, "_popupManager", popups);
        NewMainMenuNotices notices = Add<NewMainMenuNotices>(null, "MainMenu");
        Set(notices, "_popupManager", popups);
        Set(notices, "_loadingSceneHUD", loading);
        Set(notices, "_heartBar", heartBar);

        GameObject riderAndBike = new GameObject("RiderAndBike");
        // The holder stays inactive while the models and CustomizeSerialization are wired. In
        // Unity, an inactive object delays its components' start-up until SetActive(true), so they
        // start with both customization references already set.
        riderAndBike.SetActive(false);
        // The rider gets three parts and three bones, and the bike gets two parts and three bones
        // (see Model).
        CharacterCustomization rider = Model<CharacterCustomization>(riderAndBike, EModelType.MALE, new[] { EPart.HEAD, EPart.BODY, EPart.LEGS }, new[] { "Hips", "Spine", "Head" });
        BikeCustomization bike = Model<BikeCustomization>(riderAndBike, EModelType.BIKE, new[] { EPart.FRAME, EPart.WHEELS }, new[] { "Frame", "FrontWheel", "RearWheel" });
        CustomizeSerialization look = riderAndBike.AddComponent<CustomizeSerialization>();
        look.m_characterCustomization = rider;
        look.m_bikeCustomization = bike;
        riderAndBike.SetActive(true);
        Console.WriteLine("Menu music playing: " + music.isPlaying);

        Console.WriteLine("Look applied from the profile:");
        PrintLook(rider, bike);

        // After 75 frames of 0.02 s, the example checks whether the daily bonus popup has shown.
        Run(1.5f);
        Console.WriteLine("Daily bonus popup shown: " + bonus.m_isShowing);
        for (int i = 0; i < days.Length; i++) Console.WriteLine("  " + days[i].name + ": " + dayItems[i].spriteName);
        UICamera.Click(bonusOk.gameObject);
        // The trick popup is awaited and closed twice, each wait bounded by 500. Time.time shows
        // when each one appeared.
        for (int shown = 0; shown < 2; shown++)
        {
            EngineHost.RunUntil(() => trick.m_isShowing, Frame, 500);
            Console.WriteLine("Trick popup: " + trickName.text + " (at " + Time.time.ToString("0.00") + " s)");
            UICamera.Click(trickOk.gameObject);
        }
        Console.WriteLine("Heart bar: " + heartText.text + ", lights " + string.Join(" ", Array.ConvertAll(lights, light => light.spriteName)));

        // The first click happens while FB is logged out. The resulting popup is hidden before
        // FB.LogIn, so the second click goes through the logged-in path.
        UICamera.Click(invite.gameObject);
        Run(0.1f);
        Console.WriteLine("Invite while logged out of Facebook, login popup shown: " + goPlay.m_isShowing);
        goPlay.Hide();
        FB.LogIn("1001");
        UICamera.Click(invite.gameObject);
        // The input mask is printed while the invite dialog is up and again five frames later,
        // after it is answered.
        Console.WriteLine("Invite dialog up, UI input mask: " + UICamera.eventReceiverMask);
        Run(0.1f);
        Console.WriteLine("Invite answered, UI input mask: " + UICamera.eventReceiverMask);

        // ---- Game scene ----
        EngineHost.LoadScene("GameScene");
        Console.WriteLine("Loaded GameScene, menu music playing: " + music.isPlaying);
        GameObject ground = new GameObject("Ground");
        // The ground sits on the PlayerGround layer and is scaled to a 100 by 100 box.
        ground.layer = LayerMask.NameToLayer("PlayerGround");
        ground.transform.localScale = new Vector3(100f, 1f, 100f);
        ground.AddComponent<BoxCollider>();
        Player player = Add<Player>(null, "Player");
        // The minimum speed of 5 is below the speed of 10 set before the first trail check.
        player.m_minimumSpeed = 5f;
        GameObject trailPrefab = new GameObject("TrailPrefab");
        trailPrefab.AddComponent<TrailRenderer>();
        TrailRendererManager trails = Add<TrailRendererManager>(player.gameObject, "Trails");
        // The trail manager is given a prefab that carries a TrailRenderer.
        trails.m_trailRendererPrefab = trailPrefab;
        RollingRockObstacle rock = Add<RollingRockObstacle>(null, "Rock");
        rock.transform.localPosition = new Vector3(0f, 3f, 0f);
        rock.m_userDefineSpeed = 6f;
        Rigidbody rockBody = rock.gameObject.AddComponent<Rigidbody>();
        rock.gameObject.AddComponent<MeshRenderer>();
        LevelConstructor level = Add<LevelConstructor>(null, "Level");
        GameObject block = new GameObject("Block");
        block.transform.eulerAngles = new Vector3(0f, 35f, 0f);
        // The current block is yawed 35 degrees. Block light yaw is printed after the rock loop.
        level.m_currentInstantBlockInfo = new InstanceBlockInfo { m_instance = block };
        BlockLightController blockLight = Add<BlockLightController>(null, "BlockLight");
        blockLight.m_levelConstructor = level;
        ParticleSystem dust = Add<ParticleSystem>(null, "Dust");
        dust.gameObject.AddComponent<ParticleIgnoreTimeScale>();

        player.m_Speed = 10f;
        // A negative height counts as on the ground, and 1 counts as in the air. childCount shows
        // how many trails stay under the manager in each case.
        player.m_HeightFromGround = -0.1f;
        Run(0.1f);
        Console.WriteLine("Rider on the ground at speed 10: trails following the rider " + trails.transform.childCount);
        player.m_HeightFromGround = 1f;
        Run(0.1f);
        Console.WriteLine("Rider in the air: trails following the rider " + trails.transform.childCount + ", left behind " + (GameObject.Find("TrailRendererInstance") != null));
        // GAME_RESET is raised before the rock is pushed.
        EventMonoBehavior.RaiseEvent(EMTBEventType.GAME_RESET);
        rockBody.velocity = new Vector3(1f, -1f, 0f);
        // 150 steps of 0.02 s make 3 s. With the starting velocity (1, -1, 0) alone, y falls 0.02
        // per step from 3 and reaches 1 after 100 steps. From then on it is clamped and vertical
        // velocity zeroed. Once the body is kinematic, the loop stops moving it.
        for (int i = 0; i < 150; i++)
        {
            // Physics' part: the rock rolls down onto the ground (top at 0.5) and along it.
            if (!rockBody.isKinematic)
            {
                Vector3 next = rockBody.position + rockBody.velocity * Frame;
                if (next.y <= 1f) { next.y = 1f; rockBody.velocity = new Vector3(rockBody.velocity.x, 0f, 0f); }
                rockBody.position = next;
            }
            EngineHost.Step(Frame);
        }
        Console.WriteLine("Rock after 3 s: position " + rockBody.position + ", velocity " + rockBody.velocity + ", kinematic " + rockBody.isKinematic);
        Console.WriteLine("Block light yaw: " + blockLight.transform.eulerAngles.y);
        // At time scale 0, the difference in dust.time over 25 frames shows how far the particles
        // advanced in unscaled time.
        Time.timeScale = 0f;
        float simulated = dust.time;
        Run(0.5f);
        Console.WriteLine("Particles simulated " + (dust.time - simulated).ToString("0.00") + " s in 0.5 s of real time at time scale 0");
        Application.Quit();
    }

    /// <summary>
    /// Model sets the model's own transform as its bone root and creates each bone name as a direct
    /// child. It also gives every part a slot whose SkinnedMeshRenderer child is named after the
    /// part.
    /// </summary>
    static T Model<T>(GameObject parent, EModelType modelType, EPart[] parts, string[] bones) where T : BaseCustomization
    {
        T model = Add<T>(parent, typeof(T).Name);
        model.m_modelType = modelType;
        model.m_boneRoot = model.transform;
        foreach (string bone in bones) new GameObject(bone).transform.parent = model.transform;
        model.m_partSlots = Array.ConvertAll(parts, part => new BaseCustomization.PartSlot { m_part = part, m_renderer = Add<SkinnedMeshRenderer>(model.gameObject, part.ToString()) });
        return model;
    }

    /// <summary>
    /// This reads sharedMesh and sharedMaterial names, so every slot is expected to have both
    /// assigned by the time it is called.
    /// </summary>
    static void PrintLook(params BaseCustomization[] models)
    {
        foreach (BaseCustomization model in models)
            foreach (BaseCustomization.PartSlot slot in model.m_partSlots)
            {
                SkinnedMeshRenderer renderer = (SkinnedMeshRenderer)slot.m_renderer;
                Console.WriteLine("  " + model.name + " " + slot.m_part + ": mesh " + renderer.sharedMesh.name + ", material " + renderer.sharedMaterial.name + ", bones " + renderer.bones.Length);
            }
    }
}
