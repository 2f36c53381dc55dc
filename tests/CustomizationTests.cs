/*
 * Integration tests of customization: the catalogue tables, looks loaded from a local backend,
 * validated saving, per-view friend looks, and bike-part goods. Model and Scene build a character
 * model and a bike model whose slots are skinned renderers. Look reads the five slot meshes back
 * as a string and asserts that each slot's material and bones belong to the same element. Looks
 * are compared against two fixed strings: the all-basic default and the saved pro look.
 */
using System;
using System.Collections.Generic;
using Backend;
using Fenrivel;
using Fenrivel.BikePlayer.Profile;
using Fenrivel.Customization;
using Fenrivel.Factory;
using Fenrivel.IGP.VirtualEconomic;
using UnityEngine;
using Xunit;

public class CustomizationTests
{
    /// <summary>
    /// Slot order is head, body, legs, frame, wheels; Pro differs from Basic only in head and
    /// frame.
    /// </summary>
    const string Pro = "ProHeadMALE BasicBodyMALE BasicLegsMALE ProFrameBIKE BasicWheelsBIKE";
    const string Basic = "BasicHeadMALE BasicBodyMALE BasicLegsMALE BasicFrameBIKE BasicWheelsBIKE";
    /// <summary>
    /// Saved look per category: model type, element per part, and colour per mask.
    /// </summary>
    const string Saved = "{\"HUMANOID\":{\"modelType\":\"MALE\",\"elements\":{\"HEAD\":\"ProHeadMALE\",\"BODY\":\"BasicBodyMALE\",\"LEGS\":\"BasicLegsMALE\"},\"colors\":{\"PRIMARY\":\"Red\"}},"
        + "\"BIKE\":{\"modelType\":\"BIKE\",\"elements\":{\"FRAME\":\"ProFrameBIKE\",\"WHEELS\":\"BasicWheelsBIKE\"},\"colors\":{\"SECONDARY\":\"White\"}}}";
    static string User(string skins) => "{\"currentCharacter\":\"Ann\",\"skinSet\":[" + skins + "],\"characterInfo\":{\"Ann\":" + Saved + "}}";
    /// <summary>
    /// User 1 owns ProHead, ProFrame and Red; user 2 lacks ProHead; user 3 owns nothing. All three
    /// store the same saved look for Ann.
    /// </summary>
    static readonly string Users = "{\"1\":" + User("\"ProHead\",\"ProFrame\",\"Red\"") + ",\"2\":" + User("\"ProFrame\",\"Red\"") + ",\"3\":" + User("") + "}";

    static T Model<T>(EModelType type, string parts, string bones) where T : BaseCustomization
    {
        GameObject root = new GameObject(type.ToString());
        string[] names = bones.Split(',');
        // Bone objects are created in reverse order, while Look expects the listed order, so bones
        // must be found by name rather than by child position.
        for (int i = names.Length - 1; i >= 0; i--) new GameObject(names[i]).transform.parent = root.transform;
        T c = root.AddComponent<T>();
        c.m_modelType = type;
        c.m_boneRoot = root.transform;
        c.m_partSlots = Array.ConvertAll(parts.Split(' '), p =>
        {
            GameObject g = new GameObject(p);
            g.transform.parent = root.transform;
            // Each slot's part is parsed from its name, and the slot gets its own
            // SkinnedMeshRenderer child.
            return new BaseCustomization.PartSlot { m_part = Enum.Parse<EPart>(p), m_renderer = g.AddComponent<SkinnedMeshRenderer>() };
        });
        return c;
    }

    static S Scene<S>() where S : CustomizeSerialization
    {
        GameObject go = new GameObject("Customize");
        // The object stays inactive while both models are assigned, so the serialization
        // component's start-up code sees them once activated.
        go.SetActive(false);
        S s = go.AddComponent<S>();
        s.m_characterCustomization = Model<CharacterCustomization>(EModelType.MALE, "HEAD BODY LEGS", "Hips,Spine,Head");
        s.m_bikeCustomization = Model<BikeCustomization>(EModelType.BIKE, "FRAME WHEELS", "Frame,FrontWheel,RearWheel");
        go.SetActive(true);
        return s;
    }

    // Mesh names of all five slots; each slot's material and bones must match its element.
    static string Look(CustomizeSerialization s)
    {
        List<string> meshes = new List<string>();
        foreach (BaseCustomization c in new BaseCustomization[] { s.m_characterCustomization, s.m_bikeCustomization })
            foreach (BaseCustomization.PartSlot slot in c.m_partSlots)
            {
                SkinnedMeshRenderer r = (SkinnedMeshRenderer)slot.m_renderer;
                // Each element's mesh and material share a name, which tells whether the slot was
                // updated as a whole.
                Assert.Equal(r.sharedMesh.name, r.sharedMaterial.name);
                Assert.Equal(c is BikeCustomization ? "Frame,FrontWheel,RearWheel" : "Hips,Spine,Head", string.Join(",", Array.ConvertAll(r.bones, b => b.name)));
                meshes.Add(r.sharedMesh.name);
            }
        return string.Join(" ", meshes);
    }

    [Fact]
    public void CatalogueBuildsTablesAndRejectsRepeatedIDs()
    {
        EngineHost.Reset();
        CustomizeAssetCollection c = new CustomizeAssetCollection();
        // Colour order follows the catalogue; Black is the free default for SECONDARY.
        Assert.Equal(new[] { "White", "Black", "Red", "Blue" }, c.m_availableColor.ConvertAll(x => x.m_id));
        Assert.Equal("Black", c.m_defaultFreeColorInfo[EColorMask.SECONDARY].m_id);
        Assert.Equal(new[] { "Basic", "Pro" }, c.m_customSetDict.Keys);
        Assert.Equal(7, c.m_newPartInfoDict.Count);
        Assert.Equal(11, c.m_customElementDict.Count);
        Assert.Equal(EPart.FRAME, c.m_customElementDict["ProFrameBIKE"].m_part);
        // A mixed mask such as HEAD|FRAME still counts as a humanoid part.
        Assert.True(c.IsHumanoidPart(EPart.HEAD | EPart.FRAME) && c.IsBikePart(EPart.WHEELS) && c.IsHumanoidModel(EModelType.FEMALE) && c.IsBikeModel(EModelType.BIKE));
        Assert.False(c.IsHumanoidPart(EPart.WHEELS) || c.IsBikePart(EPart.LEGS) || c.IsHumanoidModel(EModelType.BIKE) || c.IsBikeModel(EModelType.MALE));
        Assert.Equal(new[] { "Speed", "Grip" }, Array.ConvertAll(c.GetObjectUpgradeInfoListByFrame("BasicFrame"), u => u.m_upgradeName));
        // An unknown frame gives an empty upgrade list rather than null.
        Assert.Empty(c.GetObjectUpgradeInfoListByFrame("NoFrame"));

        CustomizationInfo info = (CustomizationInfo)Resources.Load("Customization/CustomizationInfo", typeof(CustomizationInfo));
        // The loaded CustomizationInfo is edited in place to repeat its second set, so building a
        // new collection hits the repeated ID and throws.
        info.m_customizationSetInfoes = new[] { info.m_customizationSetInfoes[0], info.m_customizationSetInfoes[1], info.m_customizationSetInfoes[1] };
        Assert.Throws<ArgumentException>(() => new CustomizeAssetCollection());
    }

    [Fact]
    public void SavedLookIsAppliedOnlyWhenOwned()
    {
        using (BackendServer server = TestSupport.StartBackend(Users))
        {
            CustomizeSerialization s = Scene<CustomizeSerialization>();
            // Before login the scene shows the default basic look.
            Assert.Equal(Basic, Look(s));
            PlayerProfile p = TestSupport.LogIn("1");
            // User 1 owns every piece of the saved look, so logging in applies it.
            Assert.Equal(Pro, Look(s));
            // The Red colour applied to the head material has 220 in its red channel.
            Assert.Equal(220, ((Color32)s.m_characterCustomization.m_partSlots[0].m_renderer.sharedMaterial.color).r);
            // A scene made after login picks up the look at once, with nothing to wait for.
            Assert.Equal(Pro, Look(Scene<CustomizeSerialization>()));
            // a load without the skin set does not re-apply; one with both parts does
            s.SetToDefaultSkin();
            p.Load(p, EProfileAWSDataFlag.CHARACTER_INFO);
            TestSupport.RunUntil(() => p.m_loadingStatus == EProfileLoadingFlag.DONE);
            // Only the character info was reloaded, so the reset to the default skin stays.
            Assert.Equal(Basic, Look(s));
            p.Load(p, EProfileAWSDataFlag.CHARACTER_INFO | EProfileAWSDataFlag.ESKIN_SET);
            TestSupport.RunUntil(() => p.m_loadingStatus == EProfileLoadingFlag.DONE);
            Assert.Equal(Pro, Look(s));
            p.LogOut();
            Assert.Equal(Basic, Look(s));
            TestSupport.LogIn("2");
            // User 2 lacks ProHead, so none of the look is applied, yet the current character name
            // Ann is still taken.
            Assert.Equal(Basic, Look(s));
            Assert.Equal("Ann", s.m_characterCustomization.m_characterName);
        }
    }

    [Fact]
    public void SaveStoresOnlyAValidOwnedPair()
    {
        using (BackendServer server = TestSupport.StartBackend(Users))
        {
            CustomizeSerialization s = Scene<CustomizeSerialization>();
            PlayerProfile p = TestSupport.LogIn("1");
            Dictionary<EModelCategory, CustomSerializeInfo> look = s.GetModelCharacterSerializeInfo();
            // Three rejected saves: one with only the BIKE category, one with an unowned Blue
            // primary colour, and one with a frame element in the wheels slot.
            s.SaveCustomizeInfoToProfile("Bob", new Dictionary<EModelCategory, CustomSerializeInfo> { { EModelCategory.BIKE, look[EModelCategory.BIKE] } }, p);
            look[EModelCategory.HUMANOID].m_colors[EColorMask.PRIMARY] = "Blue";
            s.SaveCustomizeInfoToProfile("Bob", look, p);
            look = s.GetModelCharacterSerializeInfo();
            look[EModelCategory.BIKE].m_elements[EPart.WHEELS] = "ProFrameBIKE";
            s.SaveCustomizeInfoToProfile("Bob", look, p);
            // After the rejected saves the profile still names Ann as current.
            Assert.Equal("Ann", p.m_currentCharacter);

            s.SaveCustomizeInfoToProfile("Bob", s.GetModelCharacterSerializeInfo(), p);
            // A full valid look is saved asynchronously, so the test waits for the server's
            // document to show Bob.
            TestSupport.RunUntil(() => server.GetDocument("1").Contains("\"currentCharacter\":\"Bob\""));
            Assert.Contains("\"Bob\":{\"BIKE\":{\"modelType\":\"BIKE\",\"elements\":{\"FRAME\":\"ProFrameBIKE\"", server.GetDocument("1"));
        }
    }

    [Fact]
    public void FriendLookShowsOnceLoaded()
    {
        using (BackendServer server = TestSupport.StartBackend(Users))
        {
            PlayerProfile p = TestSupport.LogIn("2");
            FriendCustomizationSerialization f = Scene<FriendCustomizationSerialization>();
            f.SetPlayerUserID("3");
            // The friend view keeps the basic look until user 3's data arrives.
            Assert.Equal(Basic, Look(f));
            // A friend's look is shown without any ownership check, even though user 3 owns
            // nothing.
            TestSupport.RunUntil(() => Look(f) == Pro);
            FriendCustomizationSerialization again = Scene<FriendCustomizationSerialization>();
            again.SetPlayerUserID("3");
            // A second view of the same user shows the look at once, from data already loaded.
            Assert.Equal(Pro, Look(again));
            // another view's load of another user (9 has no look) changes only that view
            again.SetPlayerUserID("9");
            TestSupport.RunUntil(() => ApplicationFactory.GetProfileManager().IsProfileDataReady("9", EProfileAWSDataFlag.CHARACTER_INFO));
            Assert.Equal(Basic, Look(again));
            Assert.Equal(Pro, Look(f));
            // a scene load destroys the friend views; logging out then calls none of them
            EngineHost.LoadScene("GameScene");
            p.LogOut();
        }
    }

    [Fact]
    public void BikePartGoodsAndOwnershipCheck()
    {
        EngineHost.Reset();
        VirtualEconomicManager vm = ApplicationFactory.GetVirtualEconomicManager();
        VirtualGoodBikePart frame = (VirtualGoodBikePart)vm.m_partGoods.Find(g => g.m_id == "ProFrame");
        PartCustomElement element = vm.m_customizeAssetCollection.m_customElementDict["ProFrameBIKE"];
        // Icon and key exist only for the BIKE model type; humanoid types give null.
        Assert.Same(element.m_icon, frame.GetElementIcon(EModelType.BIKE));
        Assert.Equal("ProFrameBIKE", frame.GetElementKey(EModelType.BIKE));
        Assert.Null(frame.GetElementKey(EModelType.MALE) ?? (object)frame.GetElementIcon(EModelType.FEMALE));
        Assert.True(frame.HaveElement("ProFrameBIKE") && !frame.HaveElement("BasicFrameBIKE"));
        // ProHead is a humanoid part, so its good is not a bike-part good.
        Assert.IsNotType<VirtualGoodBikePart>(vm.m_partGoods.Find(g => g.m_id == "ProHead"));
        Assert.Equal(200, vm.m_colorGoods.Find(g => g.m_id == "Red").m_price);

        CustomSerializeInfo look = new CustomSerializeInfo { m_modelType = EModelType.BIKE };
        look.m_elements[EPart.FRAME] = "ProFrameBIKE";
        look.m_colors[EColorMask.PRIMARY] = "White";
        // The frame is not yet in the skin set, so validation fails; White passes without being
        // owned.
        Assert.False(vm.ValidateCustomSerializeInfo(look));
        ApplicationFactory.GetLocalPlayerProfile().m_skinSet.Add("ProFrame");
        Assert.True(vm.ValidateCustomSerializeInfo(look));
        look.m_colors[EColorMask.SECONDARY] = "Red";
        // Adding an unowned Red secondary colour makes the look invalid again.
        Assert.False(vm.ValidateCustomSerializeInfo(look));
    }
}
