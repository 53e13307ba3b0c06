/*
 * Holds a list of HeroValue entries together with a max integer.
 */
using System.Collections.Generic;

public class GetHeroListVO
{
    public List<HeroValue> herolist;
    public int max;
}
