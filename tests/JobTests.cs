/*
 * xUnit tests that load FeaturesMOD the way the example does. Each test then checks feature ids,
 * either on a freshly created Taiwu (NewTaiwu) or on characters given basic features directly
 * (Make). The mod's flags, the Harmony patches and the domain state are static and outlive each
 * test instance, so Dispose restores them after every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CallaTra;
using GameData.Domains;
using GameData.Domains.Character;
using HarmonyLib;
using Xunit;

//同一个类里的测试一个一个跑
public class JobTests : IDisposable
{
    const string ModId = "FeaturesMOD";
    static readonly short[] Chosen = { 37, 139, 145, 157, 79 };
    readonly Random random = new Random();
    /// <summary>
    /// Load merges into this one dictionary, so a later Load in the same test keeps earlier keys.
    /// In HuanYueGetsProtagonistFeatures, the second Load still has qiCai, onlyGood and num=7.
    /// </summary>
    readonly Dictionary<string, object> settings = new Dictionary<string, object>();

    //照示例接上 mod：设置存在 mod id 下，建插件并 Initialize
    FeaturesMOD Load(params (string key, object value)[] pairs)
    {
        foreach (var (key, value) in pairs)
        {
            settings[key] = value;
        }
        DomainManager.Mod.Settings[ModId] = settings;
        var mod = new FeaturesMOD { ModIdStr = ModId, HarmonyInstance = new Harmony(ModId) };
        mod.Initialize();
        return mod;
    }
    List<short> NewTaiwu()
    {
        var taiwu = new Character(1, 1);
        // Opening 1 with no picks means the stub itself adds only feature 202 plus random basic
        // features. Any ticked feature found here must come from the mod.
        taiwu.OfflineCreateProtagonistRandomFeatures(random, 1, new Dictionary<short, sbyte>());
        DomainManager.Taiwu.SetTaiwuCharId(taiwu.GetId());
        return taiwu.GetFeatureIds();
    }
    List<short> Make(short templateId, bool isProtagonist)
    {
        var featureGroup2Id = new Dictionary<short, short>();
        new Character(2, templateId).GenerateRandomBasicFeatures(random, featureGroup2Id, isProtagonist);
        // The order of dictionary values is not defined, so callers only test membership.
        return featureGroup2Id.Values.ToList();
    }
    //基础特质是 0～19，偶数为优性
    static List<short> Basic(List<short> featureIds) => featureIds.Where(id => id < 20).ToList();

    public void Dispose()
    {
        // UnpatchAll with an id removes every patch registered under that id, including patches
        // applied through the instance created in Load.
        new Harmony(ModId).UnpatchAll(ModId);
        FeaturesMOD.onlyGoodFeature_ = false;
        FeaturesMOD.closeFri_ = false;
        FeaturesMOD.huanYue_ = false;
        FeaturesMOD.choosedFeatures_.Clear();
        FeaturesMOD.featureNum_ = 5;
        DomainManager.Mod.Settings.Clear();
        // Setting the id back to -1 makes the next test's characters start out as created before
        // any Taiwu.
        DomainManager.Taiwu.SetTaiwuCharId(-1);
    }

    [Fact]
    public void SettingUpdateAddsTickedFeature()
    {
        var mod = Load();
        settings["qiCai"] = true;
        mod.OnModSettingUpdate();
        Assert.Contains((short)37, NewTaiwu());
    }

    [Fact]
    public void ChosenFeaturesOnlyForNewTaiwu()
    {
        Load(("qiCai", true), ("taiHe", true), ("gaoShi", true), ("tingTing", true), ("xianTian", true));
        Assert.Empty(Make(2, false).Intersect(Chosen));
        // Assert.Subset takes the superset first, so this checks that all five Chosen ids appear
        // on the Taiwu.
        Assert.Subset(NewTaiwu().ToHashSet(), Chosen.ToHashSet());
        Assert.Empty(Make(2, true).Intersect(Chosen));
    }

    [Fact]
    public void OnlyGoodAndNum()
    {
        Load(("onlyGood", true), ("num", 7));
        var basic = Basic(NewTaiwu());
        // Without the mod the stub gives at most five basic features (5 when all good, else
        // random.Next(6)), so seven can only come from the num setting.
        Assert.Equal(7, basic.Count);
        Assert.All(basic, id => Assert.Equal(0, id % 2));
    }

    [Fact]
    public void CloseFriendGetsTicked()
    {
        Load(("closeFri", true), ("qiCai", true));
        NewTaiwu();
        Assert.Contains((short)37, Make(2, true));
    }

    [Fact]
    public void HuanYueGetsProtagonistFeatures()
    {
        Load(("qiCai", true), ("onlyGood", true), ("num", 7));
        var plain = Make(466, false);
        Assert.DoesNotContain((short)37, plain);
        // A non-protagonist draws random.Next(4), at most 3 basic features, so fewer than 7 is
        // expected before huanYue is ticked.
        Assert.True(Basic(plain).Count < 7);
        Load(("huanYue", true));
        var huanYue = Make(466, false);
        Assert.Contains((short)37, huanYue);
        Assert.Equal(7, Basic(huanYue).Count);
        Assert.All(Basic(huanYue), id => Assert.Equal(0, id % 2));
    }
}
