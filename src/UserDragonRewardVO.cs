/*
 * Holds rewardinfo and bosskill ResourceValue lists with hurthp and batch.
 */
using System.Collections.Generic;

public class UserDragonRewardVO
{
    public List<ResourceValue> rewardinfo;
    public List<ResourceValue> bosskill;
    public int hurthp;
    public int batch;
}
