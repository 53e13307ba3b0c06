/*
 * Pairs the HeroShowOnlineVO state with the resource list that HeroShowBtnController scrolls.
 */
using System.Collections.Generic;

public class HeroShowActivityRewardVO
{
    public HeroShowOnlineVO heroShowOnlineVO;
    public List<ResourceValue> listRes;
}
