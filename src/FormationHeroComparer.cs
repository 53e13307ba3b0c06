/*
 * Orders HeroValue items in ascending order of their hpos field.
 */
using System;
using System.Collections.Generic;

public class FormationHeroComparer : IComparer<HeroValue>
{
    public int Compare(HeroValue valueA, HeroValue valueB)
    {
        return valueA.hpos.CompareTo(valueB.hpos);
    }
}
