/*
 * Fills one row of the arena exchange list from its exchange table entry and raises row events
 * through eventHandler. CommitData splits exchage_things into a type code, an id and a count, and
 * uses the code to pick the item table and icon atlas. It also sets the cost and remaining-times
 * labels and enables the exchange button only when the player's rank meets the row's need_rank and
 * exchanges remain. The Use button sends "Exchange_item" with the row data, and tapping the icon
 * sends "Show_hero" with mShowData.
 */
using System;
using UnityEngine;


/// <summary>
/// 竞技兑换界面条目
/// </summary>
public class UIArenaExchangeItemRenderer : UIItemRenderer
{
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;
    private UILabel mNumber;
    private UILabel mItemName;
    private UILabel mDescription;
    private UIButton mUse;
    private GameObject mUseRed;
    private UILabel mPrestigeLabel;
    private UILabel mPrestigeNum;
    private UISprite mPrestigeIcon;
    private UILabel mNoteLabel;
    /// <summary>
    /// Reward descriptor built in CommitData from the ctype, id and per-exchange count; read by
    /// OnClickItem.
    /// </summary>
    private ResourceValue mShowData;
    private UILabel mLimitLabel;
    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Canvas/Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Canvas/Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Canvas/Item/Icon");
        mNumber = UnityHelper.GetLabel(transform, "Canvas/Number/Label"); ;
        mItemName = UnityHelper.GetLabel(transform, "Canvas/Name");
        mDescription = UnityHelper.GetLabel(transform, "Canvas/Description");
        mUse = UnityHelper.GetButton(transform, "Use");
        mUseRed = UnityHelper.GetObject(mUse, "Red");
        mPrestigeLabel = UnityHelper.GetLabel(transform, "PrestigeLabel");
        mPrestigeNum = UnityHelper.GetLabel(mPrestigeLabel, "prestigeNum");
        mPrestigeIcon = UnityHelper.GetSprite(mPrestigeLabel, "Icon");
        mNoteLabel = UnityHelper.GetLabel(transform, "Canvas/NoteLabel");
        mLimitLabel = UnityHelper.GetLabel(transform, "LimitLabel");
        base.Start();
        EventDelegate.Add(mUse.onClick, OnUseItem);
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickItem;
    }

    private void OnUseItem()
    {
        AudioManager.PlayButtonSound();
        ArenaExchangeListValue data = mData as ArenaExchangeListValue;
        eventHandler.Invoke("Exchange_item", data);
    }

    /// <summary>
    /// Holds the icon atlas loaded for the current type code.
    /// </summary>
    private GameObject atlas;
    private void OnClickItem(GameObject go)
    {
        AudioManager.PlayButtonSound();
        // Sends the descriptor for every type code, not only heroes.
        eventHandler.Invoke("Show_hero", mShowData.ToValue());
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ArenaExchangeListValue infoValue = mData as ArenaExchangeListValue;
            XmlRankingExchange xmlval = XmlModel.Get<XmlRankingExchange>(infoValue.exid);

            // Rows missing from the table, or with no exchange content, leave the renderer's
            // labels as they were.
            if (xmlval == null || xmlval.exchage_things == string.Empty)
            {
                return;
            }

            // E.g. with need_rank 100 and the player at rank 80, the button is enabled only while
            // extime > 0; at rank 120 it stays disabled. Rows without need_rank are always enabled
            // and clear the limit text.
            if (xmlval != null && xmlval.need_rank > 0)
            {
                mLimitLabel.text = "競技場" + xmlval.need_rank.ToString();

                ArenaModel model = ModelManager.GetModel<ArenaModel>();
                // Reads athleticsVal from ArenaModel, as set by the latest list reply.
                if (model.athleticsVal.order_num <= xmlval.need_rank)
                {
                    if (infoValue.extime > 0)
                        mUse.isEnabled = true;
                    else
                        mUse.isEnabled = false;
                }
                else
                    mUse.isEnabled = false;
            }
            else
            {
                mLimitLabel.text = string.Empty;
                mUse.isEnabled = true;
            }

            //物品兑换列表
            string[] arry = xmlval.exchage_things.Split(',');
            mShowData = new ResourceValue();
            // Codes 1, 3, 6, 7 and 9 set the icon, frames, name, colour and description. The other
            // listed codes and unknown ones leave those unchanged, though the id, count and number
            // text below are still set. E.g. "3,x,2" loads treasure row x and shows a count of 2.
            switch (int.Parse(arry[0]))
            {
                case 1:

                    XmlItemArm armxml = XmlModel.Get<XmlItemArm>(arry[1]);
                    atlas = AssetManager.LoadAtCommon("EquipIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = armxml.head_icon;
                    // Frame sprites are named by quality, e.g. quality 4 gives frame_color_4 and
                    // item_frame_4.
                    mColor.spriteName = "frame_color_" + armxml.quality;
                    mBorder.spriteName = "item_frame_" + armxml.quality;
                    mItemName.text = armxml.name;
                    mItemName.color = ColorConfig.GetColor(armxml.quality);
                    mDescription.text = armxml.info;

                    mShowData.ctype = "item";
                    break;
                case 2:
                    break;
                case 3:

                    XmlItemTreasure treaxml = XmlModel.Get<XmlItemTreasure>(arry[1]);
                    atlas = AssetManager.LoadAtCommon("TreasureIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();

                    mIcon.spriteName = treaxml.head_icon;
                    mColor.spriteName = "frame_color_" + treaxml.quality;
                    mBorder.spriteName = "item_frame_" + treaxml.quality;
                    mItemName.text = treaxml.name;
                    mItemName.color = ColorConfig.GetColor(treaxml.quality);
                    mDescription.text = treaxml.info;
                    mShowData.ctype = "treasure";
                    break;
                case 4:
                    break;
                case 5:
                    break;
                case 6:

                    XmlItemDirect directxml = XmlModel.Get<XmlItemDirect>(arry[1]);
                    atlas = AssetManager.LoadAtCommon("DirectIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();

                    mIcon.spriteName = directxml.head_icon;
                    mColor.spriteName = "frame_color_" + directxml.quality;
                    mBorder.spriteName = "item_frame_" + directxml.quality;
                    mItemName.text = directxml.name;
                    mItemName.color = ColorConfig.GetColor(directxml.quality);
                    mDescription.text = directxml.info;

                    mShowData.ctype = "item_consume";
                    break;
                case 7:

                    XmlHero herosxml = XmlModel.Get<XmlHero>(arry[1]);
                    atlas = AssetManager.LoadAtCommon("HeadIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();

                    mIcon.spriteName = herosxml.head_icon;
                    mColor.spriteName = "frame_color_" + herosxml.quality;
                    mBorder.spriteName = "item_frame_" + herosxml.quality;
                    mItemName.text = herosxml.name;
                    mItemName.color = ColorConfig.GetColor(herosxml.quality);
                    mDescription.text = herosxml.info;

                    mShowData.ctype = "hero";
                    break;
                case 8:
                    break;
                case 9:

                    XmlResourceBaseCell resxml = XmlModel.Get<XmlResourceBaseCell>(arry[1]);
                    atlas = AssetManager.LoadAtCommon("DirectIcon");
                    mIcon.atlas = atlas.GetComponent<UIAtlas>();
                    mIcon.spriteName = resxml.head_icon;
                    mColor.spriteName = "frame_color_" + resxml.quality;
                    mBorder.spriteName = "item_frame_" + resxml.quality;
                    mItemName.text = resxml.name;
                    mItemName.color = ColorConfig.GetColor(resxml.quality);
                    // The resource row supplies its name as the description too.
                    mDescription.text = resxml.name;
                    mShowData.ctype = "resource";
                    break;
                case 10:
                    break;
                case 11:
                    break;
                case 12:
                    break;
            }
            // The count is per single exchange; the purchased total is multiplied only in
            // ArenaModel's reward popup.
            mShowData.id = int.Parse(arry[1]);
            mShowData.num = int.Parse(arry[2]);
            mNumber.text = "數量:" + arry[2];

            // When both costs are set, the medal block runs second and its text wins.
            if (xmlval.exchange_cost > 0)
            {
                mPrestigeLabel.text = "需要聲望:";
                mPrestigeIcon.spriteName = "daoju_shengwang";
                mPrestigeNum.text = xmlval.exchange_cost.ToString();
            }
            if (xmlval.exchange_cost_hz > 0)
            {

                mPrestigeLabel.text = "需要徽章:";
                mPrestigeIcon.spriteName = "daoju_huizhang";
                mPrestigeNum.text = xmlval.exchange_cost_hz.ToString();
            }
            // The daily limit text wins over the total limit; with neither set, the note keeps its
            // previous text.
            if (xmlval.times_limit_every > 0)
            {
                mNoteLabel.text = "(本日還可兌換" + infoValue.extime + "次)";
            }
            else if (xmlval.times_limit > 0)
            {
                mNoteLabel.text = "(共可兌換" + infoValue.extime + "次)";
            }
        }
    }
}
