using System.Collections.Generic;

/// <summary>
/// One group of the collection summary. Data is a List&lt;CollectActivitySumValue&gt; of one kind
/// (type "hero", "item" or "treasure"): how many entries are activated out of all, and each entry's
/// name, activated ones in green with their level.
/// </summary>
public class CollectActivitySumCanvas : UIScriptBehaviour
{
    private UILabel mCount;
    private UILabel mNames;

    protected override void Start()
    {
        mCount = UnityHelper.GetLabel(transform, "Count");
        mNames = UnityHelper.GetLabel(transform, "Names");
        base.Start();
    }

    private static string NameOf(CollectActivitySumValue value)
    {
        if (value.type == "hero")
        {
            XmlHero hero = XmlModel.Get<XmlHero>(value.id);
            return hero != null ? hero.name : string.Empty;
        }
        if (value.type == "treasure")
        {
            XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(value.id);
            return treasure != null ? treasure.name : string.Empty;
        }
        XmlItemArm arm = XmlModel.Get<XmlItemArm>(value.id);
        return arm != null ? arm.name : string.Empty;
    }

    protected override void CommitData()
    {
        List<CollectActivitySumValue> list = mData as List<CollectActivitySumValue>;
        if (list == null)
        {
            return;
        }
        int activated = 0;
        string names = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            // Heroes count as activated at 1, equipment and treasures at 2.
            bool on = list[i].type == "hero" ? list[i].activate == 1 : list[i].activate == 2;
            if (on)
            {
                activated++;
                names += "[00ff00]" + NameOf(list[i]) + " Lv." + list[i].level + "[-]\n";
            }
            else
            {
                names += NameOf(list[i]) + "\n";
            }
        }
        mCount.text = activated + "/" + list.Count;
        mNames.text = names;
    }
}
