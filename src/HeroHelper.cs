/*
 * Computes a hero's combat attributes by pouring many stat sources into one map keyed by attribute
 * id, then folding the map into hp, damage and two defense values. Each source method parses
 * delimited strings from XmlModel config rows and from GlobalModel state, and adds only to keys
 * the map already holds, so the caller's choice of initial keys decides which attributes count.
 * CalculateAttribute caches its results per htid. InvalidateAttributeCache removes an entry and,
 * through a flag, schedules at most one delayed power refresh at a time. The rest covers exp and
 * level math, union (bond) activation checks, awake skill lists and whether a hero can relive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All members are static, so the cache, the model reference and the update flag are shared across
/// every caller.
/// </summary>
public class HeroHelper
{
    /// <summary>
    /// Fetched lazily by GetGlobalModel and set back to null by InvalidateCache, so the next access
    /// fetches the model again.
    /// </summary>
    private static GlobalModel mGlobalModel;

    /// <summary>
    /// Keyed by htid. Only CalculateAttribute fills it, and only for a nonzero htid.
    /// InvalidateAttributeCache removes single entries and InvalidateCache empties it.
    /// </summary>
    private static Dictionary<int, AttributeValue> mAttributeCache = new Dictionary<int, AttributeValue>();

    /// <summary>
    /// True while a delayed DoUpdatePower call is pending. Further invalidations in that window
    /// drop their cache entries but do not schedule a second call.
    /// </summary>
    private static bool mUpdating = false;


    private static GlobalModel GetGlobalModel()
    {
        if (mGlobalModel == null)
        {
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
        }

        return mGlobalModel;
    }

    /// <summary>
    /// Resets all shared state. A delayed call that is already scheduled is not cancelled here.
    /// Because the flag is cleared, the next invalidation can schedule another call while the first
    /// is still pending.
    /// </summary>
    public static void InvalidateCache()
    {
        mUpdating = false;
        mGlobalModel = null;
        mAttributeCache.Clear();
    }

    /// <summary>
    /// Debounced: the first call schedules DoUpdatePower after a 0.5f delay, and later calls in
    /// that window only remove their cache entry. For example, three heroes invalidated back to
    /// back give three removed entries and a single power update.
    /// </summary>
    public static void InvalidateAttributeCache(int htid)
    {
        if (!mUpdating)
        {
            mUpdating = true;
            UpdateManager.GetInstance().DelayCall(() =>
            {
                // The flag is cleared before the update runs, so an invalidation raised during
                // DoUpdatePower can schedule a new call.
                mUpdating = false;
                GlobalModel globalModel = GetGlobalModel();
                globalModel.DoUpdatePower();
            }, 0.5f);
        }

        // The removal happens whether or not an update was scheduled, so the next
        // CalculateAttribute for this htid always recomputes.
        if (mAttributeCache.ContainsKey(htid))
        {
            mAttributeCache.Remove(htid);
        }
    }

    // 清除上阵佣兵属性缓存
    public static void InvalidateLineupHeroAttrbuteCache()
    {
        // Every lineup hero goes through the debounced path, so only the first of them can
        // schedule the power update.
        List<HeroValue> heros = GetGlobalModel().GetLineupHeroes();
        for (int i = 0; i < heros.Count; i++)
        {
            InvalidateAttributeCache(heros[i].htid);
        }
    }

    /// <summary>
    /// The total is current exp plus value_exp plus the cost of every level already passed, lv[0]
    /// through lv[hero_level-2]. Example: level 3, exp 10, value_exp 5, lv[0]=20, lv[1]=40 gives
    /// 10+5+20+40 = 75. A level-1 hero skips the loop.
    /// </summary>
    public static int CalculateExperience(HeroValue hero)
    {
        XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
        // With no level table, only value_exp is returned and the hero's own exp is ignored.
        if (xmlHero.level_exp == 0)
        {
            return xmlHero.value_exp;
        }

        XmlHeroLevelUp xmlHeroLevelUp = XmlModel.Get<XmlHeroLevelUp>(xmlHero.level_exp);
        int totalValue = hero.exp + xmlHero.value_exp;
        for (int i = 2; i <= hero.hero_level; i++)
        {
            totalValue = totalValue + xmlHeroLevelUp.lv[i - 2];
        }

        return totalValue;
    }

    /// <summary>
    /// This counts how many levels the added exp buys. lv[n-1] is the cost of leaving level n, and
    /// costs accumulate. For example, a level-2 hero with 50 exp gains 30; lv[1]=60 is met (80
    /// &gt;= 60), so the next need is 60 + lv[2]. If lv[2]=100, then 160 &gt; 80 and the result is
    /// 1. The count stops at the end of the level table.
    /// </summary>
    public static int CalculateLevelIncrease(HeroValue hero, int exp)
    {
        XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
        XmlHeroLevelUp xmlHeroLevelUp = XmlModel.Get<XmlHeroLevelUp>(xmlHero.level_exp);
        int currentExp = hero.exp + exp;
        // hero_level is used as a 1-based index into lv, so it is expected to lie between 1 and
        // lv.Length.
        int needExp = xmlHeroLevelUp.lv[hero.hero_level - 1];
        int result = 0;
        while (currentExp >= needExp)
        {
            result += 1;
            // Checked after counting, so reaching the last table entry still counts one level and
            // then stops without reading past the array.
            if (hero.hero_level + result - 1 >= xmlHeroLevelUp.lv.Length)
            {
                break;
            }
            needExp += xmlHeroLevelUp.lv[hero.hero_level + result - 1];
        }

        return result;
    }

    /// <summary>
    /// Cache hits return the stored result without recomputing. On a miss, every source adds into a
    /// fresh map and the map is folded into an AttributeValue. The same source sequence is repeated
    /// in CalculateAwakeAttribute, CalculateLevelupAttribute and CalculateAllAttribute, so a new
    /// source must be added to each of them.
    /// </summary>
    public static AttributeValue CalculateAttribute(HeroValue hero)
    {
        if (mAttributeCache.ContainsKey(hero.htid))
        {
            return mAttributeCache[hero.htid];
        }

        // Only these ten keys can receive bonuses. The guarded sources skip any other key, and the
        // base, equip and dress sources write 1, 2, 6 and 7 directly, so those keys must be
        // present.
        Dictionary<int, float> numericMap = new Dictionary<int, float>();
        numericMap.Add(1, 0);
        numericMap.Add(2, 0);
        numericMap.Add(5, 0);
        numericMap.Add(6, 0);
        numericMap.Add(7, 0);
        numericMap.Add(11, 0);
        numericMap.Add(12, 0);
        numericMap.Add(15, 0);
        numericMap.Add(16, 0);
        numericMap.Add(17, 0);
        AttributeValue result = new AttributeValue();
        // The base stats come first, and the partner step depends on running after it.
        CalculateBaseAttribute(hero, numericMap);
        CalculateEquipAttribute(hero, numericMap);
        // 计算装备满足条件时套装属性加成
        CalculateEquipSuitAttribute(hero, numericMap);
        CalculateDressAttribute(hero, numericMap);
        CalculateTreasureAttribute(hero, numericMap);
        CalculateUnionAttribute(hero, numericMap);
        // 需要放到CalculateBaseAttribute后面
        CalculatePartnerAttribute(hero, numericMap, hero.relive_level);
        CalculateAwakeSkillAttribute(hero, hero.relive_level, numericMap);
        CalculateFateAttribute(hero, numericMap);
        CalculateGenuineAttribute(hero, numericMap);
        CalculateDaohengAttribute(hero, numericMap);
        CalculateTacticsAttribute(hero, numericMap);
        CalculateStoneAttribute(hero, numericMap);
        CalculateHeroCollectAttribute(hero, numericMap);
        CalculateEquipCollectAttribute(hero, numericMap);
        CalculateTreasureCollectAttribute(hero, numericMap);
        CalculateDressCollectAttribute(hero, numericMap);
        CalculateStrengthenAttribute(hero, numericMap);
        CalculateAwakenAttribute(hero, numericMap);
        CalculateHandbookAttribute(hero, numericMap);
        CalculateGenuineMasterAttribute(hero, numericMap);
        CalculateEquipEvolveAttribute(hero, numericMap);

        // Flat values are added before the percentage keys are multiplied in. Key 5 feeds both
        // defenses, while 6 and 7 feed one each. Example: [5]=100, [6]=300, [15]=0.1, [16]=0.05
        // gives phyDefend (100+300)*1.15 = 460, and [1]=1000 with [11]=0.2 gives hp 1200.
        result.hp = result.hp + numericMap[1];
        result.damage = result.damage + numericMap[2];
        result.phyDefend = result.phyDefend + numericMap[5] + numericMap[6];
        result.magDefend = result.magDefend + numericMap[5] + numericMap[7];
        result.hp = result.hp * (1 + numericMap[11]);
        result.damage = result.damage * (1 + numericMap[12]);
        result.phyDefend = result.phyDefend * (1 + numericMap[15] + numericMap[16]);
        result.magDefend = result.magDefend * (1 + numericMap[15] + numericMap[17]);
        // A hero with htid 0 is never cached and is recomputed on every call. Add cannot hit a
        // duplicate here, because a cached htid returned at the top.
        if (hero.htid != 0)
        {
            mAttributeCache.Add(hero.htid, result);
        }

        return result;
    }

    /// <summary>
    /// Same pipeline as CalculateAttribute but never cached. The given reliveLevel replaces the
    /// hero's own level only in the base, partner and awake skill steps, and every other source
    /// uses current state.
    /// </summary>
    public static AttributeValue CalculateAwakeAttribute(HeroValue hero, int reliveLevel)
    {
        Dictionary<int, float> numericMap = new Dictionary<int, float>();
        numericMap.Add(1, 0);
        numericMap.Add(2, 0);
        numericMap.Add(5, 0);
        numericMap.Add(6, 0);
        numericMap.Add(7, 0);
        numericMap.Add(11, 0);
        numericMap.Add(12, 0);
        numericMap.Add(15, 0);
        numericMap.Add(16, 0);
        numericMap.Add(17, 0);
        AttributeValue result = new AttributeValue();
        CalculateAwakeBaseAttribute(hero, reliveLevel, numericMap);
        CalculateEquipAttribute(hero, numericMap);
        // 计算装备满足条件时套装属性加成
        CalculateEquipSuitAttribute(hero, numericMap);
        CalculateDressAttribute(hero, numericMap);
        CalculateTreasureAttribute(hero, numericMap);
        CalculateUnionAttribute(hero, numericMap);
        // 需要放到CalculateBaseAttribute后面
        CalculatePartnerAttribute(hero, numericMap, reliveLevel);
        CalculateAwakeSkillAttribute(hero, reliveLevel, numericMap);
        CalculateFateAttribute(hero, numericMap);
        CalculateGenuineAttribute(hero, numericMap);
        CalculateDaohengAttribute(hero, numericMap);
        CalculateTacticsAttribute(hero, numericMap);
        CalculateStoneAttribute(hero, numericMap);
        CalculateHeroCollectAttribute(hero, numericMap);
        CalculateEquipCollectAttribute(hero, numericMap);
        CalculateTreasureCollectAttribute(hero, numericMap);
        CalculateDressCollectAttribute(hero, numericMap);
        CalculateStrengthenAttribute(hero, numericMap);
        CalculateAwakenAttribute(hero, numericMap);
        CalculateHandbookAttribute(hero, numericMap);
        CalculateGenuineMasterAttribute(hero, numericMap);
        CalculateEquipEvolveAttribute(hero, numericMap);

        result.hp = result.hp + numericMap[1];
        result.damage = result.damage + numericMap[2];
        result.phyDefend = result.phyDefend + numericMap[5] + numericMap[6];
        result.magDefend = result.magDefend + numericMap[5] + numericMap[7];
        result.hp = result.hp * (1 + numericMap[11]);
        result.damage = result.damage * (1 + numericMap[12]);
        result.phyDefend = result.phyDefend * (1 + numericMap[15] + numericMap[16]);
        result.magDefend = result.magDefend * (1 + numericMap[15] + numericMap[17]);

        return result;
    }

    /// <summary>
    /// Same pipeline, uncached, with level replacing hero_level only in the base formula.
    /// Relive-dependent steps still use the hero's own relive_level.
    /// </summary>
    public static AttributeValue CalculateLevelupAttribute(HeroValue hero, int level)
    {
        Dictionary<int, float> numericMap = new Dictionary<int, float>();
        numericMap.Add(1, 0);
        numericMap.Add(2, 0);
        numericMap.Add(5, 0);
        numericMap.Add(6, 0);
        numericMap.Add(7, 0);
        numericMap.Add(11, 0);
        numericMap.Add(12, 0);
        numericMap.Add(15, 0);
        numericMap.Add(16, 0);
        numericMap.Add(17, 0);
        AttributeValue result = new AttributeValue();
        CalculateLevelupBaseAttribute(hero, level, numericMap);
        CalculateEquipAttribute(hero, numericMap);
        // 计算装备满足条件时套装属性加成
        CalculateEquipSuitAttribute(hero, numericMap);
        CalculateDressAttribute(hero, numericMap);
        CalculateTreasureAttribute(hero, numericMap);
        CalculateUnionAttribute(hero, numericMap);
        // 需要放到CalculateBaseAttribute后面
        CalculatePartnerAttribute(hero, numericMap, hero.relive_level);
        CalculateAwakeSkillAttribute(hero, hero.relive_level, numericMap);
        CalculateFateAttribute(hero, numericMap);
        CalculateGenuineAttribute(hero, numericMap);
        CalculateDaohengAttribute(hero, numericMap);
        CalculateTacticsAttribute(hero, numericMap);
        CalculateStoneAttribute(hero, numericMap);
        CalculateHeroCollectAttribute(hero, numericMap);
        CalculateEquipCollectAttribute(hero, numericMap);
        CalculateTreasureCollectAttribute(hero, numericMap);
        CalculateDressCollectAttribute(hero, numericMap);
        CalculateStrengthenAttribute(hero, numericMap);
        CalculateAwakenAttribute(hero, numericMap);
        CalculateHandbookAttribute(hero, numericMap);
        CalculateGenuineMasterAttribute(hero, numericMap);
        CalculateEquipEvolveAttribute(hero, numericMap);

        result.hp = result.hp + numericMap[1];
        result.damage = result.damage + numericMap[2];
        result.phyDefend = result.phyDefend + numericMap[5] + numericMap[6];
        result.magDefend = result.magDefend + numericMap[5] + numericMap[7];
        result.hp = result.hp * (1 + numericMap[11]);
        result.damage = result.damage * (1 + numericMap[12]);
        result.phyDefend = result.phyDefend * (1 + numericMap[15] + numericMap[16]);
        result.magDefend = result.magDefend * (1 + numericMap[15] + numericMap[17]);

        return result;
    }

    /// <summary>
    /// Returns the raw map without folding it, so callers read keys such as 32 or 35 directly. It
    /// differs from CalculateAttribute by adding the equip refine step and by using
    /// CalculateDressAllAttribute, which needs keys 32 and 34 to be present.
    /// </summary>
    public static Dictionary<int, float> CalculateAllAttribute(HeroValue hero)
    {
        Dictionary<int, float> numericMap = new Dictionary<int, float>();
        numericMap.Add(1, 0);
        numericMap.Add(2, 0);
        numericMap.Add(5, 0);
        numericMap.Add(6, 0);
        numericMap.Add(7, 0);
        numericMap.Add(11, 0);   //红色血量加成
        numericMap.Add(12, 0);   //红色伤害加成
        numericMap.Add(15, 0);   //红色防御加成
        numericMap.Add(16, 0);  //红色物防加成
        numericMap.Add(17, 0); // 红色魔防加成
        numericMap.Add(35, 0);  //物理伤穿
        numericMap.Add(36, 0);  //魔法穿
        numericMap.Add(30, 0);  //暴击值
        numericMap.Add(31, 0);  //属性减半(免疫爆击)
        numericMap.Add(32, 0);  //属性加倍(最终伤害加成)
        numericMap.Add(34, 0);  //属性免疫(最终伤害减免)

        numericMap.Add(23, 0);  //躲闪值
        numericMap.Add(24, 0);  //破闪值
        numericMap.Add(21, 0);  //命中值
        numericMap.Add(22, 0);  //忽视躲闪

        numericMap.Add(25, 0);  //格挡值
        numericMap.Add(26, 0);//破挡值

        numericMap.Add(43, 0); //T75项
        numericMap.Add(42, 0); //T85项


        // Passing hero_level makes this equal to CalculateBaseAttribute for the hero's current
        // state.
        CalculateLevelupBaseAttribute(hero, hero.hero_level, numericMap);
        CalculateEquipAttribute(hero, numericMap);
        CalculateEquipRefineOthersAttribute(hero, numericMap);
        // 计算装备满足条件时套装属性加成
        CalculateEquipSuitAttribute(hero, numericMap);
        CalculateDressAllAttribute(hero, numericMap);
        CalculateTreasureAttribute(hero, numericMap);
        CalculateUnionAttribute(hero, numericMap);
        // 需要放到CalculateBaseAttribute后面
        CalculatePartnerAttribute(hero, numericMap, hero.relive_level);
        CalculateAwakeSkillAttribute(hero, hero.relive_level, numericMap);
        CalculateFateAttribute(hero, numericMap);
        CalculateGenuineAttribute(hero, numericMap);
        CalculateDaohengAttribute(hero, numericMap);
        CalculateTacticsAttribute(hero, numericMap);
        CalculateStoneAttribute(hero, numericMap);
        CalculateHeroCollectAttribute(hero, numericMap);
        CalculateEquipCollectAttribute(hero, numericMap);
        CalculateTreasureCollectAttribute(hero, numericMap);
        CalculateDressCollectAttribute(hero, numericMap);
        CalculateStrengthenAttribute(hero, numericMap);
        CalculateAwakenAttribute(hero, numericMap);
        CalculateHandbookAttribute(hero, numericMap);
        CalculateGenuineMasterAttribute(hero, numericMap);
        CalculateEquipEvolveAttribute(hero, numericMap);

        return numericMap;
    }

    // 基础属性值
    public static void CalculateBaseAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Formula: (base + grow * level * 0.5 * 1.52^relive) * (1 + (stat - 80)/100). Example:
        // base_hp 100, grow_hp 20, level 10, relive 0, physical 90 gives (100+100)*1.1 = 220. At
        // relive 1 the growth term becomes 152, giving 277.2. A stat of 80 leaves the total
        // unscaled.
        XmlHero heroXml = XmlModel.Get<XmlHero>(hero.hero_id);
        numericMap[1] += (heroXml.base_hp + heroXml.grow_hp * hero.hero_level * 0.5f * (float)Math.Pow(1.52f, hero.relive_level)) * (1 + (heroXml.physical - 80f) / 100f);
        numericMap[2] += (heroXml.base_attack + heroXml.grow_attack * hero.hero_level * 0.5f * (float)Math.Pow(1.52f, hero.relive_level)) * (1 + (heroXml.strength - 80f) / 100f);
        // Physical defense scales with strength like attack, hp scales with physical, and magic
        // defense scales with magic.
        numericMap[6] += (heroXml.base_physical_defend + heroXml.grow_physical_defend * hero.hero_level * 0.5f * (float)Math.Pow(1.52f, hero.relive_level)) * (1 + (heroXml.strength - 80f) / 100f);
        numericMap[7] += (heroXml.base_magic_defend + heroXml.grow_magic_defend * hero.hero_level * 0.5f * (float)Math.Pow(1.52f, hero.relive_level)) * (1 + (heroXml.magic - 80f) / 100f);
    }

    // 基础属性值
    public static void CalculateAwakeBaseAttribute(HeroValue hero, int reliveLevel, Dictionary<int, float> numericMap)
    {
        // Identical to CalculateBaseAttribute, except that the relive exponent comes from the
        // parameter instead of the hero.
        XmlHero heroXml = XmlModel.Get<XmlHero>(hero.hero_id);
        numericMap[1] += (heroXml.base_hp + heroXml.grow_hp * hero.hero_level * 0.5f * (float)Math.Pow(1.52f, reliveLevel)) * (1 + (heroXml.physical - 80f) / 100f);
        numericMap[2] += (heroXml.base_attack + heroXml.grow_attack * hero.hero_level * 0.5f * (float)Math.Pow(1.52f, reliveLevel)) * (1 + (heroXml.strength - 80f) / 100f);
        numericMap[6] += (heroXml.base_physical_defend + heroXml.grow_physical_defend * hero.hero_level * 0.5f * (float)Math.Pow(1.52f, reliveLevel)) * (1 + (heroXml.strength - 80f) / 100f);
        numericMap[7] += (heroXml.base_magic_defend + heroXml.grow_magic_defend * hero.hero_level * 0.5f * (float)Math.Pow(1.52f, reliveLevel)) * (1 + (heroXml.magic - 80f) / 100f);
    }

    public static void CalculateLevelupBaseAttribute(HeroValue hero, int level, Dictionary<int, float> numericMap)
    {
        XmlHero heroXml = XmlModel.Get<XmlHero>(hero.hero_id);
        // Identical to CalculateBaseAttribute, except that the level in the growth term comes from
        // the parameter.
        numericMap[1] += (heroXml.base_hp + heroXml.grow_hp * level * 0.5f * (float)Math.Pow(1.52f, hero.relive_level)) * (1 + (heroXml.physical - 80f) / 100f);
        numericMap[2] += (heroXml.base_attack + heroXml.grow_attack * level * 0.5f * (float)Math.Pow(1.52f, hero.relive_level)) * (1 + (heroXml.strength - 80f) / 100f);
        numericMap[6] += (heroXml.base_physical_defend + heroXml.grow_physical_defend * level * 0.5f * (float)Math.Pow(1.52f, hero.relive_level)) * (1 + (heroXml.strength - 80f) / 100f);
        numericMap[7] += (heroXml.base_magic_defend + heroXml.grow_magic_defend * level * 0.5f * (float)Math.Pow(1.52f, hero.relive_level)) * (1 + (heroXml.magic - 80f) / 100f);
    }

    public static void CalculateEquipAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Equipment is looked up by the hero's position, so a hero at hpos 0 gets whatever the
        // model returns for position 0.
        List<EquipValue> equips = GetGlobalModel().GetEquipsByHPos(hero.hpos);
        for (int i = 0; i < equips.Count; i++)
        {
            // Only the four folded stats of each item are taken here. Other keys from the
            // equipment come in through the suit and evolve steps.
            AttributeValue av = EquipHelper.CalculateAttribute(equips[i]);
            numericMap[1] = numericMap[1] + av.hp;
            numericMap[2] = numericMap[2] + av.damage;
            numericMap[6] = numericMap[6] + av.phyDefend;
            numericMap[7] = numericMap[7] + av.magDefend;
        }
    }

    public static void CalculateEquipRefineOthersAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        List<EquipValue> equips = GetGlobalModel().GetEquipsByHPos(hero.hpos);
        for (int i = 0; i < equips.Count; i++)
        {
            // Each item at the hero's position adds into the shared map. Only
            // CalculateAllAttribute runs this step.
            EquipHelper.CalculateDressCollectAttribute(equips[i], numericMap);
        }
    }

    public static void CalculateEquipEvolveAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Only items with evolve_lv above 0 contribute, and only the entry for their exact evolve
        // level is applied, not the earlier ones.
        List<EquipValue> equips = GetGlobalModel().GetEquipsByHPos(hero.hpos);
        for (int i = 0; i < equips.Count; i++)
        {
            if (equips[i].evolve_lv > 0)
            {
                XmlItemArm arm = XmlModel.Get<XmlItemArm>(equips[i].item_id);
                XmlItemEvolve evolve = XmlModel.Get<XmlItemEvolve>(arm.evolve_id);
                // add_attribute has one '|' entry per evolve level. The entry at index evolve_lv-1
                // is split on '_', and its second part holds "key,value".
                string[] list0 = evolve.add_attribute.Split('|');
                string[] list1 = list0[equips[i].evolve_lv - 1].Split('_');
                int key = int.Parse(list1[1].Split(',')[0]);
                float value = float.Parse(list1[1].Split(',')[1]);
                XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                if (numericMap.ContainsKey(key))
                {
                    // A num_type of 1 adds the raw value, and any other num_type divides it by
                    // 1000, so 50 with num_type 2 adds 0.05. The lookup result is read here
                    // without a null check, so every key present in the map needs a numeric row.
                    numericMap[key] += num.num_type == 1 ? value : (num.num_type == 2 ? (value / 1000) : (value / 1000));
                }
            }
        }
    }

    public static void CalculateEquipSuitAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Pieces are counted per suit id among the equipment at this position. Items with no
        // config row or with suit 0 are not counted.
        List<EquipValue> equips = GetGlobalModel().GetEquipsByHPos(hero.hpos);
        Dictionary<int, int> suitList = new Dictionary<int, int>();
        for (int i = 0; i < equips.Count; i++)
        {
            XmlItemArm equipXml = XmlModel.Get<XmlItemArm>(equips[i].item_id);
            if (equipXml == null || equipXml.suit == 0)
            {
                continue;
            }
            if (!suitList.ContainsKey(equipXml.suit))
            {
                suitList.Add(equipXml.suit, 1);
            }
            else
            {
                suitList[equipXml.suit] += 1;
            }
        }

        foreach (KeyValuePair<int, int> kv in suitList)
        {
            XmlSuit xml = XmlModel.Get<XmlSuit>(kv.Key);
            if (xml == null)
            {
                continue;
            }
            // Tiers add up: two pieces give ast_attr1, three add ast_attr2, and four or more add
            // ast_attr3. For example, three pieces of one suit apply the first two tier strings.
            if (kv.Value >= 2)
            {
                EquipHelper.GetParameterAttribute(xml.ast_attr1, numericMap);
            }

            if (kv.Value >= 3)
            {
                EquipHelper.GetParameterAttribute(xml.ast_attr2, numericMap);
            }

            if (kv.Value >= 4)
            {
                EquipHelper.GetParameterAttribute(xml.ast_attr3, numericMap);
            }
        }
    }

    public static void CalculateDressAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Only a hero with is_on equal to 1 receives the equipped dress's stats. Each stat is base
        // + parsed grow * dress level, so base_hp 50, grow_hp "10" and level 3 add 80.
        if (hero.is_on == 1)
        {
            EquipDressValue dress = GetGlobalModel().GetSetupDress();
            if (dress != null)
            {
                XmlDress xml = XmlModel.Get<XmlDress>(dress.item_id);
                if (xml == null)
                {
                    // This return also skips the collection bonus below for this call.
                    return;
                }
                numericMap[1] += xml.base_hp + float.Parse(xml.grow_hp) * dress.level;
                numericMap[2] += xml.base_attack + float.Parse(xml.grow_attack) * dress.level;
                numericMap[6] += xml.base_physical_defend + float.Parse(xml.grow_physical_defend) * dress.level;
                numericMap[7] += xml.base_magic_defend + float.Parse(xml.grow_magic_defend) * dress.level;
            }
        }

        // Any positioned hero receives the collection bonus. Each distinct dress id in the user's
        // collection is applied once, so duplicates in the list do not stack.
        if (hero.hpos != 0)
        {
            List<int> dressIDList = GetGlobalModel().User.collection;
            Dictionary<int, bool> dressIDMaps = new Dictionary<int, bool>();
            for (int i = 0; i < dressIDList.Count; i++)
            {
                if (!dressIDMaps.ContainsKey(dressIDList[i]))
                {
                    dressIDMaps.Add(dressIDList[i], true);
                    XmlDress xmlDress = XmlModel.Get<XmlDress>(dressIDList[i]);
                    // collect_give has the form "key,value|key,value". Pieces with fewer than two
                    // fields are skipped, and values are added raw with no /1000 scaling.
                    string[] collects = xmlDress.collect_give.Split('|');
                    for (int j = 0; j < collects.Length; j++)
                    {
                        var kv = collects[j].Split(',');
                        if (kv.Length < 2)
                        {
                            continue;
                        }
                        int key = int.Parse(kv[0]);
                        float value = float.Parse(kv[1]);
                        if (numericMap.ContainsKey(key))
                        {
                            numericMap[key] += value;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same as CalculateDressAttribute plus the dress's key-32 and key-34 amounts. Because these
    /// are written without a ContainsKey check, the map must already contain 32 and 34, which only
    /// CalculateAllAttribute's map does.
    /// </summary>
    public static void CalculateDressAllAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        if (hero.is_on == 1)
        {
            EquipDressValue dress = GetGlobalModel().GetSetupDress();
            if (dress != null)
            {
                XmlDress xml = XmlModel.Get<XmlDress>(dress.item_id);
                if (xml == null)
                {
                    return;
                }
                numericMap[1] += xml.base_hp + float.Parse(xml.grow_hp) * dress.level;
                numericMap[2] += xml.base_attack + float.Parse(xml.grow_attack) * dress.level;
                numericMap[6] += xml.base_physical_defend + float.Parse(xml.grow_physical_defend) * dress.level;
                numericMap[7] += xml.base_magic_defend + float.Parse(xml.grow_magic_defend) * dress.level;
                //最终伤害
                numericMap[32] += xml.base_final_damage + float.Parse(xml.grow_final_damage) * dress.level;
                //最终免伤
                numericMap[34] += xml.base_final_immune + float.Parse(xml.grow_final_immune) * dress.level;
            }
        }

        if (hero.hpos != 0)
        {
            List<int> dressIDList = GetGlobalModel().User.collection;
            Dictionary<int, bool> dressIDMaps = new Dictionary<int, bool>();
            for (int i = 0; i < dressIDList.Count; i++)
            {
                if (!dressIDMaps.ContainsKey(dressIDList[i]))
                {
                    dressIDMaps.Add(dressIDList[i], true);
                    XmlDress xmlDress = XmlModel.Get<XmlDress>(dressIDList[i]);
                    string[] collects = xmlDress.collect_give.Split('|');
                    for (int j = 0; j < collects.Length; j++)
                    {
                        var kv = collects[j].Split(',');
                        if (kv.Length < 2)
                        {
                            continue;
                        }
                        int key = int.Parse(kv[0]);
                        float value = float.Parse(kv[1]);
                        if (numericMap.ContainsKey(key))
                        {
                            numericMap[key] += value;
                        }
                    }
                }
            }
        }
    }

    public static void CalculateTreasureAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Each treasure at the hero's position contributes its TreasureHelper map, and keys
        // outside numericMap are dropped.
        List<TreasureValue> treasures = GetGlobalModel().GetTreasuresByHPos(hero.hpos);
        for (int i = 0; i < treasures.Count; i++)
        {
            Dictionary<int, float> av = TreasureHelper.CalculateAttribute(treasures[i]);
            foreach (var kv in av)
            {
                if (numericMap.ContainsKey(kv.Key))
                {
                    numericMap[kv.Key] += kv.Value;
                }
            }
        }
    }

    public static void CalculateUnionAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Only unions marked active by GetHeroUnions, which calls CheckUnion, contribute.
        List<UnionValue> allUnions = GetHeroUnions(hero);
        for (int i = 0; i < allUnions.Count; i++)
        {
            if (allUnions[i].isActive)
            {
                XmlUnion xml = XmlModel.Get<XmlUnion>(allUnions[i].id);
                // attribute_type has the form "key,value|key,value". Values go through int.Parse,
                // so each must be a whole number.
                string[] attributes = xml.attribute_type.Split('|');
                for (int j = 0; j < attributes.Length; j++)
                {
                    string[] kv = attributes[j].Split(',');
                    int key = int.Parse(kv[0]);
                    XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                    if (numericMap.ContainsKey(key))
                    {
                        // A num_type of 2 or 3 divides by 1000, and any other num_type adds the
                        // integer as is. For example, "12,150" with num_type 2 adds 0.15.
                        numericMap[key] += num.num_type == 2 ? (int.Parse(kv[1]) / 1000f) : num.num_type == 3 ? (int.Parse(kv[1]) / 1000f) : int.Parse(kv[1]);
                    }
                }
            }
        }
    }

    public static void CalculateAwakeSkillAttribute(HeroValue hero, int reliveLevel, Dictionary<int, float> numericMap)
    {
        // The skill list comes from GetHeroAwakeSkills, and a skill counts as active once
        // reliveLevel reaches its open level.
        List<AwakeSkillValue> skills = GetHeroAwakeSkills(hero.hero_id, reliveLevel);
        for (int i = 0; i < skills.Count; i++)
        {
            if (skills[i].isActive)
            {
                XmlAwakeSkill xml = XmlModel.Get<XmlAwakeSkill>(skills[i].id);
                string[] attrValue = xml.attribute_value.Split('|');
                // The two strings run in parallel: the j-th '|' entry of attribute_value gives the
                // amount in its second field, and the j-th comma entry of attribute_type gives its
                // key. attribute_type needs at least as many entries as attribute_value.
                string[] attrType = xml.attribute_type.Split(',');
                // An empty attribute_value means the skill adds nothing, and parsing is skipped.
                if (attrValue[0] != string.Empty)
                {
                    for (int j = 0; j < attrValue.Length; j++)
                    {
                        string[] kv = attrValue[j].Split(',');
                        int key = int.Parse(attrType[j]);
                        float value = float.Parse(kv[1]);
                        XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                        if (numericMap.ContainsKey(key))
                        {
                            numericMap[key] += num.num_type == 1 ? value : value / 1000;
                        }
                    }


                }

            }

        }
    }


    /// <summary>
    /// 天命的属性加成需要全局计算
    /// </summary>
    public static void CalculateFateAttribute(Dictionary<int, float> numericMap)
    {

        // Fate rows are applied for every id from 6101 up to, but not including, fate_lv, so
        // fate_lv 6104 applies rows 6101, 6102 and 6103. Missing rows are skipped, and a fate_lv
        // at or below 6101 adds nothing. Values are whole numbers added without scaling.
        int currentLevel = GetGlobalModel().User.fate_lv;
        for (int i = 6101; i < currentLevel; i++)
        {
            XmlFate xml = XmlModel.Get<XmlFate>(i);
            if (xml != null)
            {
                string[] attrValue = xml.fate_supply_c.Split('|');
                for (int j = 0; j < attrValue.Length; j++)
                {
                    string[] kv = attrValue[j].Split(',');
                    if (kv.Length > 1)
                    {
                        int key = int.Parse(kv[0]);
                        if (numericMap.ContainsKey(key))
                        {
                            numericMap[key] += int.Parse(kv[1]);
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// The hero argument is unused, so every hero passed through the pipeline gets the same fate
    /// bonus.
    /// </summary>
    public static void CalculateFateAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        CalculateFateAttribute(numericMap);
    }

    public static void CalculateGenuineAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Each genuine item at the hero's position adds its base attributes through GenuineHelper.
        List<GenuineValue> geneuins = GetGlobalModel().GetGenuinesByHPos(hero.hpos);
        for (int i = 0; i < geneuins.Count; i++)
        {
            GenuineHelper.CalculateBaseAttribute(geneuins[i], numericMap);
        }
    }

    public static void CalculateDaohengAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        XmlHero heroXml = XmlModel.Get<XmlHero>(hero.hero_id);
        // An improvement of 0 means the hero has no daoheng table.
        if (heroXml.improvement == 0)
        {
            return;
        }

        XmlImprovement xml = XmlModel.Get<XmlImprovement>(heroXml.improvement);
        if (xml == null)
        {
            return;
        }

        // get_attribute has the form "threshold,k_v;k_v|...". Tiers are read in order, and the
        // loop stops at the first threshold above daoheng_lv, so tiers must be listed in ascending
        // order. Example: thresholds 1, 3 and 5 with daoheng_lv 3 apply the first two tiers.
        string[] lv2Attr = xml.get_attribute.Split('|');
        for (int i = 0; i < lv2Attr.Length; i++)
        {
            string[] kv = lv2Attr[i].Split(',');
            if (hero.daoheng_lv >= int.Parse(kv[0]))
            {
                string[] attrs = kv[1].Split(';');
                for (int j = 0; j < attrs.Length; j++)
                {
                    string[] attrKv = attrs[j].Split('_');
                    int key = int.Parse(attrKv[0]);
                    if (numericMap.ContainsKey(key))
                    {
                        numericMap[key] += int.Parse(attrKv[1]);
                    }
                }
            }
            else
            {
                break;
            }
        }
    }

    public static void CalculateTacticsAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Heroes without a position get no tactics bonus. Every positioned hero gets the same
        // bonus from the one active tactics entry.
        if (hero.hpos == 0)
        {
            return;
        }
        TacticsValue value = GetGlobalModel().GetTacticsByActive();
        if (value == null)
        {
            return;
        }
        Dictionary<int, float> curNumerics = TacticsHelper.CalculateAttribute(value);
        foreach (var kv in curNumerics)
        {
            if (numericMap.ContainsKey(kv.Key))
            {
                numericMap[kv.Key] += kv.Value;
            }
        }
    }

    public static void CalculateStoneAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        if (hero.hpos == 0)
        {
            return;
        }
        // StoneHelper works per position, and the same keys filter applies.
        Dictionary<int, float> curNumerics = StoneHelper.CalculateAttribute(hero.hpos);
        foreach (var kv in curNumerics)
        {
            if (numericMap.ContainsKey(kv.Key))
            {
                numericMap[kv.Key] += kv.Value;
            }
        }
    }

    public static void CalculateHeroCollectAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        if (hero.hpos == 0)
        {
            return;
        }
        // Each DaohengHeroes entry with activate equal to 1 adds the first ':' segment of its
        // hero's list_attribute, read as "key,value", to every positioned hero.
        List<DaoHengHeroValue> list = GetGlobalModel().DaohengHeroes;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].activate != 1)
            {
                continue;
            }
            XmlHero xmlHero = XmlModel.Get<XmlHero>(list[i].hero_id);
            if (xmlHero == null)
            {
                continue;
            }
            string[] kvs = xmlHero.list_attribute.Split(':');
            string[] kv = kvs[0].Split(',');
            if (kv.Length < 2)
            {
                continue;
            }
            int key = int.Parse(kv[0]);
            float value = float.Parse(kv[1]);
            if (numericMap.ContainsKey(key))
            {
                numericMap[key] += value;
            }
        }
    }

    private static void CalculateEquipCollectAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        if (hero.hpos == 0)
        {
            return;
        }
        // Only entries with activate equal to 2 count. Their "key,value" from list_attribute3 is
        // multiplied by the entry's level, so value 5 at level 3 adds 15.
        List<CollectInfoVO> list = GetGlobalModel().EquipCollect;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].activate != 2)
            {
                continue;
            }
            XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(list[i].id);
            if (xmlItem == null)
            {
                continue;
            }
            string[] kv = xmlItem.list_attribute3.Split(',');
            if (kv.Length < 2)
            {
                continue;
            }
            int key = int.Parse(kv[0]);
            float value = float.Parse(kv[1]) * list[i].level;
            if (numericMap.ContainsKey(key))
            {
                numericMap[key] += value;
            }
        }
    }

    private static void CalculateTreasureCollectAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        if (hero.hpos == 0)
        {
            return;
        }
        // Each activated treasure adds its flat list_attribute1 amount plus add_attribute times
        // (level - 1). A level-1 entry therefore gets only the flat part.
        List<CollectInfoVO> list = GetGlobalModel().TreasuresCollect;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].activate != 2)
            {
                continue;
            }
            XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(list[i].id);
            if (xmlTreasure == null)
            {
                continue;
            }
            string[] kv = xmlTreasure.list_attribute1.Split(',');
            if (kv.Length >= 2)
            {
                int key = int.Parse(kv[0]);
                float value = float.Parse(kv[1]);
                if (numericMap.ContainsKey(key))
                {
                    numericMap[key] += value;
                }
            }

            string[] kv2 = xmlTreasure.add_attribute.Split(',');
            if (kv2.Length >= 2)
            {
                int key = int.Parse(kv2[0]);
                float value = (list[i].level - 1) * float.Parse(kv2[1]);
                if (numericMap.ContainsKey(key))
                {
                    numericMap[key] += value;
                }
            }
        }
    }


    private static void CalculateDressCollectAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        if (hero.hpos == 0)
        {
            return;
        }
        // Unlike the equip and treasure collections, there is no activate check, so every entry in
        // the list contributes each "key,value" of list_attribute3 times its level.
        List<CollectInfoVO> list = GetGlobalModel().DressCollect;
        for (int i = 0; i < list.Count; i++)
        {
            XmlDress xmlDress = XmlModel.Get<XmlDress>(list[i].id);
            if (xmlDress == null)
            {
                continue;
            }
            if (xmlDress.list_attribute3 == string.Empty)
            {
                continue;
            }
            string[] attrs = xmlDress.list_attribute3.Split('|');
            for (int j = 0; j < attrs.Length; j++)
            {
                var kv = attrs[j].Split(',');
                if (kv.Length >= 2)
                {
                    int key = int.Parse(kv[0]);
                    float value = float.Parse(kv[1]);
                    if (numericMap.ContainsKey(key))
                    {
                        numericMap[key] += value * (list[i].level);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Up to four master bonuses, each only for positioned heroes. Equipment enhance and refine
    /// need at least four items, and treasure level and refine need at least two. Each bonus is
    /// driven by the lowest value among the items.
    /// </summary>
    private static void CalculateStrengthenAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        if (hero.hpos == 0)
        {
            return;
        }
        GlobalModel gm = GetGlobalModel();
        List<EquipValue> equips = gm.GetEquipsByHPos(hero.hpos);
        if (equips.Count >= 4)
        {
            // 99 is only a starting cap for the minimum. Integer division groups equipment levels
            // by tens, so levels 35, 42, 58 and 61 give a minimum of 3, and XmlMaster rows 1 to 3
            // with reach_target 1 are applied.
            int level = 99;
            for (int i = 0; i < equips.Count; i++)
            {
                level = Math.Min(equips[i].level / 10, level);
            }
            for (int i = 1; i <= level; i++)
            {
                XmlMaster xmlMaster = XmlModel.Get<XmlMaster>(i);
                if (xmlMaster == null || xmlMaster.reach_target != 1)
                {
                    continue;
                }
                string[] kvs = xmlMaster.level_point.Split('|');
                for (int j = 0; j < kvs.Length; j++)
                {
                    string[] kv = kvs[j].Split(',');
                    if (kv.Length < 2)
                    {
                        continue;
                    }
                    int key = int.Parse(kv[0]);
                    float value = float.Parse(kv[1]);
                    XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                    if (num != null)
                    {
                        // A num_type of 1 keeps the raw value and anything else divides it by
                        // 1000. Without a numeric row, the raw value is kept.
                        value = num.num_type == 1 ? value : (num.num_type == 2 ? (value / 1000) : (value / 1000));
                    }
                    if (numericMap.ContainsKey(key))
                    {
                        numericMap[key] += value;
                    }
                }
            }

            level = 0;
            int refineLevel = 0;
            // Finds the lowest refine value among the equipment, starting from the first item.
            for (int i = 0; i < equips.Count; i++)
            {
                if (i == 0)
                {
                    refineLevel = equips[0].refine;
                }
                else if (refineLevel > equips[i].refine)
                {
                    refineLevel = equips[i].refine;
                }
            }
            // Scans rows 79 down to 67 and stops at the first one whose reach_level the lowest
            // refine meets, which is the highest tier reached when reach_level rises with id.
            // Every row in that range must exist, since reach_level is read without a null check.
            // With no match, level stays 0.
            for (int i = 79; i >= 67; i--)
            {
                XmlMaster xmlMaster = XmlModel.Get<XmlMaster>(i);
                if (refineLevel >= xmlMaster.reach_level)
                {
                    level = xmlMaster.level_level;
                    break;
                }
            }

            // level_level is used as a count of rows starting at 67, so a value of 3 applies rows
            // 67, 68 and 69 when their reach_target is 3.
            for (int i = 0; i < level; i++)
            {
                XmlMaster xmlMaster = XmlModel.Get<XmlMaster>(i + 67);
                if (xmlMaster == null || xmlMaster.reach_target != 3)
                {
                    continue;
                }
                string[] kvs = xmlMaster.level_point.Split('|');
                for (int j = 0; j < kvs.Length; j++)
                {
                    string[] kv = kvs[j].Split(',');
                    if (kv.Length < 2)
                    {
                        continue;
                    }
                    int key = int.Parse(kv[0]);
                    float value = float.Parse(kv[1]);
                    XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                    if (num != null)
                    {
                        value = num.num_type == 1 ? value : (num.num_type == 2 ? (value / 1000) : (value / 1000));
                    }
                    if (numericMap.ContainsKey(key))
                    {
                        numericMap[key] += value;
                    }
                }
            }
        }

        List<TreasureValue> treasures = gm.GetTreasuresByHPos(hero.hpos);
        if (treasures.Count >= 2)
        {
            int level = 0;
            int evolveLevel = 0;
            // Finds the lowest treasure level, the same way the equipment refine minimum is found.
            for (int i = 0; i < treasures.Count; i++)
            {
                if (i == 0)
                {
                    evolveLevel = treasures[0].level;
                }
                else if (evolveLevel > treasures[i].level)
                {
                    evolveLevel = treasures[i].level;
                }
            }
            // Rows 66 down to 41 hold the treasure level tiers. They are scanned and counted from
            // 41 the same way as the refine tiers, and only rows with reach_target 2 apply.
            for (int i = 66; i >= 41; i--)
            {
                XmlMaster xmlMaster = XmlModel.Get<XmlMaster>(i);
                if (evolveLevel >= xmlMaster.reach_level)
                {
                    level = xmlMaster.level_level;
                    break;
                }
            }
            for (int i = 0; i < level; i++)
            {
                XmlMaster xmlMaster = XmlModel.Get<XmlMaster>(i + 41);
                if (xmlMaster == null || xmlMaster.reach_target != 2)
                {
                    continue;
                }
                string[] kvs = xmlMaster.level_point.Split('|');
                for (int j = 0; j < kvs.Length; j++)
                {
                    string[] kv = kvs[j].Split(',');
                    if (kv.Length < 2)
                    {
                        continue;
                    }
                    int key = int.Parse(kv[0]);
                    float value = float.Parse(kv[1]);
                    XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                    if (num != null)
                    {
                        value = num.num_type == 1 ? value : (num.num_type == 2 ? (value / 1000) : (value / 1000));
                    }
                    if (numericMap.ContainsKey(key))
                    {
                        numericMap[key] += value;
                    }
                }
            }

            level = 0;
            evolveLevel = 0;
            // The second treasure minimum is taken over refine and matched against rows 99 down to
            // 80, and only rows with reach_target 4 apply.
            for (int i = 0; i < treasures.Count; i++)
            {
                if (i == 0)
                {
                    evolveLevel = treasures[0].refine;
                }
                else if (evolveLevel > treasures[i].refine)
                {
                    evolveLevel = treasures[i].refine;
                }
            }
            for (int i = 99; i >= 80; i--)
            {
                XmlMaster xmlMaster = XmlModel.Get<XmlMaster>(i);
                if (evolveLevel >= xmlMaster.reach_level)
                {
                    level = xmlMaster.level_level;
                    break;
                }
            }
            for (int i = 0; i < level; i++)
            {
                XmlMaster xmlMaster = XmlModel.Get<XmlMaster>(i + 80);
                if (xmlMaster == null || xmlMaster.reach_target != 4)
                {
                    continue;
                }
                string[] kvs = xmlMaster.level_point.Split('|');
                for (int j = 0; j < kvs.Length; j++)
                {
                    string[] kv = kvs[j].Split(',');
                    if (kv.Length < 2)
                    {
                        continue;
                    }
                    int key = int.Parse(kv[0]);
                    float value = float.Parse(kv[1]);
                    XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                    if (num != null)
                    {
                        value = num.num_type == 1 ? value : (num.num_type == 2 ? (value / 1000) : (value / 1000));
                    }
                    if (numericMap.ContainsKey(key))
                    {
                        numericMap[key] += value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops the cached attributes of every lineup hero that has a union row whose group_heros_id
    /// contains this hero's id as text, so their bonds are recomputed on the next read.
    /// </summary>
    public static void CheckUnionHero(HeroValue value)
    {
        XmlHero hero = XmlModel.Get<XmlHero>(value.hero_id);
        if (hero == null)
        {
            return;
        }
        List<HeroValue> heroList = GetGlobalModel().GetLineupHeroes();
        for (int i = 0; i < heroList.Count; i++)
        {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(heroList[i].hero_id);
            if (xmlHero == null)
            {
                continue;
            }
            string[] guids = xmlHero.union_id_group.Split(',');
            for (int j = 0; j < guids.Length; j++)
            {
                // The union id is passed as the raw string from union_id_group, using the
                // string-keyed lookup.
                XmlUnion xmlUnion = XmlModel.Get<XmlUnion>(guids[j]);
                if (xmlUnion == null)
                {
                    continue;
                }
                if (xmlUnion.group_heros_id.IndexOf(value.hero_id.ToString()) != -1)
                {
                    InvalidateAttributeCache(heroList[i].htid);
                    // One matching union is enough. The remaining unions of that lineup hero are
                    // skipped.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// group_heros_id has the form "type,id|type,id". Type 1 is matched against lineup and partner
    /// heroes, type 2 against treasures at hpos, and type 3 against equipment at hpos. Example:
    /// "1,101|3,2001" is true when hero 101 is in the lineup and item 2001 is equipped at hpos.
    /// With hpos 0 the result is always false.
    /// </summary>
    public static bool CheckUnion(int id, int hpos = 0)
    {
        XmlUnion xml = XmlModel.Get<XmlUnion>(id);
        if (hpos == 0 || xml.group_heros_id == null)
        {
            return false;
        }

        GlobalModel gm = GetGlobalModel();
        string[] needs = xml.group_heros_id.Split('|');
        if (needs[0] != string.Empty)
        {
            int counter = 0;
            for (int i = 0; i < needs.Length; i++)
            {
                string[] kv = needs[i].Split(',');
                // An entry with fewer than two fields never adds to counter but still counts in
                // needs.Length, so a union containing one cannot become active.
                if (kv.Length > 1)
                {
                    int type = int.Parse(kv[0]);
                    int id2 = int.Parse(kv[1]);
                    if (type == 1)
                    {
                        List<HeroValue> heros = gm.GetLineupHeroes();
                        for (int j = 0; j < heros.Count; j++)
                        {
                            if (heros[j].hero_id == id2) // 符合已上阵佣兵
                            {
                                counter += 1;
                                break;
                            }
                        }
                        List<HeroValue> partners = gm.GetPartnerHeroes();
                        for (int j = 0; j < partners.Count; j++)
                        {
                            if (partners[j].hero_id == id2) // 符合已上阵佣兵
                            {
                                counter += 1;
                                break;
                            }
                        }
                    }
                    else if (type == 2)
                    {
                        List<TreasureValue> treasures = gm.GetTreasuresByHPos(hpos);
                        for (int j = 0; j < treasures.Count; j++)
                        {
                            if (treasures[j].item_id == id2)
                            {
                                counter += 1;
                                break;
                            }
                        }
                    }
                    else if (type == 3)
                    {
                        List<EquipValue> equips = gm.GetEquipsByHPos(hpos);
                        for (int j = 0; j < equips.Count; j++)
                        {
                            if (equips[j].item_id == id2)
                            {
                                counter += 1;
                                break;
                            }
                        }
                    }
                }
            }
            // The union is active only when counter equals the number of requirement entries.
            return counter == needs.Length;
        }
        return false;
    }

    /// <summary>
    /// Merges the plain unions from union_id_group with the gated ones from new_union. With
    /// checkUnion false, every union is returned inactive with an empty message, and CheckUnion is
    /// not called.
    /// </summary>
    public static List<UnionValue> GetHeroUnions(HeroValue hero, bool checkUnion = true)
    {
        List<UnionValue> allUnions = new List<UnionValue>();
        XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
        string[] groups = xml.union_id_group.Split(',');
        if (groups[0] != string.Empty)
        {
            for (int i = 0; i < groups.Length; i++)
            {
                UnionValue value = new UnionValue();
                value.id = int.Parse(groups[i]);
                value.msg = string.Empty;
                value.isActive = checkUnion ? CheckUnion(value.id, hero.hpos) : false;
                allUnions.Add(value);
            }
        }

        // 部分关系组比较特殊，需要玩家达到某些条件才可以激活
        string[] unions = xml.new_union.Split('|');
        // new_union has the form "gate,id,id|...". The first field picks the gate and each
        // remaining field is a union id that shares it. Gate "1" needs the main hero at relive
        // level 7, and any other value uses the fate gate.
        if (unions[0] != string.Empty)
        {
            for (int i = 0; i < unions.Length; i++)
            {
                string[] kv = unions[i].Split(',');
                for (int j = 1; j < kv.Length; j++)
                {
                    if (kv[0] == "1") // 进阶类型等级限制
                    {
                        HeroValue mainHero = GetGlobalModel().GetMainHero();
                        UnionValue value = new UnionValue();
                        value.id = int.Parse(kv[j]);
                        if (mainHero.relive_level < 7)
                        {
                            value.msg = checkUnion ? "進階+7解鎖" : string.Empty;
                            value.isActive = false;
                        }
                        else
                        {
                            value.msg = string.Empty;
                            value.isActive = checkUnion ? CheckUnion(value.id, hero.hpos) : false;
                        }
                        allUnions.Add(value);
                    }
                    else // 天命等级限制
                    {
                        List<XmlFate> list = XmlModel.GetAll<XmlFate>();
                        int toLevel = 0;
                        int fateCounter = 0;
                        // The whole fate table is scanned for each union id. The last row whose
                        // fate_supply_c equals the compared literal sets both the required fate
                        // level (its fate_level + 1) and the count shown in the message (its index
                        // + 1). With no such row, toLevel stays 0 and the gate is always open.
                        for (int k = 0; k < list.Count; k++)
                        {
                            if (list[k].fate_supply_c == "80")
                            {
                                toLevel = list[k].fate_level + 1;
                                fateCounter = k + 1;
                            }
                        }
                        UserValue user = GetGlobalModel().User;
                        UnionValue value = new UnionValue();
                        value.id = int.Parse(kv[j]);
                        if (user.fate_lv < toLevel)
                        {
                            value.msg = checkUnion ? fateCounter + "次天命解鎖" : string.Empty;
                            value.isActive = false;
                        }
                        else
                        {
                            value.msg = string.Empty;
                            value.isActive = checkUnion ? CheckUnion(value.id, hero.hpos) : false;
                        }
                        allUnions.Add(value);
                    }
                }
            }
        }

        return allUnions;
    }

    public static List<AwakeSkillValue> GetHeroAwakeSkills(int heroID, int reliveLevel)
    {
        List<AwakeSkillValue> skills = new List<AwakeSkillValue>();
        XmlHero xml = XmlModel.Get<XmlHero>(heroID);
        // awakeskill_id_group has the form "openLevel,skillId|...". For example, reliveLevel 3
        // with "2,501|5,502" marks 501 active and 502 inactive. An empty string returns an empty
        // list.
        string[] groups = xml.awakeskill_id_group.Split('|');
        if (groups[0] != string.Empty)
        {
            for (int i = 0; i < groups.Length; i++)
            {
                string[] kv = groups[i].Split(',');
                int heroLv = int.Parse(kv[0]);
                AwakeSkillValue value = new AwakeSkillValue();
                value.id = int.Parse(kv[1]);
                value.open_lv = heroLv;
                value.isActive = reliveLevel >= heroLv;
                skills.Add(value);
            }
        }
        return skills;
    }


    /// <summary>
    /// Only keys 1, 2, 6 and 7 are present, so fate rows with other keys are dropped, and no
    /// percentage folding is done.
    /// </summary>
    public static AttributeValue GetFateAttribute()
    {
        AttributeValue value = new AttributeValue();
        Dictionary<int, float> numericMap = new Dictionary<int, float>();
        numericMap.Add(1, 0);
        numericMap.Add(2, 0);
        numericMap.Add(6, 0);
        numericMap.Add(7, 0);
        CalculateFateAttribute(numericMap);
        value.hp = numericMap[1];
        value.damage = numericMap[2];
        value.phyDefend = numericMap[6];
        value.magDefend = numericMap[7];
        return value;
    }

    /// <summary>
    /// Returns true only when every check passes: a relive table exists, the hero is below the
    /// relive cap, its level meets the next level's limit, each listed resource is held in enough
    /// quantity, and enough copies of the hero are owned.
    /// </summary>
    public static bool GetRevivable(HeroValue hero)
    {
        XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
        if (xmlHero.awake_consume == 0)
        {
            return false;
        }

        XmlAwakeLevelUp xml = XmlModel.Get<XmlAwakeLevelUp>(xmlHero.awake_consume);
        // At the cap, nextLevel equals the current level and the method returns false. Otherwise
        // nextLevel-1 indexes the tables, so relive level 2 reads index 2.
        int nextLevel = Math.Min(hero.relive_level + 1, Config.Relive);
        if (hero.relive_level == nextLevel)
        {
            return false;
        }

        int levelLimit = xml.level_limit_lv[nextLevel - 1];
        if (hero.hero_level < levelLimit)
        {
            return false;
        }

        GlobalModel gm = GetGlobalModel();
        string consumeResource = xml.spend_resouce_lv[nextLevel - 1];
        string consumeSelf = xml.spend_oneself_lv[nextLevel - 1];
        // Each resource entry is "type,item,count". Types "9", "3" and "6" are checked. Entries
        // with fewer than three fields and unknown types are skipped and do not block the result.
        string[] kvs = consumeResource.Split('|');
        for (int i = 0; i < kvs.Length; i++)
        {
            if (kvs[i] != string.Empty)
            {
                string[] kv = kvs[i].Split(',');
                if (kv.Length < 3)
                {
                    continue;
                }
                int item = int.Parse(kv[1]);
                int needed = int.Parse(kv[2]);
                if (kv[0] == "9") // 银两
                {
                    if (gm.User.silver < needed) // 银两不足
                    {
                        return false;
                    }
                }
                else if (kv[0] == "3") // 神器
                {
                    List<TreasureValue> treasures = gm.GetBackupTreasuresByID(item, 0);
                    if (treasures.Count < needed)
                    {
                        return false;
                    }
                }
                else if (kv[0] == "6") // 直升道具
                {
                    DirectValue value = gm.GetDirectByID(item);
                    if (value == null)
                    {
                        return false;
                    }
                    if (value.num < needed)
                    {
                        return false;
                    }
                }
            }
        }

        // consumeSelf has the form "1,count" when copies of the same hero are consumed. Any other
        // first field skips the check.
        string[] owns = consumeSelf.Split(',');
        if (owns.Length > 1)
        {
            if (owns[0] == "1")
            {
                int heroCount = gm.GetHeroesCountByID(hero.hero_id, hero.htid);
                int dec = int.Parse(owns[1]);
                if (heroCount < dec)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public static void CalculateAwakenAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // A missing awaken config skips all three parts: the level tiers, the equipped slots and
        // the skills.
        XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
        XmlHeroAwaken xmlAwaken = XmlModel.Get<XmlHeroAwaken>(xmlHero.awaken_line);
        if (xmlAwaken != null)
        {
            // awaken_spend has the form "level_x:id,x:id|...". Every tier whose level the hero has
            // reached applies each listed XmlHeroAwakenDirect id (the part after ':'). There is no
            // early break, so tiers need not be in order.
            string[] spends = xmlAwaken.awaken_spend.Split('|');
            for (int i = 0; i < spends.Length; i++)
            {
                string[] kv = spends[i].Split('_');
                if (hero.awaken_lv >= int.Parse(kv[0]))
                {
                    string[] kv2 = kv[1].Split(',');
                    for (int j = 0; j < kv2.Length; j++)
                    {
                        string[] kv3 = kv2[j].Split(':');
                        XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(int.Parse(kv3[1]));
                        SetAwakenEquipData(xml, numericMap);
                    }
                }
            }

            // Each of the four slots holding an id above 0 adds that item's attributes through
            // SetAwakenEquipData.
            if (hero.awaken_equip != null)
            {
                if (hero.awaken_equip.awaken_equip1 > 0)
                {
                    XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(hero.awaken_equip.awaken_equip1);
                    SetAwakenEquipData(xml, numericMap);
                }
                if (hero.awaken_equip.awaken_equip2 > 0)
                {
                    XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(hero.awaken_equip.awaken_equip2);
                    SetAwakenEquipData(xml, numericMap);
                }
                if (hero.awaken_equip.awaken_equip3 > 0)
                {
                    XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(hero.awaken_equip.awaken_equip3);
                    SetAwakenEquipData(xml, numericMap);
                }
                if (hero.awaken_equip.awaken_equip4 > 0)
                {
                    XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(hero.awaken_equip.awaken_equip4);
                    SetAwakenEquipData(xml, numericMap);
                }
            }

            if (hero.awaken_skill != null)
            {
                for (int i = 0; i < hero.awaken_skill.Count; i++)
                {
                    XmlHeroAwakenSkill xmlSkill = XmlModel.Get<XmlHeroAwakenSkill>(hero.awaken_skill[i].id);
                    if (xmlSkill != null)
                    {
                        // Skill entries are "key,value". A num_type of 1 adds the raw value and
                        // anything else divides it by 1000. Entries without two fields are
                        // skipped.
                        string[] attributes = xmlSkill.add_attribute.Split('|');
                        for (int j = 0; j < attributes.Length; j++)
                        {
                            string[] kv = attributes[j].Split(',');
                            if (kv.Length < 2)
                            {
                                continue;
                            }
                            int key = int.Parse(kv[0]);
                            float value = float.Parse(kv[1]);
                            XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                            if (numericMap.ContainsKey(key))
                            {
                                numericMap[key] += num.num_type == 1 ? value : value / 1000;
                            }
                        }
                    }

                }

            }
        }


    }

    /// <summary>
    /// Positioned heroes get bonuses from every partner hero that is at least level 5 or has
    /// relived. Each partner's bonuses come from the first XmlLittleFriendAdd row matching its
    /// qualifications, in three tier strings: advanced (by relive level), strengthen (by hero
    /// level) and awaken_lv (by awaken level).
    /// </summary>
    public static void CalculatePartnerAttribute(HeroValue hero, Dictionary<int, float> numericMap, int r_level = 0)
    {
        if (hero.hpos == 0)
        {
            return;
        }

        List<HeroValue> heroes = GetGlobalModel().GetPartnerHeroes();
        for (int i = 0; i < heroes.Count; i++)
        {
            if (heroes[i].hero_level >= 5 || heroes[i].relive_level > 0)
            {
                XmlHero xmlHero = XmlModel.Get<XmlHero>(heroes[i].hero_id);
                // The whole table is reloaded and searched once per qualifying partner, and the
                // first matching qualification wins.
                List<XmlLittleFriendAdd> xmlPartner = XmlModel.GetAll<XmlLittleFriendAdd>();
                XmlLittleFriendAdd xml = null;
                for (int j = 0; j < xmlPartner.Count; j++)
                {
                    if (xmlPartner[j].qualifications == xmlHero.qualifications)
                    {
                        xml = xmlPartner[j];
                        break;
                    }
                }
                if (xml != null)
                {
                    string[] advanceds = xml.advanced.Split('|');
                    for (int j = 0; j < advanceds.Length; j++)
                    {
                        // Each tier has the form "threshold:k,v;k,v". Tiers are read in order
                        // until one is unmet, so they must be ascending. For example, with
                        // thresholds 1, 3 and 6 and a relive level of 4, the first two tiers
                        // apply.
                        string[] range = advanceds[j].Split(':');
                        // When the partner is the hero being computed, r_level replaces its stored
                        // relive level. This lets CalculateAwakeAttribute show partner bonuses at
                        // the requested relive level.
                        int calLevel = heroes[i].htid == hero.htid ? r_level : heroes[i].relive_level;
                        if (calLevel >= int.Parse(range[0]))
                        {
                            string[] kvs = range[1].Split(';');
                            for (int k = 0; k < kvs.Length; k++)
                            {
                                string[] kv = kvs[k].Split(',');
                                if (kv.Length < 2)
                                {
                                    continue;
                                }
                                int key = int.Parse(kv[0]);
                                XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                                float value = float.Parse(kv[1]);
                                if (numericMap.ContainsKey(key))
                                {
                                    numericMap[key] += num.num_type == 1 ? value : (num.num_type == 2 ? value / 1000 : value / 1000);
                                }
                            }
                        }
                        else
                        {
                            break;
                        }

                    }

                    string[] strengthens = xml.strengthen.Split('|');
                    for (int j = 0; j < strengthens.Length; j++)
                    {
                        // An empty tier ends the scan. This also covers an empty strengthen
                        // string, whose split yields one empty entry.
                        if (strengthens[j] == string.Empty)
                        {
                            break;
                        }
                        string[] range = strengthens[j].Split(':');
                        if (heroes[i].hero_level >= int.Parse(range[0]))
                        {
                            string[] kvs = range[1].Split(';');
                            for (int k = 0; k < kvs.Length; k++)
                            {
                                string[] kv = kvs[k].Split(',');
                                if (kv.Length < 2)
                                {
                                    continue;
                                }
                                int key = int.Parse(kv[0]);
                                XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                                float value = float.Parse(kv[1]);
                                if (numericMap.ContainsKey(key))
                                {
                                    numericMap[key] += num.num_type == 1 ? value : (num.num_type == 2 ? value / 1000 : value / 1000);
                                }
                            }
                        }
                        else
                        {
                            break;
                        }

                    }
                    // Same tier scan as above, but compared against the partner's awaken_lv.
                    string[] strenawakensgthens = xml.awaken_lv.Split('|');
                    for (int j = 0; j < strenawakensgthens.Length; j++)
                    {
                        if (strenawakensgthens[j] == string.Empty)
                        {
                            break;
                        }
                        string[] range = strenawakensgthens[j].Split(':');
                        if (heroes[i].awaken_lv >= int.Parse(range[0]))
                        {
                            string[] kvs = range[1].Split(';');
                            for (int k = 0; k < kvs.Length; k++)
                            {
                                string[] kv = kvs[k].Split(',');
                                if (kv.Length < 2)
                                {
                                    continue;
                                }
                                int key = int.Parse(kv[0]);
                                XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                                float value = float.Parse(kv[1]);
                                if (numericMap.ContainsKey(key))
                                {
                                    numericMap[key] += num.num_type == 1 ? value : (num.num_type == 2 ? value / 1000 : value / 1000);
                                }
                            }
                        }
                        else
                        {
                            break;
                        }

                    }

                }

            }
        }
    }

    public static void CalculateHandbookAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        if (hero.hpos == 0)
        {
            return;
        }

        // Every positioned hero gets the sum of all handbook entries, added as whole numbers
        // without scaling.
        List<HandbookAttributesDataValue> values = GetGlobalModel().HandbookAttributes;
        for (int i = 0; i < values.Count; i++)
        {
            for (int j = 0; j < values[i].list.Count; j++)
            {
                int type = values[i].list[j].type;
                int value = values[i].list[j].value;
                if (numericMap.ContainsKey(type))
                {
                    numericMap[type] += value;
                }
            }
        }
    }

    public static void CalculateGenuineMasterAttribute(HeroValue hero, Dictionary<int, float> numericMap)
    {
        // Each suit row is evaluated on its own. levelTotal sums the levels of all genuine items
        // at the position, while suitCounter counts only items of that suit with a level above 0.
        List<GenuineValue> valuelist = GetGlobalModel().GetGenuinesByHPos(hero.hpos);
        List<XmlZhenqiSuit> list = XmlModel.GetAll<XmlZhenqiSuit>();
        for (int j = 0; j < list.Count; j++)
        {
            int levelTotal = 0;
            int suitCounter = 0;
            for (int i = 0; i < valuelist.Count; i++)
            {
                GenuineValue value = valuelist[i];
                XmlZhenqi xmlGenuine = XmlModel.Get<XmlZhenqi>(value.item_id);
                levelTotal += value.level;
                if (value.level > 0 && list[j].id == xmlGenuine.suit)
                {
                    suitCounter += 1;
                }
            }

            XmlZhenqiSuit xml = XmlModel.Get<XmlZhenqiSuit>(list[j].id);
            // levelTotal is snapped down to a tier threshold taken from effect_2. With thresholds
            // 10, 20 and 30, a total of 25 becomes 20, 20 stays 20, and 5 becomes 0. A total above
            // the last threshold, such as 35, falls out of the loop unchanged.
            List<int> xmlLevels = XmlZhenqiSuit.AllLevel(xml.effect_2);
            for (int i = 0; i < xmlLevels.Count; i++)
            {
                if (levelTotal < xmlLevels[0])
                {
                    levelTotal = 0;
                    break;
                }
                else if (levelTotal < xmlLevels[i])
                {
                    levelTotal = xmlLevels[i - 1];
                    break;
                }
                else if (levelTotal == xmlLevels[i])
                {
                    levelTotal = xmlLevels[i];
                    break;
                }
            }

            // The highest piece-count tier reached (8, 6, 4 or 2) picks the effect string. Fewer
            // than two pieces gives an empty string, and GetSuitEffect then receives the snapped
            // level.
            string effect = XmlZhenqiSuit.GetSuitEffect((suitCounter >= 8 ? xml.effect_8 : (suitCounter >= 6 ? xml.effect_6 : (suitCounter >= 4 ? xml.effect_4 : (suitCounter >= 2 ? xml.effect_2 : string.Empty)))), levelTotal);
            if (effect != string.Empty)
            {
                string[] effects = effect.Split('|');
                for (int i = 0; i < effects.Length; i++)
                {
                    string[] kv = effects[i].Split(',');
                    // The numeric row is fetched with the raw string key, using the string-keyed
                    // lookup, before the key is parsed.
                    XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(kv[0]);
                    int key = int.Parse(kv[0]);
                    float value = float.Parse(kv[1]);
                    if (numericMap.ContainsKey(key))
                    {
                        numericMap[key] += num.num_type == 1 ? value : (num.num_type == 2 ? value / 1000 : value / 1000);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shared by the awaken tier and slot paths. A null row adds nothing, and each "key,value"
    /// entry adds the raw value when num_type is 1 and value/1000 otherwise.
    /// </summary>
    private static void SetAwakenEquipData(XmlHeroAwakenDirect xml, Dictionary<int, float> numericMap)
    {
        if (xml != null)
        {
            string[] attrs = xml.add_attribute.Split('|');
            for (int j = 0; j < attrs.Length; j++)
            {
                string[] kv = attrs[j].Split(',');
                if (kv.Length < 2)
                {
                    continue;
                }
                int key = int.Parse(kv[0]);
                float value = float.Parse(kv[1]);
                XmlNumericBaseCell num = XmlModel.Get<XmlNumericBaseCell>(key);
                if (numericMap.ContainsKey(key))
                {
                    numericMap[key] += num.num_type == 1 ? value : value / 1000;
                }
            }
        }
    }
    //查找可能激活的属性加成关系
    public static int GetHeroActiveUnionNum(HeroValue hero)
    {
        // Counts the union requirements that name this hero as a type-1 member while the hero is
        // not in the lineup. The unions searched are those of lineup heroes, excluding hpos 1, the
        // position selected in FormationController, and positions above 6. One union can add more
        // than once if several lineup heroes list it.
        int num = 0;//个数
        List<HeroValue> heros = GetGlobalModel().GetLineupHeroes();
        Dictionary<int, HeroValue> onlineDic = new Dictionary<int, HeroValue>();
        for (int i = 0; i < heros.Count; i++)
        {
            // Keyed by hero_id with Add, so two lineup heroes sharing a hero_id would throw here.
            onlineDic.Add(heros[i].hero_id, heros[i]);
        }
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].hpos == 1 || heros[i].hpos == FormationController.selectedHPos || heros[i].hpos > 6)//没有站位的或者主角或者位置重复的或者是替补
            {
                continue;
            }
            List<UnionValue> allUnions = GetHeroUnions(heros[i]);
            for (int j = 0; j < allUnions.Count; j++)//所有的优先组合
            {
                XmlUnion xml = XmlModel.Get<XmlUnion>(allUnions[j].id);
                string[] needs = xml.group_heros_id.Split('|');
                for (int k = 0; k < needs.Length; k++)
                {
                    string[] kv = needs[k].Split(',');
                    if (int.Parse(kv[0]) == 1 && int.Parse(kv[1]) == hero.hero_id && onlineDic.ContainsKey(hero.hero_id) == false)//否则的话表示上阵的中缺少此人,才要加上去
                    {
                        num++;
                    }
                }
            }
        }
        return num;
    }
    /// <summary>
    /// Counts type-3 requirements naming this item among the selected hero's unions, whether they
    /// are active or not. With no selected hero the result is 0.
    /// </summary>
    public static int GetEquipActiveUnionNum(EquipValue equip)
    {
        int num = 0;//个数
        if (GetGlobalModel().SelectedHero == null)
        {
            return 0;
        }
        List<UnionValue> allUnions = GetHeroUnions(GetGlobalModel().SelectedHero);
        for (int j = 0; j < allUnions.Count; j++)//所有的优先组合
        {
            XmlUnion xml = XmlModel.Get<XmlUnion>(allUnions[j].id);
            string[] needs = xml.group_heros_id.Split('|');
            for (int k = 0; k < needs.Length; k++)
            {
                string[] kv = needs[k].Split(',');
                if (int.Parse(kv[0]) == 3 && int.Parse(kv[1]) == equip.item_id)//查找配点装备的条件
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Works like GetEquipActiveUnionNum, but counts type-2 requirements matched against the
    /// treasure's item_id.
    /// </summary>
    public static int GetTreasureActiveUnionNum(TreasureValue treasure)
    {
        int num = 0;//个数
        if (GetGlobalModel().SelectedHero == null)
        {
            return 0;
        }
        List<UnionValue> allUnions = GetHeroUnions(GetGlobalModel().SelectedHero);
        for (int j = 0; j < allUnions.Count; j++)//所有的优先组合
        {
            XmlUnion xml = XmlModel.Get<XmlUnion>(allUnions[j].id);
            string[] needs = xml.group_heros_id.Split('|');
            for (int k = 0; k < needs.Length; k++)
            {
                string[] kv = needs[k].Split(',');
                if (int.Parse(kv[0]) == 2 && int.Parse(kv[1]) == treasure.item_id)//查找配点神器的条件
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Collects the ids of unions that are active for any lineup hero and list this hero as a
    /// type-1 member. The dictionary serves as a set, so a union shared by several lineup heroes
    /// appears once.
    /// </summary>
    public static Dictionary<int, bool> GetActiveUnion(HeroValue hero)
    {
        Dictionary<int, bool> dic = new Dictionary<int, bool>();//所有激活的关系id集合
        List<HeroValue> heros = GetGlobalModel().GetLineupHeroes();
        for (int i = 0; i < heros.Count; i++)//已上阵佣兵
        {
            List<UnionValue> allUnions = GetHeroUnions(heros[i]);
            for (int j = 0; j < allUnions.Count; j++)//所有的优先组合
            {
                if (allUnions[j].isActive)//佣兵所有激活的优先组合
                {
                    XmlUnion xml = XmlModel.Get<XmlUnion>(allUnions[j].id);
                    string[] needs = xml.group_heros_id.Split('|');
                    for (int k = 0; k < needs.Length; k++)
                    {
                        // Every requirement entry must hold at least two comma fields, since both
                        // are parsed without a length check.
                        int type = int.Parse(needs[k].Split(',')[0]);
                        int id = int.Parse(needs[k].Split(',')[1]);
                        if (type == 1 && hero.hero_id == id && dic.ContainsKey(allUnions[j].id) == false)
                        {
                            dic.Add(allUnions[j].id, true);
                        }
                    }
                }
            }
        }
        return dic;
    }
}
