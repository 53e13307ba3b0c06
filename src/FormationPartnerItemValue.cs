/*
 * Holds a HeroValue, a unions string, maxUnion, nowAcitveUnions and nested lists of
 * ParnerHeadItemValue.
 */
using System.Collections.Generic;

public class FormationPartnerItemValue
{
    public HeroValue hero;
    public string unions;
    public int maxUnion;
    public int nowAcitveUnions;
    public List<List<ParnerHeadItemValue>> parnerHeadItemData;
}
