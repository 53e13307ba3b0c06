/*
 * Shows the details of one explore area: its name, the recommended power, the player's boss and
 * PVP records, and two reward lists parsed from the area's drop strings. Clicking a reward shows
 * its item details, and the Explore button reports "ClickStart" with the node's data through
 * onTrigger.
 */
using UnityEngine;

public class UIExploreNode : UIScriptBehaviour
{
    private UILabel mName;
    private UILabel mAbility;
    private UILabel mPoint;

    private UIListLayout mBossOutput;
    private UIListLayout mAreaOutput;


    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mAbility = UnityHelper.GetLabel(transform, "Ability");
        mPoint = UnityHelper.GetLabel(transform, "Point");

        // BOSS产出
        mBossOutput = UnityHelper.Get<UIListLayout>(transform, "BossOutput/ScrollView/Layout");

        // 全区产出
        mAreaOutput = UnityHelper.Get<UIListLayout>(transform, "AreaOutput/ScrollView/Layout");

        // One item renderer prefab serves both reward lists.
        GameObject render = AssetManager.LoadAtControls("GoodsItemRenderer");

        mBossOutput.ItemRenderer = render;
        mAreaOutput.ItemRenderer = render;

        mBossOutput.EventHandler = onClickRender;
        mAreaOutput.EventHandler = onClickRender;

        UIButton button = UnityHelper.GetButton(transform, "Explore");
        UIButton close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(button.onClick, OnClickExplore);
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreNodeValue item = mData as ExploreNodeValue;
        if (item != null)
        {
            // 获取策划需要显示的奖励
            XmlExploreArea xml = XmlModel.Get<XmlExploreArea>(item.area_id);
            if (xml == null)
            {
                return;
            }

            mName.text = xml.name;
            mAbility.text = "建議戰力:[00ff00] " + xml.fighting_adv;
            // Each [ff0000] ... [-] pair is a colour tag that turns only the number inside it red.
            mPoint.text = "你的本區域 BOSS戰績:[ff0000] " + (item.wb)
                            + "[-]    PVP戰績:[ff0000] " + (item.wpvp) + "[-]";

            // 显示BOSS掉落
            ListCollection data = new ListCollection();

            // Each '|'-separated entry is "bid,id,num", so "1,1001,5" gives bid 1, id 1001 and
            // count 5. Entries with fewer than three fields are skipped, and a non-numeric field
            // makes int.Parse throw.
            string[] array = xml.boss_dropshow.Split('|');
            for (int i = 0; i < array.Length; i++)
            {
                string[] temp = array[i].Split(',');
                if (temp.Length < 3)
                {
                    continue;
                }

                ResourceValue resource = new ResourceValue();
                resource.bid = int.Parse(temp[0]);
                resource.id = int.Parse(temp[1]);
                resource.num = int.Parse(temp[2]);

                data.Add(resource.ToValueByBID());
            }

            mBossOutput.DataProvider = data;

            // 显示全部掉落
            data = new ListCollection();

            // A fresh collection is used so the boss list is not changed when the area list is
            // filled.
            array = xml.explore_dropshow.Split('|');
            for (int i = 0; i < array.Length; i++)
            {
                string[] temp = array[i].Split(',');
                if (temp.Length < 3)
                {
                    continue;
                }

                ResourceValue resource = new ResourceValue();
                resource.bid = int.Parse(temp[0]);
                resource.id = int.Parse(temp[1]);
                resource.num = int.Parse(temp[2]);

                data.Add(resource.ToValueByBID());
            }

            mAreaOutput.DataProvider = data;
        }
    }

    private void onClickRender(string type, object data)
    {
        // Whatever the list sends as data goes straight to the item popup, and the event type is
        // ignored.
        UIGoodsItemRenderer.ShowItem(data);
    }

    private void OnClickExplore()
    {
        if (onTrigger != null)
        {
            onTrigger("ClickStart", mData);
        }
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
