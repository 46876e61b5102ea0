/*
 * Reads the mod's settings into static fields and then attaches Harmony patches to the game's
 * character feature generation. Depending on the settings, characters that count as protagonists
 * can receive chosen feature pairs, only good basic features, or a different feature count.
 * OnModSettingUpdate fills the static fields first, then patches methods of Character. The nested
 * Patch class holds the transpilers, prefix and postfix. They keep no state of their own and read
 * only the statics set beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameData.Domains;
using System.Reflection;
using System.Reflection.Emit;
using HarmonyLib;
using TaiwuModdingLib.Core.Plugin;
using GameData.Domains.Character;
namespace CallaTra
{
    //modconfig,前面的ID和你的文件夹名字要匹配
    [PluginConfig("FeaturesMOD", "Welrerel", "0.2")]

    public class FeaturesMOD : TaiwuRemakeHarmonyPlugin
    {
        //MOD开关的设计，新建几个变量肯定是不行的……而且我也并不知道这东西对读档什么的有什么影响……所以我选择使用读档进行初始化
        //下面这些东西是允许修改的
        //设定一个只有优性特质总开关，因为只有世界树用的文案有用优性特质作为固定设定。暂时保留，考虑到迭代这玩意能修改的文案一只在变得越来越少，面临淘汰
        public static bool onlyGoodFeature_ = false;
        //设定一个角色界面显示是否敌对（截至目前文案带阴阳怪气）或仇敌可以获得下面的特质。
        public static bool closeFri_ = false;
        //设定一个允许模板ID为466的角色获得下面的特质的开关
        public static bool huanYue_ = false;
        //选特质的ID以及其对应的优性或劣性版本，由设置进行填充。需要注意优劣的对应关系和UID的规定。
        public static Dictionary<short, short> choosedFeatures_ = new Dictionary<short, short>();
        //设定生成的个数
        public static int featureNum_ = 5;
        public static void Log(string str)
        {
        }
        /// <summary>
        /// Settings are applied at load time through the same method that handles later setting
        /// changes, so startup and edits share one path.
        /// </summary>
        public override void Initialize()
        {
            OnModSettingUpdate();

        }
        public override void OnModSettingUpdate()
        {
            DomainManager.Mod.GetSetting(ModIdStr, "onlyGood", ref onlyGoodFeature_);
            DomainManager.Mod.GetSetting(ModIdStr, "num", ref featureNum_);
            //由于展示在游戏内的按钮不能直接改成自定义类型，于是只能绕一下
            bool qiCai = false;
            bool taiHe = false;
            bool gaoShi = false;
            bool tingTing = false;
            bool xianTian = false;
            // The toggles are read into locals and then turned into entries of choosedFeatures_,
            // one group-to-feature pair per enabled toggle; for example, qiCai and taiHe both on
            // give {36:37, 138:139}.
            DomainManager.Mod.GetSetting(ModIdStr, "qiCai", ref qiCai);
            DomainManager.Mod.GetSetting(ModIdStr, "taiHe", ref taiHe);
            DomainManager.Mod.GetSetting(ModIdStr, "gaoShi", ref gaoShi);
            DomainManager.Mod.GetSetting(ModIdStr, "tingTing", ref tingTing);
            DomainManager.Mod.GetSetting(ModIdStr, "xianTian", ref xianTian);
            DomainManager.Mod.GetSetting(ModIdStr, "closeFri", ref closeFri_);
            DomainManager.Mod.GetSetting(ModIdStr, "huanYue", ref huanYue_);
            Log("closeFri:" + closeFri_.ToString());
            //通过这些变量与代码中定义的特质组进行绑定
            if (qiCai)
            {
                // Assigning by key means an enabled toggle that is read again rewrites its own
                // entry instead of adding a second one.
                choosedFeatures_[36] = 37;//qc
            }
            if (taiHe)
            {
                choosedFeatures_[138] = 139;//th
            }
            if (gaoShi)
            {
                choosedFeatures_[144] = 145;//gs
            }
            if (tingTing)
            {
                choosedFeatures_[156] = 157;//tt
            }
            if (xianTian)
            {
                choosedFeatures_[78] = 79;//xt
            }
            // Two patches are needed for this option: one transpiles the protagonist feature
            // routine, and the other rewrites the count used by the basic feature generator.
            if (onlyGoodFeature_)
            {
                //中途补的patch，做法是补了一个调用基本特质生成函数的判断
                MethodInfo originalProAllGoodFea = AccessTools.FirstMethod(typeof(Character), it => it.Name.Contains("OfflineCreateProtagonistRandomFeatures"));
                // AccessTools.FirstMethod returns the first method of Character whose name
                // contains the given text, so which method gets patched depends on Character's
                // method names.
                MethodInfo transpilerProAllGoodFea = typeof(Patch).GetMethod("ProAllGoodFea");
                HarmonyInstance.Patch(
                    original: originalProAllGoodFea,
                    prefix: null,
                    postfix: null,
                     transpiler: new HarmonyMethod(transpilerProAllGoodFea),
                    finalizer: null
                    );
                MethodInfo originalGenerateRandomBasicFeatures = AccessTools.FirstMethod(typeof(Character), it => it.Name.Contains("GenerateRandomBasicFeatures"));
                MethodInfo transpilerChangeNum = typeof(Patch).GetMethod("ChangeNum");
                HarmonyInstance.Patch(
                    original: originalGenerateRandomBasicFeatures,
                    prefix: null,
                    postfix: null,
                    transpiler: new HarmonyMethod(transpilerChangeNum),
                    finalizer: null
                    );
            }
            // The prefix is attached only while huanYue_ is on.
            if (huanYue_)
            {
                MethodInfo originalGenerateRandomBasicFeatures = AccessTools.FirstMethod(typeof(Character), it => it.Name.Contains("GenerateRandomBasicFeatures"));
                MethodInfo prefixHuanYue = typeof(Patch).GetMethod("HuanYuePreFix");
                HarmonyInstance.Patch(
                    original: originalGenerateRandomBasicFeatures,
                    prefix: new HarmonyMethod(prefixHuanYue),
                    postfix: null,
                    transpiler: null,
                    finalizer: null
                    );
            }
            // The postfix is attached only when at least one feature pair was chosen, since
            // AddCustom would have nothing to write otherwise.
            if (choosedFeatures_.Count > 0)
            {

                MethodInfo originalGenerateRandomBasicFeatures = AccessTools.FirstMethod(typeof(Character), it => it.Name.Contains("GenerateRandomBasicFeatures"));
                MethodInfo postfixAddCustom = typeof(Patch).GetMethod("AddCustom");
                HarmonyInstance.Patch(
                    original: originalGenerateRandomBasicFeatures,
                    prefix: null,
                    postfix: new HarmonyMethod(postfixAddCustom),
                    transpiler: null,
                    finalizer: null
                    );
            }

        }
        //自用指针
        public class Patch
        {
            /// <summary>
            /// Changes only the opcode of the instruction at index 66 to a push of constant 1,
            /// leaving its operand and every other instruction untouched; the effect depends on the
            /// target method keeping that instruction at that position.
            /// </summary>
            public static IEnumerable<CodeInstruction> ProAllGoodFea(IEnumerable<CodeInstruction> instructions)
            {
                var insList = instructions.ToList();
                insList[66].opcode = OpCodes.Ldc_I4_1;//int gender == 1,为了兼容立绘插件
                return insList;
            }
            /// <summary>
            /// Before the generator runs, characters with template ID 466 have two arguments
            /// rewritten: they are marked as protagonist, and the all-good flag follows the
            /// onlyGood setting. Every other character passes through unchanged.
            /// </summary>
            public static void HuanYuePreFix(Character __instance, ref bool isProtagonist, ref bool allGoodBasicFeatures)
            {
                if(__instance.GetTemplateId() == 466)
                {
                    isProtagonist = true;
                    allGoodBasicFeatures = onlyGoodFeature_;
                }
               
            }
            /// <summary>
            /// Runs after the generator has filled featureGroup2Id and overwrites the entries for
            /// the chosen groups, so each chosen group ends with the configured feature whatever
            /// was rolled; groups not in choosedFeatures_ keep their generated value.
            /// </summary>
            public static void AddCustom(Character __instance, ref Dictionary<short, short> featureGroup2Id, bool isProtagonist)
            {
                if (isProtagonist == false)
                {
                    return;
                }
                Log(__instance.GetTemplateId().ToString());
                Log(__instance.GetId().ToString());
                Log(DomainManager.Taiwu.GetTaiwuCharId().ToString());
                // Exactly one branch lets the method go on: template 466 with huanYue_ on, any
                // other template with closeFri_ on, or a Taiwu character id of -1. For example, a
                // non-466 character with closeFri_ off while the Taiwu id is set falls to the
                // final else and is left unchanged.
                if  (__instance.GetTemplateId() == 466 && huanYue_ == true)
                {
                    Log("huanYue");
                }
                else if (__instance.GetTemplateId() != 466 && closeFri_ == true)
                {
                    Log("closeFri");
                }
                else if (DomainManager.Taiwu.GetTaiwuCharId() == -1)
                {
                    Log("taiwu");
                }
                else
                {
                    return;
                }
                foreach (var feature in choosedFeatures_)
                {
                    featureGroup2Id[feature.Key] = feature.Value;
                }
            }

            /// <summary>
            /// Turns the instruction at index 10 into a short-form constant load whose operand is
            /// featureNum_. The count is fixed into the patched method when this transpiler runs,
            /// so a later change to featureNum_ takes effect only once the method is patched again.
            /// </summary>
            public static IEnumerable<CodeInstruction> ChangeNum(IEnumerable<CodeInstruction> instructions)
            {
                var insList = instructions.ToList();
                insList[10].opcode = OpCodes.Ldc_I4_S;
                insList[10].operand = featureNum_;//特质个数最好别超过5，不然反而导致特质画不下去……设置10，实测可以生成8个，然后游戏崩溃
                return insList;
            }
        }
    }
}
