// 示例：替游戏加载 FeaturesMOD，开新档建角色，打印各角色的特质
using System;
using System.Collections.Generic;
using System.Linq;
using CallaTra;
using GameData.Domains;
using GameData.Domains.Character;
using HarmonyLib;

// Parses key=value arguments into a settings dictionary stored under the mod id, then initializes
// FeaturesMOD with a Harmony instance of that id. It builds a Taiwu through the creation path and
// records its id, then builds two characters through the basic-feature path. All three share one
// Random, and each character's feature ids are printed.
const string modId = "FeaturesMOD";
//命令行上的设置：键=值，true/false 或整数
var settings = new Dictionary<string, object>();
foreach (var arg in args)
{
    var pair = arg.Split('=');
    // "qiCai=true" stores the bool true and "num=7" stores the int 7. Any other value makes
    // int.Parse throw, and a repeated key keeps its last value.
    settings[pair[0]] = bool.TryParse(pair[1], out var b) ? b : int.Parse(pair[1]);
}
DomainManager.Mod.Settings[modId] = settings;
new FeaturesMOD { ModIdStr = modId, HarmonyInstance = new Harmony(modId) }.Initialize();

var random = new Random();
//新开一局：建太吾时 GetTaiwuCharId() 还是 -1，开局 1，创建界面选了特质 210
var taiwu = new Character(1, 1);
taiwu.OfflineCreateProtagonistRandomFeatures(random, 1, new Dictionary<short, sbyte> { [210] = 1 });
DomainManager.Taiwu.SetTaiwuCharId(taiwu.GetId());
Print("taiwu", taiwu, taiwu.GetFeatureIds());
//太吾之后像主角一样建的密友，再建一个当普通角色的幻月（模板 466）
var friend = new Character(2, 2);
// With isProtagonist true the stub draws up to five basic features (random.Next(6)); huanYue
// below, drawn as non-protagonist, gets at most three (random.Next(4)).
Print("closeFriend", friend, BasicFeatures(friend, true));
var huanYue = new Character(3, 466);
Print("huanYue", huanYue, BasicFeatures(huanYue, false));

IEnumerable<short> BasicFeatures(Character character, bool isProtagonist)
{
    var featureGroup2Id = new Dictionary<short, short>();
    character.GenerateRandomBasicFeatures(random, featureGroup2Id, isProtagonist);
    return featureGroup2Id.Values.Order();
}
void Print(string what, Character character, IEnumerable<short> featureIds)
{
    Console.WriteLine($"{what} id={character.GetId()} template={character.GetTemplateId()} features={string.Join(",", featureIds)}");
}
