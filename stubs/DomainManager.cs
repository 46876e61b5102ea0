// 替身：代替游戏后端的 DomainManager，只有本 mod 和示例用到的部分
using System.Collections.Generic;
namespace GameData.Domains
{
    public static class DomainManager
    {
        public static readonly ModDomain Mod = new ModDomain();
        public static readonly TaiwuDomain Taiwu = new TaiwuDomain();
    }
    public class ModDomain
    {
        //mod id → 设置键 → 值
        public readonly Dictionary<string, Dictionary<string, object>> Settings = new Dictionary<string, Dictionary<string, object>>();
        //没有这个设置时 value 不变
        public void GetSetting<T>(string modIdStr, string key, ref T value)
        {
            if (Settings.TryGetValue(modIdStr, out var settings) && settings.TryGetValue(key, out var v))
            {
                value = (T)v;
            }
        }
    }
    public class TaiwuDomain
    {
        //游戏建好太吾之前是 -1
        private int _taiwuCharId = -1;
        public int GetTaiwuCharId()
        {
            return _taiwuCharId;
        }
        public void SetTaiwuCharId(int charId)
        {
            _taiwuCharId = charId;
        }
    }
}
