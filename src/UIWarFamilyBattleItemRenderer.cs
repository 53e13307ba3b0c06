/*
 * A campaign row in the family war list. Start creates a goods item from a prefab to show the
 * reward, wires clicks on the row, the reward and the Converge button, and finds the fire flag,
 * icon and name. CommitData looks up the campaign's config entry by data.id and shows the first
 * reward from its gift string. The Converge button is shown only for a closed campaign when the
 * user is the family leader or deputy, and the fire animation plays only for an open one. Row and
 * Converge clicks go to the owner as "ClickBattleItem" and "OnClickConverge" with the row data.
 */
using UnityEngine;
using ProtoBuf;

public class UIWarFamilyBattleItemRenderer : UIItemRenderer
{
    public UIWarFamilyBattleItemRenderer() {
    }

    protected override void Start()
    {
        GameObject goodsItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject obj = Instantiate(goodsItemRenderer) as GameObject;
        // Assigning the parent keeps the world transform, so scale and local position are reset
        // afterwards to place the reward at (170, 2) inside the row.
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(170, 2);
        mItem = obj.GetComponent<UIGoodsItemRenderer>();
        // Reward clicks open the item display directly and are not passed to the row's own
        // handler.
        mItem.eventHandler = (a, b) => { if (a == UIGoodsItemRenderer.ITEM_CLICK) { UIGoodsItemRenderer.ShowItem(b); } };

        // Plain assignment replaces any earlier click delegate on this object.
        UIEventListener.Get(gameObject).onClick = (o) =>
        {
            if (eventHandler != null)
            {
                eventHandler("ClickBattleItem", mData);
            }
        };

        mBtnConverge = UnityHelper.GetButton(transform, "Converge");
        EventDelegate.Add(mBtnConverge.onClick, OnClickConverge);

        mGoOpen = UnityHelper.GetObject(transform, "Open");
        mGoFireFlag = UnityHelper.GetObject(transform, "FireFlag");
        // The fire animation is looked up under the fire flag object, not under the row.
        mAniFire = UnityHelper.Get<UIAnimation>(mGoFireFlag, "Sprite");

        mSprIcon = UnityHelper.GetSprite(transform, "Icon");
        mLblName = UnityHelper.GetLabel(mSprIcon, "Label");

        base.Start();
    }

    protected override void CommitData()
    {
        WarFamilyListValue data = mData as WarFamilyListValue;
        if (data == null)
        {
            return;
        }

        XmlAllTeamFight xmlFight = XmlModel.Get<XmlAllTeamFight>(data.id);
        // Gift entries are separated by '|' and each holds "bid,id,num"; only the first is shown,
        // so "1,2001,5|..." gives bid 1, id 2001 and num 5.
        string[] strGift = xmlFight.gift.Split('|');

        string[] strItem = strGift[0].Split(',');
        ResourceValue resource = new ResourceValue();
        // int.Parse throws on a non-numeric field, and an entry with fewer than three fields
        // throws on indexing.
        resource.bid = int.Parse(strItem[0]);
        resource.id = int.Parse(strItem[1]);
        resource.num = int.Parse(strItem[2]);
        mItem.Data = resource.ToValueByBID();

        // Shown only when open is 0 and the user's family_place is Leader or Deputy; open 1 hides
        // it for everyone.
        mBtnConverge.gameObject.SetActive((data.open == 0 && (GlobalModel.GetUser().family_place == (int) FamilyPlace.Leader || GlobalModel.GetUser().family_place == (int) FamilyPlace.Deputy)));
        mGoFireFlag.gameObject.SetActive((data.open == 1));
        // Follows the flag state set on the line above, so the animation runs only while the flag
        // is visible.
        mAniFire.isPlay = mGoFireFlag.activeSelf;
        mLblName.text = xmlFight.name;
        // The icon name comes from the quality, e.g. quality 3 gives "battle_icon_3".
        mSprIcon.spriteName = "battle_icon_" + xmlFight.quality;
        base.CommitData();
    }

    private void OnClickConverge()
    {
        if (eventHandler != null)
        {
            eventHandler("OnClickConverge", mData);
        }
    }

    private UIGoodsItemRenderer mItem;
    private UIButton mBtnConverge;
    //是否开放
    private GameObject mGoOpen;
    private GameObject mGoFireFlag;
    private UIAnimation mAniFire;

    //战役图标
    private UISprite mSprIcon;
    private UILabel mLblName;
}
