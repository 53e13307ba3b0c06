/*
 * Defines sort orders for hero, hero-fragment and item records, each as a lazily created singleton
 * comparer. The typed IComparer<T> classes hold the ordering rules. Each applies a leading split,
 * such as active, positioned, equipped or ready to compose, and then breaks ties with static data
 * fetched through XmlModel.Get and with instance fields. The non-generic IComparer classes cast
 * both objects with as and delegate to a typed comparer, so sorts over untyped collections get the
 * same order. HeroUnionComparer adds one extra leading rule before reusing the hero order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroValueComparer : IComparer<HeroValue>
{
    /// <summary>
    /// Created on the first read of Instance and reused after that. The comparer has no per-call
    /// state, so one instance serves every sort; the other comparers here follow the same pattern.
    /// </summary>
    private static HeroValueComparer mInstance = null;

    public static HeroValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new HeroValueComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Returns a negative value when valueA sorts first. Order: is_on equal to 1 first; then hpos
    /// from 1 to 6 before hpos 0 or 7 and above; then quality, relive_level, hero_level and
    /// qualifications, each descending; finally ascending static hero id.
    /// </summary>
    public int Compare(HeroValue valueA, HeroValue valueB)
    {
        int result = 0;

        if (valueA.is_on == 1 && valueB.is_on != 1)
        {
            result = -1;
        }
        else if (valueA.is_on != 1 && valueB.is_on == 1)
        {
            result = 1;
        }

        if (result == 0)
        {
            // A negative hpos matches neither branch, so at this step it ties with anything and
            // the later rules decide.
            if (valueA.hpos > 0 && valueA.hpos < 7)
            {
                if (valueB.hpos == 0 || valueB.hpos >= 7)
                {
                    result = -1;
                }
            }
            else if (valueA.hpos == 0 || valueA.hpos >= 7)
            {
                if (valueB.hpos > 0 && valueB.hpos < 7)
                {
                    result = 1;
                }
            }
        }

        if (result == 0)
        {
            XmlHero heroA = XmlModel.Get<XmlHero>(valueA.hero_id);
            XmlHero heroB = XmlModel.Get<XmlHero>(valueB.hero_id);
            // The arguments are swapped to sort descending. With quality 3 for A and 5 for B,
            // 5.CompareTo(3) is 1, which places B first.
            result = heroB.quality.CompareTo(heroA.quality);

            if (result == 0)
            {
                result = valueB.relive_level.CompareTo(valueA.relive_level);
            }
            if (result == 0)
            {
                result = valueB.hero_level.CompareTo(valueA.hero_level);
            }
            if (result == 0)
            {
                // 武将资质大小
                result = heroB.qualifications.CompareTo(heroA.qualifications);

                // 武将编号
                if (result == 0)
                {
                    // Only this last key is ascending. Two records with the same hero_id still
                    // compare as 0.
                    result = heroA.id.CompareTo(heroB.id);
                }
            }
        }

        return result;
    }
}

public class HeroComparer : IComparer
{
    private static HeroComparer mInstance = null;

    public static HeroComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new HeroComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// An object that is not a HeroValue becomes null through as and is passed on to the typed
    /// comparer as null.
    /// </summary>
    public int Compare(object objA, object objB)
    {
        HeroValue valueA = objA as HeroValue;
        HeroValue valueB = objB as HeroValue;

        return HeroValueComparer.Instance.Compare(valueA, valueB);
    }
}

public class HeroUnionComparer : IComparer
{
    private static HeroUnionComparer mInstance = null;

    public static HeroUnionComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new HeroUnionComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Heroes with at least one active union, as counted by HeroHelper.GetHeroActiveUnionNum, sort
    /// before heroes with none. When both have some or both have none, the HeroValueComparer order
    /// decides.
    /// </summary>
    public int Compare(object objA, object objB)
    {
        HeroValue valueA = objA as HeroValue;
        HeroValue valueB = objB as HeroValue;

        int result = 0;

        int unionNumA = HeroHelper.GetHeroActiveUnionNum(valueA);
        int unionNumB = HeroHelper.GetHeroActiveUnionNum(valueB);

        if (unionNumA > 0 && unionNumB == 0)
        {
            result = -1;
        }
        else if (unionNumB > 0 && unionNumA == 0)
        {
            result = 1;
        }

        if (result == 0)
        {
            result = HeroValueComparer.Instance.Compare(valueA, valueB);
        }

        return result;
    }
}

public class GenuineValueComparer : IComparer<GenuineValue>
{
    private static GenuineValueComparer mInstance = null;

    public static GenuineValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GenuineValueComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Starts from a descending hero_id comparison, then overrides it whenever exactly one item has
    /// hpos above zero, putting the equipped one first. The static-data tie-breaks run only when
    /// the result is still 0, which needs equal hero_id and the same equipped state.
    /// </summary>
    public int Compare(GenuineValue valueA, GenuineValue valueB)
    {
        // With hero_id 2 for A and 5 for B the start value is 1. If A has hpos 3 and B has hpos 0,
        // the next step replaces it with -1 and A sorts first.
        int result = valueB.hero_id.CompareTo(valueA.hero_id);

        // 装备过的排在前面
        if (valueA.hpos > 0 && valueB.hpos == 0)
        {
            result = -1;
        }
        else if (valueA.hpos == 0 && valueB.hpos > 0)
        {
            result = 1;
        }

        if (result == 0)
        {
            XmlZhenqi xmlA = XmlModel.Get<XmlZhenqi>(valueA.item_id);
            XmlZhenqi xmlB = XmlModel.Get<XmlZhenqi>(valueB.item_id);
            // Higher quality first, then higher level, then ascending minor_type from the static
            // item entry.
            result = xmlB.quality.CompareTo(xmlA.quality);
            if (result == 0)
            {
                result = valueB.level.CompareTo(valueA.level);
            }
            if (result == 0)
            {
                result = xmlA.minor_type.CompareTo(xmlB.minor_type);
            }
        }

        return result;
    }
}

public class GenuineValueReverseComparer : IComparer<GenuineValue>
{
    private static GenuineValueReverseComparer mInstance = null;

    public static GenuineValueReverseComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GenuineValueReverseComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Same keys as GenuineValueComparer, except the equipped split is inverted so unequipped items
    /// come first.
    /// </summary>
    public int Compare(GenuineValue valueA, GenuineValue valueB)
    {
        int result = valueB.hero_id.CompareTo(valueA.hero_id);

        // 装备过的排在后面
        if (valueA.hpos > 0 && valueB.hpos == 0)
        {
            result = 1;
        }
        else if (valueA.hpos == 0 && valueB.hpos > 0)
        {
            result = -1;
        }

        if (result == 0)
        {
            XmlZhenqi xmlA = XmlModel.Get<XmlZhenqi>(valueA.item_id);
            XmlZhenqi xmlB = XmlModel.Get<XmlZhenqi>(valueB.item_id);
            result = xmlB.quality.CompareTo(xmlA.quality);
            if (result == 0)
            {
                result = valueB.level.CompareTo(valueA.level);
            }
            if (result == 0)
            {
                result = xmlA.minor_type.CompareTo(xmlB.minor_type);
            }
        }

        return result;
    }
}

public class GenuineStrengValueComparer : IComparer<GenuineValue>
{
    private static GenuineStrengValueComparer mInstance = null;

    public static GenuineStrengValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GenuineStrengValueComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Unequipped items come first, as in the reverse comparer, but the later keys flip direction:
    /// lower quality first, then lower level, then descending minor_type.
    /// </summary>
    public int Compare(GenuineValue valueA, GenuineValue valueB)
    {
        int result = valueB.hero_id.CompareTo(valueA.hero_id);

        // 装备过的排在后面
        if (valueA.hpos > 0 && valueB.hpos == 0)
        {
            result = 1;
        }
        else if (valueA.hpos == 0 && valueB.hpos > 0)
        {
            result = -1;
        }

        if (result == 0)
        {
            XmlZhenqi xmlA = XmlModel.Get<XmlZhenqi>(valueA.item_id);
            XmlZhenqi xmlB = XmlModel.Get<XmlZhenqi>(valueB.item_id);
            result = xmlA.quality.CompareTo(xmlB.quality);
            if (result == 0)
            {
                result = valueA.level.CompareTo(valueB.level);
            }
            if (result == 0)
            {
                result = xmlB.minor_type.CompareTo(xmlA.minor_type);
            }
        }

        return result;
    }
}

public class GenuineComparer : IComparer
{
    private static GenuineComparer mInstance = null;

    public static GenuineComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GenuineComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Same cast-and-delegate pattern as HeroComparer, using the equipped-first item order.
    /// </summary>
    public int Compare(object objA, object objB)
    {
        GenuineValue valueA = objA as GenuineValue;
        GenuineValue valueB = objB as GenuineValue;

        return GenuineValueComparer.Instance.Compare(valueA, valueB);
    }
}

public class GenuineReverseComparer : IComparer
{
    private static GenuineReverseComparer mInstance = null;

    public static GenuineReverseComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GenuineReverseComparer();
            }
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        GenuineValue valueA = objA as GenuineValue;
        GenuineValue valueB = objB as GenuineValue;

        return GenuineValueReverseComparer.Instance.Compare(valueA, valueB);
    }
}

public class HeroDebrisValueComparer : IComparer<HeroDebrisValue>
{
    private static HeroDebrisValueComparer mInstance = null;

    public static HeroDebrisValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new HeroDebrisValueComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Fragments whose num has reached the compose_num of their static entry sort before those
    /// still short. With compose_num 30, a count of 30 comes before a count of 10. Within each
    /// group, higher quality of the hero they compose comes first, then larger count, then
    /// ascending fragment id.
    /// </summary>
    public int Compare(HeroDebrisValue valueA, HeroDebrisValue valueB)
    {
        XmlHerosDebris xmlA = XmlModel.Get<XmlHerosDebris>(valueA.id);
        XmlHerosDebris xmlB = XmlModel.Get<XmlHerosDebris>(valueB.id);

        int result = 0;

        if (valueA.num >= xmlA.compose_num && valueB.num < xmlB.compose_num)
        {
            result = -1;
        }
        else if (valueA.num < xmlA.compose_num && valueB.num >= xmlB.compose_num)
        {
            result = 1;
        }

        if (result == 0)
        {
            // Quality is read from the hero named by compose_hero_id, not from the fragment entry.
            XmlHero heroA = XmlModel.Get<XmlHero>(xmlA.compose_hero_id);
            XmlHero heroB = XmlModel.Get<XmlHero>(xmlB.compose_hero_id);

            result = heroB.quality.CompareTo(heroA.quality);
            if (result == 0)
            {
                result = valueB.num.CompareTo(valueA.num);
            }
            if (result == 0)
            {
                result = valueA.id.CompareTo(valueB.id);
            }
        }

        return result;
    }
}

public class HeroDebrisComparer : IComparer
{
    private static HeroDebrisComparer mInstance = null;

    public static HeroDebrisComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new HeroDebrisComparer();
            }
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        HeroDebrisValue valueA = objA as HeroDebrisValue;
        HeroDebrisValue valueB = objB as HeroDebrisValue;

        return HeroDebrisValueComparer.Instance.Compare(valueA, valueB);
    }
}
