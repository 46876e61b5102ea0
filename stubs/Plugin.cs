// 替身：代替游戏的 mod 接口 TaiwuModdingLib，只有本 mod 用到的部分
using System;
using HarmonyLib;
namespace TaiwuModdingLib.Core.Plugin
{
    public class PluginConfig : Attribute
    {
        public PluginConfig(string pluginName, string creatorId, string pluginVersion)
        {
        }
    }
    public abstract class TaiwuRemakeHarmonyPlugin
    {
        //游戏加载 mod 时给出
        public string ModIdStr;
        public Harmony HarmonyInstance;
        public virtual void Initialize()
        {
        }
        public virtual void OnModSettingUpdate()
        {
        }
    }
}
