/*
 * Builds a minimal main-menu HUD in code and checks its popups, heart bar and menu music. Helpers
 * create child objects and wire them into private serialized fields by name, read private fields
 * back by reflection, and click buttons through UICamera. Menu wires a popup manager holding
 * trick, heart-shop and daily-bonus popups, a loading HUD and a heart bar into a
 * NewMainMenuNotices. Frames are stepped at 0.1 s, so frame counts in the tests read as tenths of
 * a second. Several tests log in against a backend server started from a JSON users document.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Backend;
using Fenrivel.Audios;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Factory;
using Fenrivel.HUD;
using Fenrivel.HUD.DailyBonus;
using Fenrivel.HUD.Loading;
using Fenrivel.HUD.NewMainMenuHUD;
using Fenrivel.Setting;
using UnityEngine;
using Xunit;

public class MainMenuHudTests
{
    /// <summary>
    /// Set per test; Menu and the bonus-days test assign _pm before Popup or BonusPopup runs,
    /// because Popup parents each popup under it.
    /// </summary>
    PopupManager _pm;
    LoadingSceneHUD _loading;
    NewMainMenuHeartBar _bar;

    /// <summary>
    /// Creates a child GameObject named after the field, adds T to it and stores the component in
    /// owner's serialized field of that name.
    /// </summary>
    static T Set<T>(Component owner, string field) where T : Component
    {
        GameObject go = new GameObject(field);
        go.transform.parent = owner.transform;
        T c = go.AddComponent<T>();
        EngineHost.SetSerializedField(owner, field, c);
        return c;
    }

    /// <summary>
    /// Reads a non-public instance field. Pass t when the field is declared on a base type such as
    /// Popup, because GetField with these flags does not return a base class's private fields.
    /// </summary>
    static T Get<T>(object o, string field, Type t = null)
    {
        return (T)(t ?? o.GetType()).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    /// <summary>
    /// Asserts that UICamera accepted the click, so a blocked button fails the test right here.
    /// </summary>
    static void Click(Component owner, string field, Type t = null)
    {
        Assert.True(UICamera.Click(Get<Component>(owner, field, t).gameObject));
    }

    string Label(Component owner, string field)
    {
        return Get<UILabel>(owner, field).text;
    }

    /// <summary>
    /// Each popup starts inactive under the popup manager and gets a close button in its
    /// _closeButtonCallback field.
    /// </summary>
    T Popup<T>() where T : Popup
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.parent = _pm.transform;
        T p = go.AddComponent<T>();
        Set<ButtonCallBack>(p, "_closeButtonCallback");
        return p;
    }

    DailyBonusPopup BonusPopup()
    {
        DailyBonusPopup p = Popup<DailyBonusPopup>();
        Set<ButtonCallBack>(p, "_okButtonCallback");
        Set<UILabel>(p, "_bonusTitleLabel");
        Set<UILabel>(p, "_prizeItemGotLabel");
        // The prize sprite starts at 128x32; the bonus-days test expects showing the popup to make
        // it 128x128 with Z 2.
        Set<UISprite>(p, "_prizeGotSprite").transform.localScale = new Vector3(128, 32, 1);
        // Five day panels, each wired with three labels and three sprites by field name, make up
        // the bonus popup's day strip.
        DailyDayPanel[] panels = new DailyDayPanel[5];
        for (int i = 0; i < 5; i++)
        {
            panels[i] = TestSupport.Add<DailyDayPanel>("Day" + i);
            panels[i].transform.parent = p.transform;
            foreach (string f in new[] { "_dayNumberLabel", "_itemCount", "_targetDayLabel" }) Set<UILabel>(panels[i], f);
            foreach (string f in new[] { "_itemSprite", "_targetDayBG", "_lightAnimSprite" }) Set<UISprite>(panels[i], f);
        }
        EngineHost.SetSerializedField(p, "_dailyDayPanelList", panels);
        return p;
    }

    void Menu()
    {
        _pm = TestSupport.Add<PopupManager>("Popups");
        Set<UILabel>(Popup<TrickGetPopUp>(), "_trickNameLabel");
        Popup<HeartShopPopup>();
        BonusPopup();
        _loading = TestSupport.Add<LoadingSceneHUD>("Loading");
        _bar = TestSupport.Add<NewMainMenuHeartBar>("Hearts");
        Set<UILabel>(_bar, "_nextHeartTimeLeft");
        Set<ButtonCallBack>(_bar, "_plusButton");
        UISprite[] lights = new UISprite[5];
        for (int i = 0; i < 5; i++) lights[i] = TestSupport.Add<UISprite>("Light" + i);
        EngineHost.SetSerializedField(_bar, "_countLightList", lights);
        NewMainMenuNotices notices = TestSupport.Add<NewMainMenuNotices>("Menu");
        EngineHost.SetSerializedField(notices, "_popupManager", _pm);
        EngineHost.SetSerializedField(notices, "_loadingSceneHUD", _loading);
        EngineHost.SetSerializedField(notices, "_heartBar", _bar);
    }

    /// <summary>
    /// Finds the first component of type T under the popup manager, including inactive children,
    /// since hidden popups are inactive.
    /// </summary>
    T P<T>() where T : Popup
    {
        return (T)_pm.GetComponentsInChildren(typeof(T), true)[0];
    }

    /// <summary>
    /// Renders each panel as its item sprite name, followed by "+" when its target-day label is
    /// active.
    /// </summary>
    static string Days(DailyDayPanel[] days)
    {
        return string.Join(" ", Array.ConvertAll(days, d => Get<UISprite>(d, "_itemSprite").spriteName + (Get<UILabel>(d, "_targetDayLabel").gameObject.activeSelf ? "+" : "")));
    }

    [Fact] // A level-up's new tricks, one at a time, 3 s apart, never over a popup or loading
    public void LevelUpShowsEachNewTrickApart()
    {
        EngineHost.Reset();
        PlayerProfile profile = ApplicationFactory.GetLocalPlayerProfile();
        profile.m_currentLevel = 2;
        profile.m_newLeveledUp = true;
        Menu();
        // With the heart shop showing, no trick appears in 3 s, yet the level-up flag is already
        // consumed.
        _pm.ShowPopup(typeof(HeartShopPopup));
        EngineHost.RunFrames(30, 0.1f);
        TrickGetPopUp trick = P<TrickGetPopUp>();
        Assert.False(trick.m_isShowing);
        Assert.False(profile.m_newLeveledUp);
        // Closing the shop lets the first trick show on the next frame.
        Click(P<HeartShopPopup>(), "_closeButtonCallback", typeof(Popup));
        EngineHost.Step(0.1f);
        Assert.True(trick.m_isShowing);
        Assert.Equal("Back Flip", Label(trick, "_trickNameLabel"));
        Click(trick, "_closeButtonCallback", typeof(Popup));
        // 2.9 s after closing, the second trick has not appeared yet.
        EngineHost.RunFrames(29, 0.1f);
        Assert.False(trick.m_isShowing);
        // While loading, nothing shows even past the 3 s gap; once loading ends, the second trick
        // shows on the next step.
        _loading.m_isLoading = true;
        EngineHost.RunFrames(10, 0.1f);
        Assert.False(trick.m_isShowing);
        _loading.m_isLoading = false;
        EngineHost.Step(0.1f);
        Assert.Equal("Front Flip", Label(trick, "_trickNameLabel"));
        Click(trick, "_closeButtonCallback", typeof(Popup));
        // Level 2 yields two tricks, and no third follows.
        EngineHost.RunFrames(50, 0.1f);
        Assert.False(trick.m_isShowing);

        // A fresh MainMenu at level 3 with m_newPlayCount set shows "Superman" within 13 frames
        // and clears that flag.
        EngineHost.LoadScene("MainMenu");
        profile.m_currentLevel = 3;
        profile.m_playCount = 10;
        profile.m_newPlayCount = true;
        Menu();
        EngineHost.RunFrames(13, 0.1f);
        Assert.Equal("Superman", Label(P<TrickGetPopUp>(), "_trickNameLabel"));
        Assert.False(profile.m_newPlayCount);
    }

    [Fact] // The login bonus shows once, a second after login; none is left after it
    public void DailyBonusShowsOnceAfterLogIn()
    {
        using (BackendServer server = TestSupport.StartBackend("{\"1\": {\"loginBonus\": {\"type\": \"daily\", \"bonus\": {\"count\": 3, \"coins\": 100}}}}"))
        {
            Menu();
            DailyBonusPopup popup = P<DailyBonusPopup>();
            // While no one is logged in, the bonus popup stays hidden.
            EngineHost.RunFrames(20, 0.1f);
            Assert.False(popup.m_isShowing);
            PlayerProfile profile = TestSupport.LogIn("1");
            // Half a second after login it is still hidden. By 1.2 s it shows, and the profile's
            // bonus dictionary has been emptied.
            EngineHost.RunFrames(5, 0.1f);
            Assert.False(popup.m_isShowing);
            EngineHost.RunFrames(7, 0.1f);
            Assert.True(popup.m_isShowing);
            Assert.Empty(profile.m_loginBonusDict);
            Click(popup, "_okButtonCallback");
            EngineHost.RunFrames(20, 0.1f);
            Assert.False(popup.m_isShowing);

            // Reloading the menu after that shows no bonus.
            EngineHost.LoadScene("MainMenu");
            Menu();
            EngineHost.RunFrames(20, 0.1f);
            Assert.False(P<DailyBonusPopup>().m_isShowing);
        }
    }

    [Fact] // Day panels, prize and title for each bonus kind; OK hides
    public void DailyBonusPopupSetsItsDays()
    {
        EngineHost.Reset();
        _pm = TestSupport.Add<PopupManager>("Popups");
        DailyBonusPopup popup = BonusPopup();
        DailyDayPanel[] days = Get<DailyDayPanel[]>(popup, "_dailyDayPanelList");
        // For count 3, days 1 and 2 show checks, day 3 shows today's coins, day 4 shows the next
        // bonus marked Tomorrow, and day 5 shows a plain bonus icon.
        _pm.ShowPopup(typeof(DailyBonusPopup), "daily", new Dictionary<string, int> { { "count", 3 }, { "coins", 100 } });
        Assert.Equal("Daily Bonus", Label(popup, "_bonusTitleLabel"));
        Assert.Equal("You got 100 coins!", Label(popup, "_prizeItemGotLabel"));
        Assert.Equal(new Vector3(128, 128, 2), Get<UISprite>(popup, "_prizeGotSprite").transform.localScale);
        Assert.Equal("check_icon check_icon coin_pack1+ item_bonus_icon+ item_bonus_icon", Days(days));
        Assert.Equal("Day 3 100 Today Tomorrow", Label(days[2], "_dayNumberLabel") + " " + Label(days[2], "_itemCount") + " " + Label(days[2], "_targetDayLabel") + " " + Label(days[3], "_targetDayLabel"));

        // With count 7, today's coin pack lands on the last panel after four checks, and day 3's
        // item count label is hidden.
        _pm.ShowPopup(typeof(DailyBonusPopup), "daily", new Dictionary<string, int> { { "count", 7 }, { "coins", 50 } });
        Assert.Equal("check_icon check_icon check_icon check_icon coin_pack1+", Days(days));
        Assert.False(Get<UILabel>(days[2], "_itemCount").gameObject.activeSelf);

        // Without a count, today is the first panel, and the prize text names diamonds.
        _pm.ShowPopup(typeof(DailyBonusPopup), "daily", new Dictionary<string, int> { { "diamonds", 5 } });
        Assert.Equal("diamond_pack1+ item_bonus_icon+ item_bonus_icon item_bonus_icon item_bonus_icon", Days(days));
        Assert.Equal("You got 5 diamonds!", Label(popup, "_prizeItemGotLabel"));

        // The firstLogin type changes the title, names both prizes in the text, and shows only
        // bonus icons, with the first one marked.
        _pm.ShowPopup(typeof(DailyBonusPopup), "firstLogin", new Dictionary<string, int> { { "diamonds", 10 }, { "coins", 200 } });
        Assert.Equal("First Login Bonus", Label(popup, "_bonusTitleLabel"));
        Assert.Equal("Welcome! You got 10 diamonds and 200 coins!", Label(popup, "_prizeItemGotLabel"));
        Assert.Equal("item_bonus_icon+ item_bonus_icon item_bonus_icon item_bonus_icon item_bonus_icon", Days(days));
        // OK hides the popup at once, with no frame step.
        Click(popup, "_okButtonCallback");
        Assert.False(popup.m_isShowing);
    }

    [Fact] // Lights and countdown; due hearts are added (at most five); plus opens the shop
    public void HeartBarShowsAndRefillsHearts()
    {
        // Refill times are relative to now: user 1 refilled 120 s ago, and users 2 and 3 refilled
        // 1300 s ago.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string users = "{\"1\": {\"hearts\": 3, \"heartRefillTime\": " + (now - 120) + "}, \"2\": {\"hearts\": 2, \"heartRefillTime\": " + (now - 1300)
            + "}, \"3\": {\"hearts\": 4, \"heartRefillTime\": " + (now - 1300) + "}}";
        using (BackendServer server = TestSupport.StartBackend(users))
        {
            Menu();
            UISprite[] lights = Get<UISprite[]>(_bar, "_countLightList");
            Func<string> shown = () => string.Join(" ", Array.ConvertAll(lights, l => l.spriteName)) + " " + Label(_bar, "_nextHeartTimeLeft");
            TestSupport.LogIn("1");
            EngineHost.Step(0.1f);
            // Three hearts are lit, and about 08:00 is left after 120 s have elapsed, which fits a
            // 600 s heart period.
            Assert.Matches(@"^(light_on ){3}light_off light_off (07:5\d|08:00)$", shown());
            PlayerProfile profile = TestSupport.LogIn("2");
            EngineHost.RunFrames(2, 0.1f);
            Assert.Equal(4, profile.m_heartCount);
            // 1300 s is two 600 s periods plus 100 s, so two hearts are added (2 to 4) and 500 s
            // remain: 08:20.
            Assert.Matches(@"^(light_on ){4}light_off (08:1\d|08:20)$", shown());
            TestSupport.LogIn("3");
            EngineHost.Step(0.1f);
            // For user 3, 4 hearts plus two due hearts cap at five, and a full bar shows the count
            // 5 instead of a countdown.
            Assert.Equal("light_on light_on light_on light_on light_on 5", shown());
            Click(_bar, "_plusButton");
            Assert.True(P<HeartShopPopup>().m_isShowing);
        }
    }

    [Fact] // Menu music follows the saved settings, stays single, and plays by scene
    public void MusicMenuFollowsSettingsAndScenes()
    {
        EngineHost.Reset();
        // MusicMenu applies the saved volume and mute when it is added, and it follows later
        // changes without a frame step.
        MTBAudioSettingContainer setting = ApplicationFactory.GetAudioSetting();
        setting.m_musicVolume = 0.4f;
        setting.m_muteMusic = true;
        AudioSource source = TestSupport.Add<AudioSource>("Music");
        source.gameObject.AddComponent<MusicMenu>();
        Assert.True(source.volume == 0.4f && source.mute && source.isPlaying);
        setting.m_musicVolume = 0.7f;
        setting.m_muteMusic = false;
        Assert.True(source.volume == 0.7f && !source.mute);
        AudioSource second = TestSupport.Add<AudioSource>("Music2");
        second.gameObject.AddComponent<MusicMenu>();
        // A second MusicMenu destroys its own GameObject, which Unity's null check then reports as
        // null.
        Assert.True(second.gameObject == null);

        // GameScene stops the music, and it stays stopped into NewScoreSummary; after MainMenu it
        // plays, and NewScoreSummary no longer stops it.
        EngineHost.LoadScene("GameScene");
        Assert.False(source.isPlaying);
        EngineHost.LoadScene("NewScoreSummary");
        Assert.False(source.isPlaying);
        EngineHost.LoadScene("MainMenu");
        Assert.True(source.isPlaying);
        EngineHost.LoadScene("NewScoreSummary");
        Assert.True(source.isPlaying);
    }
}
