/*
 * Ranks pairs of game records for sorting by chaining keys: each Compare tries one key and moves
 * to the next only while the result is still 0. Each ordering lives in a generic IComparer<T>.
 * Many types also get a non-generic IComparer adapter that casts its object arguments and forwards
 * to the generic comparer's shared Instance, so both forms rank identically. The two Union
 * comparers add a leading key before forwarding the same way. Every class keeps one lazily built
 * static instance. A negative result puts the first argument earlier; keys compared as B against A
 * put larger values first, and many chains end on an ascending id so records equal on every other
 * key still get a fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders EquipValue records by these keys in turn: equipped (hpos above zero) first, then
/// descending config quality, descending level, descending config qualifications, and ascending
/// config id.
/// </summary>
public class EquipValueComparer : IComparer<EquipValue>
{
    /// <summary>
    /// Built on the first read of Instance and reused after that; within this class only that
    /// getter assigns it.
    /// </summary>
    private static EquipValueComparer mInstance = null;
    
    /// <summary>
    /// The first call creates the comparer and each later call returns that same object, so callers
    /// can pass Instance straight to a sort without creating a new comparer each time.
    /// </summary>
    public static EquipValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new EquipValueComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(EquipValue valueA, EquipValue valueB)
    {
        int order = 0;

        // Only a positive hpos against a zero hpos separates the pair. Both positive or both zero
        // leave order at 0, and so does a negative hpos against zero, so the later keys decide.
        // Example: A hpos 0 quality 5, B hpos 2 quality 3 gives 1, so B leads despite its lower
        // quality.
        if(valueA.hpos > 0 && valueB.hpos == 0)
            order = -1;
        else if(valueA.hpos == 0 && valueB.hpos > 0)
            order = 1;

        if(order == 0)
        {
            // Config records are fetched by item_id only after the hpos test ties, so pairs
            // already split by hpos need no lookup.
            XmlItemArm xmlA =  XmlModel.Get<XmlItemArm>(valueA.item_id);
            XmlItemArm xmlB = XmlModel.Get<XmlItemArm>(valueB.item_id);

            // Operands are reversed to get descending quality. Example: A quality 5, B quality 3
            // gives 3.CompareTo(5) = -1, so A comes first.
            order = xmlB.quality.CompareTo(xmlA.quality);

            if(order == 0)
            {
                order = valueB.level.CompareTo(valueA.level);
            }
            
            if(order == 0)
            {
                order = xmlB.qualifications.CompareTo(xmlA.qualifications);
            }

            if(order == 0)
            {
                // The last key ascends on the config record's id, so two items equal on every
                // earlier key still come out in a fixed order.
                order = xmlA.id.CompareTo(xmlB.id);
            }

        }
        return order;
    }
}

/// <summary>
/// Adapter for sort APIs that take the non-generic System.Collections.IComparer. Both arguments are
/// expected to be EquipValue, because the as-cast yields null for other types and the generic
/// comparer reads fields from each value.
/// </summary>
public class EquipComparer : IComparer
{
    private static EquipComparer mInstance = null;
    
    public static EquipComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new EquipComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        EquipValue valueA = objA as EquipValue;
        EquipValue valueB = objB as EquipValue;

        return EquipValueComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Lifts equipment that HeroHelper reports as having active unions above equipment with none, then
/// uses the full EquipValueComparer chain for everything else.
/// </summary>
public class EquipUnionComparer : IComparer
{
    private static EquipUnionComparer mInstance = null;
    
    public static EquipUnionComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new EquipUnionComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(object objA, object objB)
    {
        int order = 0;
        EquipValue valueA = objA as EquipValue; 
        EquipValue valueB = objB as EquipValue; 

        // The counts come from HeroHelper for each value. Only a positive count against zero
        // splits the pair here.
        int unionNumA = HeroHelper.GetEquipActiveUnionNum(valueA);
        int unionNumB = HeroHelper.GetEquipActiveUnionNum(valueB);

        // Example: union counts 2 and 0 give -1 before hpos or quality are looked at. Counts 2 and
        // 3, or 0 and 0, leave order at 0 and fall through to the equipment ordering.
        if(unionNumA > 0 && unionNumB == 0)
            order = -1;
        else if(unionNumB > 0 && unionNumA == 0)
            order = 1;
        
        if(order == 0)
        {
            order = EquipValueComparer.Instance.Compare(valueA, valueB);
        }
        return order;
    }
}

/// <summary>
/// Applies the same key chain as EquipValueComparer to EquipDressValue: hpos above zero first, then
/// descending quality, descending level, descending qualifications, and ascending id. The quality,
/// qualifications and id are read from XmlDress records.
/// </summary>
public class EquipDressValueComparer : IComparer<EquipDressValue>
{
    private static EquipDressValueComparer mInstance = null;
    
    public static EquipDressValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new EquipDressValueComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(EquipDressValue valueA, EquipDressValue valueB)
    {
        int order = 0;

        if(valueA.hpos > 0 && valueB.hpos == 0)
            order = -1;
        else if(valueA.hpos == 0 && valueB.hpos > 0)
            order = 1;

        if(order == 0)
        {
            XmlDress xmlA =  XmlModel.Get<XmlDress>(valueA.item_id);
            XmlDress xmlB = XmlModel.Get<XmlDress>(valueB.item_id);

            order = xmlB.quality.CompareTo(xmlA.quality);

            if(order == 0)
            {
                order = valueB.level.CompareTo(valueA.level);
            }
            
            if(order == 0)
            {
                order = xmlB.qualifications.CompareTo(xmlA.qualifications);
            }

            if(order == 0)
            {
                order = xmlA.id.CompareTo(xmlB.id);
            }
        }
        return order;
    }
}

/// <summary>
/// Non-generic adapter that casts both objects to EquipDressValue and returns
/// EquipDressValueComparer's result.
/// </summary>
public class EquipDressComparer : IComparer
{
    private static EquipDressComparer mInstance = null;
    
    public static EquipDressComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new EquipDressComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        EquipDressValue valueA = objA as EquipDressValue;
        EquipDressValue valueB = objB as EquipDressValue;

        return EquipDressValueComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Orders fragment stacks with complete stacks first, then descending quality, descending count,
/// and ascending item_id.
/// </summary>
public class EquipFragmentValueComparer : IComparer<EquipFragmentValue>
{
    private static EquipFragmentValueComparer mInstance = null;
    
    public static EquipFragmentValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new EquipFragmentValueComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(EquipFragmentValue valueA, EquipFragmentValue valueB)
    {
        // Both records are fetched up front because the very first key needs each fragment's
        // need_part.
        XmlItemFragment xmlA =  XmlModel.Get<XmlItemFragment>(valueA.item_id);
        XmlItemFragment xmlB = XmlModel.Get<XmlItemFragment>(valueB.item_id);
        
        int order = 0;

        // Each value is measured against its own record's need_part, not against a shared
        // threshold. Example: A num 30 with need_part 30, against B num 50 with need_part 80,
        // gives -1, so the smaller but complete stack leads.
        if(valueA.num >= xmlA.need_part && valueB.num < xmlB.need_part)
            order = -1;
        else if(valueA.num < xmlA.need_part && valueB.num >= xmlB.need_part)
            order = 1;
            
        if(order == 0)
        {
            order = xmlB.quality.CompareTo(xmlA.quality);
        }
        
        if(order == 0)
        {
            // Among stacks that are equally complete and of equal quality, the larger num comes
            // first.
            order = valueB.num.CompareTo(valueA.num);
        }
        
        if(order == 0)
        {
            order = valueA.item_id.CompareTo(valueB.item_id);
        }
        return order;
    }
}

/// <summary>
/// Non-generic adapter that casts both objects to EquipFragmentValue and forwards them to
/// EquipFragmentValueComparer.
/// </summary>
public class EquipFragmentComparer : IComparer
{
    private static EquipFragmentComparer mInstance = null;
    
    public static EquipFragmentComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new EquipFragmentComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        EquipFragmentValue valueA = objA as EquipFragmentValue;
        EquipFragmentValue valueB = objB as EquipFragmentValue;

        return EquipFragmentValueComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Applies the EquipValueComparer key chain to TreasureValue: hpos above zero first, then
/// descending quality, descending level, descending qualifications, and ascending id. The config
/// fields come from XmlItemTreasure.
/// </summary>
public class TreasureValueComparer : IComparer<TreasureValue>
{
    private static TreasureValueComparer mInstance = null;
    
    public static TreasureValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new TreasureValueComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(TreasureValue valueA, TreasureValue valueB)
    {
        int order = 0;

        if(valueA.hpos > 0 && valueB.hpos == 0)
            order = -1;
        else if(valueA.hpos == 0 && valueB.hpos > 0)
            order = 1;

        if(order == 0)
        {
            XmlItemTreasure xmlA =  XmlModel.Get<XmlItemTreasure>(valueA.item_id);
            XmlItemTreasure xmlB = XmlModel.Get<XmlItemTreasure>(valueB.item_id);

            order = xmlB.quality.CompareTo(xmlA.quality);
            
            if(order == 0)
            {
                order = valueB.level.CompareTo(valueA.level);
            }
            
            if(order == 0)
            {
                order = xmlB.qualifications.CompareTo(xmlA.qualifications);
            }
            
            if(order == 0)
            {
                order = xmlA.id.CompareTo(xmlB.id);
            }
        }
        return order;
    }
}

/// <summary>
/// Non-generic adapter that casts both objects to TreasureValue and forwards them to
/// TreasureValueComparer.
/// </summary>
public class TreasureComparer : IComparer
{
    private static TreasureComparer mInstance = null;
    
    public static TreasureComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new TreasureComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        TreasureValue valueA = objA as TreasureValue;
        TreasureValue valueB = objB as TreasureValue;

        return TreasureValueComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Treasure counterpart of EquipUnionComparer. Treasures with a positive count from
/// HeroHelper.GetTreasureActiveUnionNum lead those with zero, and any other pair is settled by
/// TreasureValueComparer.
/// </summary>
public class TreasureUnionComparer : IComparer
{
    private static TreasureUnionComparer mInstance = null;
    
    public static TreasureUnionComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new TreasureUnionComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(object objA, object objB)
    {
        int order = 0;
        TreasureValue valueA = objA as TreasureValue; 
        TreasureValue valueB = objB as TreasureValue; 
        
        int unionNumA = HeroHelper.GetTreasureActiveUnionNum(valueA);
        int unionNumB = HeroHelper.GetTreasureActiveUnionNum(valueB);
        
        if(unionNumA > 0 && unionNumB == 0)
            order = -1;
        else if(unionNumB > 0 && unionNumA == 0)
            order = 1;
        
        if(order == 0)
        {
            order = TreasureValueComparer.Instance.Compare(valueA, valueB);
        }
        return order;
    }
}

/// <summary>
/// Orders DirectValue records by the config list_sort ascending, then descending quality, then
/// ascending item_id. Unlike the equipment orderings, it has no hpos key.
/// </summary>
public class DirectValueComparer : IComparer<DirectValue>
{
    private static DirectValueComparer mInstance = null;
    
    public static DirectValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new DirectValueComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(DirectValue valueA, DirectValue valueB)
    {
        XmlItemDirect xmlA =  XmlModel.Get<XmlItemDirect>(valueA.item_id);
        XmlItemDirect xmlB = XmlModel.Get<XmlItemDirect>(valueB.item_id);
        
        // Here the operands are in natural order, so the smaller list_sort comes first. Example:
        // list_sort 1 against 4 gives -1.
        int order = xmlA.list_sort.CompareTo(xmlB.list_sort);
        
        if(order == 0)
        {
            order = xmlB.quality.CompareTo(xmlA.quality);
        }
        
        if(order == 0)
        {
            order = valueA.item_id.CompareTo(valueB.item_id);
        }
        return order;
    }
}

/// <summary>
/// Non-generic adapter that casts both objects to DirectValue and forwards them to
/// DirectValueComparer.
/// </summary>
public class DirectComparer : IComparer
{
    private static DirectComparer mInstance = null;
    
    public static DirectComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new DirectComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        DirectValue valueA = objA as DirectValue;
        DirectValue valueB = objB as DirectValue;

        return DirectValueComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Orders DaoHengHeroValue records by their own quality field, descending, then by hero_id
/// ascending. It uses no config lookup.
/// </summary>
public class DaoHengComparer : IComparer<DaoHengHeroValue>
{
    private static DaoHengComparer mInstance = null;
    
    public static DaoHengComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new DaoHengComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(DaoHengHeroValue valueA, DaoHengHeroValue valueB)
    {
        int order = valueB.quality.CompareTo(valueA.quality);
        
        if(order == 0)
        {
            order = valueA.hero_id.CompareTo(valueB.hero_id);
        }
        
        return order;
    }
}

/// <summary>
/// Same record type as DaoHengComparer, but with a leading is_on key compared B against A. Records
/// with the larger is_on value come before the rest, and only then do quality and hero_id apply.
/// </summary>
public class DaoHengValueComparer : IComparer<DaoHengHeroValue>
{
    private static DaoHengValueComparer mInstance = null;
    
    public static DaoHengValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new DaoHengValueComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(DaoHengHeroValue valueA, DaoHengHeroValue valueB)
    {
        int order = valueB.is_on.CompareTo(valueA.is_on);
        
        if(order == 0)
        {
            order = valueB.quality.CompareTo(valueA.quality);
        }
        
        if(order == 0)
        {
            order = valueA.hero_id.CompareTo(valueB.hero_id);
        }
        
        return order;
    }
}

/// <summary>
/// Orders HeroCheckValue entries by descending isSelected, then the hero's descending hero_level,
/// then descending qua, then descending qualifications from XmlHero, then ascending hero_id.
/// </summary>
public class DragonHeroValueComparer : IComparer<HeroCheckValue>
{
    private static DragonHeroValueComparer mInstance = null;
    
    public static DragonHeroValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new DragonHeroValueComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(HeroCheckValue valueA, HeroCheckValue valueB)
    {
        int order = valueB.isSelected.CompareTo(valueA.isSelected);//狗粮优先

        if(order == 0)
        {
            // Level outranks qua here. Example: A level 60 qua 2 against B level 40 qua 5 gives
            // 40.CompareTo(60) = -1, so A leads.
            order = valueB.hero.hero_level.CompareTo(valueA.hero.hero_level);
        }

        if(order == 0)
        {
            order = valueB.hero.qua.CompareTo(valueA.hero.qua);
        }
        
       
        if(order == 0)
        {
            // XmlHero records are looked up only when selection, level and qua all tie.
            XmlHero xmlA =  XmlModel.Get<XmlHero>(valueA.hero.hero_id);
            XmlHero xmlB = XmlModel.Get<XmlHero>(valueB.hero.hero_id);
            order = xmlB.qualifications.CompareTo(xmlA.qualifications);

            if(order == 0)
            {
                order = valueA.hero.hero_id.CompareTo(valueB.hero.hero_id);
            }
        }
        
        return order;
    }
}

/// <summary>
/// Orders EquipSaleValue entries by descending selectFalg, then the wrapped equip's descending
/// level, then descending quality, then descending qualifications, then ascending item_id.
/// </summary>
public class DragonEquipValueComparer : IComparer<EquipSaleValue>
{
    private static DragonEquipValueComparer mInstance = null;
    
    public static DragonEquipValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new DragonEquipValueComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(EquipSaleValue valueA, EquipSaleValue valueB)
    {
        int order = valueB.selectFalg.CompareTo(valueA.selectFalg);//狗粮优先
        
        if(order == 0)
        {
            // Level is compared before quality here, the reverse of EquipValueComparer. Example: A
            // level 40 quality 3 against B level 20 quality 5 gives -1, so A leads.
            order = valueB.equip.level.CompareTo(valueA.equip.level);
        }
      
        if(order == 0)
        {
            XmlItemArm xmlA =  XmlModel.Get<XmlItemArm>(valueA.equip.item_id);
            XmlItemArm xmlB = XmlModel.Get<XmlItemArm>(valueB.equip.item_id);

            order = xmlB.quality.CompareTo(xmlA.quality);
        
            if(order == 0)
            {
                 order = xmlB.qualifications.CompareTo(xmlA.qualifications);
            }
        
            if(order == 0)
            {
                order = valueA.equip.item_id.CompareTo(valueB.equip.item_id);
            }
        }
        
        return order;
    }
}

/// <summary>
/// Treasure counterpart of DragonEquipValueComparer. It orders by descending isSelected, then the
/// treasure's descending level, then descending XmlItemTreasure quality, then descending
/// qualifications, then ascending item_id.
/// </summary>
public class DragonTreasureValueComparer : IComparer<TreasureCheckValue>
{
    private static DragonTreasureValueComparer mInstance = null;
    
    public static DragonTreasureValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new DragonTreasureValueComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(TreasureCheckValue valueA, TreasureCheckValue valueB)
    {
        int order = valueB.isSelected.CompareTo(valueA.isSelected);//狗粮优先
        
        if(order == 0)
        {
            order = valueB.treasure.level.CompareTo(valueA.treasure.level);
        }
      
        if(order == 0)
        {
            XmlItemTreasure xmlA =  XmlModel.Get<XmlItemTreasure>(valueA.treasure.item_id);
            XmlItemTreasure xmlB = XmlModel.Get<XmlItemTreasure>(valueB.treasure.item_id);

            order = xmlB.quality.CompareTo(xmlA.quality);
        
            if(order == 0)
            {
                 order = xmlB.qualifications.CompareTo(xmlA.qualifications);
            }
        
            if(order == 0)
            {
                order = valueA.treasure.item_id.CompareTo(valueB.treasure.item_id);
            }
        }
        
        return order;
    }
}

/// <summary>
/// Orders DaoHengFood by quality alone and in ascending order, so the lowest quality comes first.
/// This is the opposite direction to the other quality keys here, and equal qualities compare as 0.
/// </summary>
public class DaoHengFoodComparer : IComparer<DaoHengFood>
{
    private static DaoHengFoodComparer mInstance = null;
    
    public static DaoHengFoodComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new DaoHengFoodComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(DaoHengFood valueA, DaoHengFood valueB)
    {
        int order = valueA.quality.CompareTo(valueB.quality);
        return order;
    }
}

/// <summary>
/// Orders TacticsValue by combine descending, with fid ascending breaking ties.
/// </summary>
public class TacticsValueComparer: IComparer<TacticsValue>
{
    private static TacticsValueComparer mInstance = null;
    
    public static TacticsValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new TacticsValueComparer();
            }
            
            return mInstance;
        }
    }
    public int Compare(TacticsValue valueA, TacticsValue valueB)
    {
        int order = valueB.combine.CompareTo(valueA.combine);

        if(order == 0)
        {
            order = valueA.fid.CompareTo(valueB.fid);
        }

        return order;
    }
}

/// <summary>
/// Non-generic adapter that casts both objects to TacticsValue and forwards them to
/// TacticsValueComparer.
/// </summary>
public class TacticsComparer : IComparer
{
    private static TacticsComparer mInstance = null;
    
    public static TacticsComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new TacticsComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(object objA, object objB)
    {
        TacticsValue valueA = objA as TacticsValue;
        TacticsValue valueB = objB as TacticsValue;

        return TacticsValueComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Orders StoneValue records with a nonzero suit first, then by descending XmlFushi quality, then
/// ascending minor_type, then by more wash_add entries first.
/// </summary>
public class StoneValueComparer : IComparer<StoneValue>
{
    private static StoneValueComparer mInstance = null;
    
    public static StoneValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new StoneValueComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(StoneValue valueA, StoneValue valueB)
    {
        int order = 0;

        // The two ifs test opposite cases, so at most one of them assigns. Any nonzero suit,
        // negative included, counts as being in a suit.
        if(valueA.suit != 0 && valueB.suit == 0)
            order = -1;

        if(valueA.suit == 0 && valueB.suit != 0)
            order = 1;

        if(order == 0)
        {
            XmlFushi xmlA =  XmlModel.Get<XmlFushi>(valueA.item_id);
            XmlFushi xmlB = XmlModel.Get<XmlFushi>(valueB.item_id);
            
            order = xmlB.quality.CompareTo(xmlA.quality);
            
            if(order == 0)
            {
                order = xmlA.minor_type.CompareTo(xmlB.minor_type);
            }
            
            if(order == 0)
            {
                // Both values need a non-null wash_add array, because its Length is read. Example:
                // lengths 3 and 1 give 1.CompareTo(3) = -1, so the stone with three entries leads.
                order = valueB.wash_add.Length.CompareTo(valueA.wash_add.Length);
            }
        }
        return order;
    }
}

/// <summary>
/// Non-generic adapter that casts both objects to StoneValue and forwards them to
/// StoneValueComparer.
/// </summary>
public class StoneComparer : IComparer
{
    private static StoneComparer mInstance = null;
    
    public static StoneComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new StoneComparer();
            }
            
            return mInstance;
        }
    }

    public int Compare(object objA, object objB)
    {
        StoneValue valueA = objA as StoneValue;
        StoneValue valueB = objB as StoneValue;

        return StoneValueComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Here the names are swapped compared with the other pairs in this file. The class with the
/// ValueComparer name is the non-generic adapter, and it delegates to SundriesShopItemComparer.
/// </summary>
public class SundriesShopItemValueComparer: IComparer
{
    private static SundriesShopItemValueComparer mInstance = null;
    
    public static SundriesShopItemValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new SundriesShopItemValueComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(object objA, object objB)
    {
        SundriesShopItemValue valueA = objA as SundriesShopItemValue;
        SundriesShopItemValue valueB = objB as SundriesShopItemValue;
        
        return SundriesShopItemComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Orders SundriesShopItemValue with items whose hnum is positive first, then by id ascending.
/// </summary>
public class SundriesShopItemComparer : IComparer<SundriesShopItemValue>
{
    private static SundriesShopItemComparer mInstance = null;
    
    public static SundriesShopItemComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new SundriesShopItemComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(SundriesShopItemValue valueA, SundriesShopItemValue valueB)
    {
        int order = 0;
        
        // Zero and negative hnum are grouped together. Example: A hnum 0 against B hnum -1 leaves
        // order at 0, so id decides. A hnum 3 against B hnum 0 gives -1.
        if(valueA.hnum > 0 && valueB.hnum <= 0)
            order = -1;
        else if(valueA.hnum <= 0 && valueB.hnum > 0)
            order = 1;
        
        if(order == 0)
        {
            order = valueA.id.CompareTo(valueB.id);
        }
        return order;
    }
}

/// <summary>
/// Orders LinkageValue by id ascending and uses no other key.
/// </summary>
public class LinkageComparer : IComparer<LinkageValue>
{
    private static LinkageComparer mInstance = null;
    
    public static LinkageComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new LinkageComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(LinkageValue valueA, LinkageValue valueB)
    {
        int order = valueA.id.CompareTo(valueB.id);
        return order;
    }
}
/// <summary>
/// Orders snatch targets with minor_type 8 or 9 ahead of all others. Within each group it orders by
/// descending quality, then by ascending config id.
/// </summary>
public class SnatchTreasureValueComparer : IComparer<SnatchTreasureItemValue>
{
    private static SnatchTreasureValueComparer mInstance = null;
    
    public static SnatchTreasureValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new SnatchTreasureValueComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(SnatchTreasureItemValue valueA, SnatchTreasureItemValue valueB)
    {
        int order = 0;
        // Both records are looked up by treaid before any key is tried, since the first key reads
        // minor_type from each.
        XmlItemTreasure xmlA =  XmlModel.Get<XmlItemTreasure>(valueA.treaid);
        XmlItemTreasure xmlB = XmlModel.Get<XmlItemTreasure>(valueB.treaid);
        
        if (xmlA.minor_type == 8 || xmlA.minor_type == 9)
        {
            if (xmlB.minor_type != 8 && xmlB.minor_type != 9)
            {
                order = -1;
            }
        }
        else if (xmlA.minor_type != 8 && xmlA.minor_type != 9)
        {
            if (xmlB.minor_type == 8 || xmlB.minor_type == 9)
            {
                order = 1;
            }
        }
        
        if (order == 0)
        {
            order = xmlB.quality.CompareTo(xmlA.quality);
            
            if (order == 0)
            {
                order = xmlA.id.CompareTo(xmlB.id);
            }
        }
        
        return order;
    }
}

/// <summary>
/// Non-generic adapter that casts both objects to SnatchTreasureItemValue and forwards them to
/// SnatchTreasureValueComparer.
/// </summary>
public class SnatchTreasureComparer : IComparer
{
    private static SnatchTreasureComparer mInstance = null;
    
    public static SnatchTreasureComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new SnatchTreasureComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(object objA, object objB)
    {
        SnatchTreasureItemValue valueA = objA as SnatchTreasureItemValue;
        SnatchTreasureItemValue valueB = objB as SnatchTreasureItemValue;
        
        return SnatchTreasureValueComparer.Instance.Compare(valueA, valueB);
    }
}


/// <summary>
/// Orders EquipValue by the config minor_type ascending alone. Items with the same minor_type
/// compare as 0, and no hpos, quality or id key follows.
/// </summary>
public class EquipPositionValueComparer : IComparer<EquipValue>
{
    private static EquipPositionValueComparer mInstance = null;
    
    public static EquipPositionValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new EquipPositionValueComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(EquipValue valueA, EquipValue valueB)
    {
        XmlItemArm xmlA =  XmlModel.Get<XmlItemArm>(valueA.item_id);
        XmlItemArm xmlB = XmlModel.Get<XmlItemArm>(valueB.item_id);        
        int order = xmlA.minor_type.CompareTo(xmlB.minor_type);
        return order;
    }
}


/// <summary>
/// Non-generic adapter that casts both objects to TreasureStoneValue and forwards them to
/// TreasureStoneValueComparer. Here the adapter comes before the generic class it uses.
/// </summary>
public class TreasureStoneComparer : IComparer
{
    private static TreasureStoneComparer mInstance = null;
    
    public static TreasureStoneComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new TreasureStoneComparer();
            }
            
            return mInstance;
        }
    }
    
    public int Compare(object objA, object objB)
    {
        TreasureStoneValue valueA = objA as TreasureStoneValue;
        TreasureStoneValue valueB = objB as TreasureStoneValue;
        
        return TreasureStoneValueComparer.Instance.Compare(valueA, valueB);
    }
}

/// <summary>
/// Orders TreasureStoneValue by XmlItemTreasureGem quality alone, in descending order. Stones of
/// equal quality compare as 0.
/// </summary>
public class TreasureStoneValueComparer : IComparer<TreasureStoneValue>
{
    private static TreasureStoneValueComparer mInstance = null;

    public static TreasureStoneValueComparer Instance
    {
        get
        {
            if(mInstance == null)
            {
                mInstance = new TreasureStoneValueComparer();
            }

            return mInstance;
        }
    }

    public int Compare(TreasureStoneValue valueA, TreasureStoneValue valueB)
    {
        XmlItemTreasureGem xmlA = XmlModel.Get<XmlItemTreasureGem>(valueA.item_id);
        XmlItemTreasureGem xmlB = XmlModel.Get<XmlItemTreasureGem>(valueB.item_id);
        int order = xmlB.quality.CompareTo(xmlA.quality);
        return order;
    }
}
