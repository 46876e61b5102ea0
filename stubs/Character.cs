// 替身：代替游戏后端的角色，只有本 mod 和示例用到的部分
using System;
using System.Collections.Generic;
namespace GameData.Domains.Character
{
    public class Character
    {
        private readonly int _id;
        private readonly short _templateId;
        private readonly List<short> _featureIds = new List<short>();
        public Character(int id, short templateId)
        {
            _id = id;
            _templateId = templateId;
        }
        public int GetId()
        {
            return _id;
        }
        public short GetTemplateId()
        {
            return _templateId;
        }
        public List<short> GetFeatureIds()
        {
            return _featureIds;
        }
        //基础特质组 0,2,…,18：优性特质 id 即组 id，劣性为组 id+1
        public void GenerateRandomBasicFeatures(Random random, Dictionary<short, short> featureGroup2Id, bool isProtagonist = false, bool allGoodBasicFeatures = false)
        {
            int count = allGoodBasicFeatures ? 5 : random.Next(isProtagonist ? 6 : 4);
            var groups = new List<short>();
            for (short g = 0; g < 20; g += 2)
            {
                if (!featureGroup2Id.ContainsKey(g))
                {
                    groups.Add(g);
                }
            }
            for (int i = 0; i < count && groups.Count > 0; i++)
            {
                int k = random.Next(groups.Count);
                short g = groups[k];
                groups.RemoveAt(k);
                featureGroup2Id[g] = (short)(allGoodBasicFeatures || random.Next(2) == 0 ? g : g + 1);
            }
        }
        //开局：每种开局送主角一个特质，只有世界树开局的基础特质全是优性
        private static readonly short[] OpeningFeatureIds = { 200, 202, 204 };
        private const sbyte WorldTreeOpening = 0;
        //创建界面的特质点数
        private const int CreationPoints = 3;
        //主角的特质：开局送的，创建界面选的（特质 → 点数，劣性特质点数为负；基础特质、点数不够的、同组已有的不要），加上随机基础特质
        public void OfflineCreateProtagonistRandomFeatures(Random random, sbyte openingId, Dictionary<short, sbyte> pickedFeatureCosts)
        {
            bool allGoodBasicFeatures = openingId == WorldTreeOpening;
            short openingFeatureId = OpeningFeatureIds[openingId];
            var featureGroup2Id = new Dictionary<short, short> { [(short)(openingFeatureId & ~1)] = openingFeatureId };
            int points = CreationPoints;
            foreach (var (featureId, cost) in pickedFeatureCosts)
            {
                if (featureId >= 20 && cost <= points && featureGroup2Id.TryAdd((short)(featureId & ~1), featureId))
                {
                    points -= cost;
                }
            }
            GenerateRandomBasicFeatures(random, featureGroup2Id, true, allGoodBasicFeatures);
            _featureIds.Clear();
            _featureIds.AddRange(featureGroup2Id.Values);
            _featureIds.Sort();
        }
    }
}
