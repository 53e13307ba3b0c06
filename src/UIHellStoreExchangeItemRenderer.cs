/*
 * Draws one exchange row from an XmlHellExchange. CommitData first sets the button's state from
 * the star requirement and the remaining uses. It then parses the reward string to choose a config
 * table and icon atlas, fill in the name, quality colours and description, and build mShowData.
 * Finally it shows the cost and the note text. The exchange button raises "Exchange_item" with the
 * row data, and the icon opens item details built from mShowData.
 */
using UnityEngine;

public class UIHellStoreExchangeItemRenderer : UIItemRenderer
{
	//颜色条
	private UISprite mColor;
	//边框
	private UISprite mBorder;
	//图标
	private UISprite mIcon;
	//数量
	private UILabel mNumber;
	//装备名称
	private UILabel mItemName;
	//装备说明
	private UILabel mDescription;
    private UILabel mNoteLabel;
	//兑换
	private UIButton mUse;

    private UILabel mPrestigeLabel;//所需声望Label
    private UILabel mPrestigeNum;
    private UISprite mPrestigeIcon;
    private GameObject mLimit;//限制
    private UILabel mLimitLabel;
    private UISprite mDebris;//装备碎片标签

    /// <summary>
    /// Built fresh in every CommitData that has a reward string. The icon click handler reads it.
    /// </summary>
    private ResourceValue mShowData;
    /// <summary>
    /// Holds the last loaded common atlas object, kept only to read its UIAtlas component.
    /// </summary>
    private GameObject atlas;
	#region Override Methods

	protected override void Start()
	{
		mColor = UnityHelper.GetSprite(transform, "Canvas/Item/Color");
		mBorder = UnityHelper.GetSprite(transform, "Canvas/Item/Border");
		mIcon = UnityHelper.GetSprite(transform, "Canvas/Item/Icon");
        mDebris = UnityHelper.GetSprite(transform, "Canvas/Item/Debris");
		mNumber = UnityHelper.GetLabel(transform, "Canvas/Number/Label");
		mItemName = UnityHelper.GetLabel(transform, "Canvas/Name");
		mDescription = UnityHelper.GetLabel(transform, "Canvas/Description");
		mUse = UnityHelper.GetButton(transform, "Use");

        mPrestigeLabel = UnityHelper.GetLabel(transform, "PrestigeLabel");
        mPrestigeNum = UnityHelper.GetLabel(mPrestigeLabel,"prestigeNum");
        mPrestigeIcon = UnityHelper.GetSprite(mPrestigeLabel, "Icon");

        mNoteLabel = UnityHelper.GetLabel(transform,"Canvas/NoteLabel");
        mLimit = UnityHelper.GetObject(transform, "LimitLabel");
        mLimitLabel = UnityHelper.GetLabel(transform, "LimitLabel/Label");

		base.Start();
		EventDelegate.Add(mUse.onClick, OnUseItem);
        // Assigning onClick replaces any handler already set on the icon's listener.
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickItem;
	}

	private void OnUseItem()
	{
        AudioManager.PlayButtonSound();
        XmlHellExchange itemTmp = mData as XmlHellExchange;
        // In HellStoreNewController, this event name is handled by the "Exchange_item" case of
        // OnTriggerEvent.
        eventHandler.Invoke("Exchange_item", itemTmp);
	}

    private void OnClickItem(GameObject go) {
        AudioManager.PlayButtonSound();
        UIGoodsItemRenderer.ShowItem(mShowData.ToValue());
    }

	protected override void CommitData()
	{
        if (mData != null)
        {
            XmlHellExchange item = mData as XmlHellExchange;
            // An empty reward string returns before any widget is touched, so the row keeps
            // whatever it showed before.
            if (item.exchage_things == string.Empty) { return; }
            // A star requirement takes priority over the other limits. For example, with need_stat
            // 5 and TopStar 4 the button reads 兌換 but is disabled. With TopStar 6 it is enabled
            // only while vo.times is above 0.
            if (item.need_stat > 0)
            {
                mLimit.SetActive(true);
                mLimitLabel.text = item.need_stat.ToString();

                HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
                if (model.TopStar >= item.need_stat)
                {
                    if (item.vo != null && item.vo.times > 0)
                    {
                        UnityHelper.GetLabel(mUse, "Label").text = "兌換";
                        mUse.isEnabled = true;
                    }
                    else
                    {
                        UnityHelper.GetLabel(mUse, "Label").text = "已兌換";
                        mUse.isEnabled = false;
                    }

                }
                else{
                    UnityHelper.GetLabel(mUse, "Label").text = "兌換";
                    mUse.isEnabled = false;
                }
                
            }
            else if (item.times > 0)
            {
                // Rows without a star requirement hide the limit marker and clear its text.
                mLimit.SetActive(false);
                mLimitLabel.text = string.Empty;
                if (item.vo != null && item.vo.times > 0)
                {
                    UnityHelper.GetLabel(mUse, "Label").text = "兌換";
                    mUse.isEnabled = true;
                }
                else
                {
                    UnityHelper.GetLabel(mUse, "Label").text = "已兌換";
                    mUse.isEnabled = false;
                }
            }
            else
            {
                mLimit.SetActive(false);
                mLimitLabel.text = string.Empty;
                // With no star requirement and no total limit, the button is always enabled, and
                // its caption is set further down.
                mUse.isEnabled = true;
            }
            

            // The reward string has three comma-separated fields: the resource type, the config id
            // and the amount. For example, with the fields T,1001,3 the id becomes 1001 and the
            // label reads 數量:3.
            string[] ary = item.exchage_things.Split(',');
            mShowData = new ResourceValue();
            // The type chooses the config table and the atlas. COIN and the three GRAVE cases only
            // reset labels and leave the icon, name and colours from the previous data. Any other
            // type changes nothing.
            switch (int.Parse(ary[0]))
            {
                case (int)ResourceType.EQUIP:
                    {

                        XmlItemArm xmlEquip = XmlModel.Get<XmlItemArm>(ary[1]);
                        atlas = AssetManager.LoadAtCommon("EquipIcon");
                        mIcon.atlas = atlas.GetComponent<UIAtlas>();
                        mIcon.spriteName = xmlEquip.head_icon;
                        mColor.spriteName = "frame_color_" + xmlEquip.quality;
                        mBorder.spriteName = "item_frame_" + xmlEquip.quality;
                        mItemName.text = xmlEquip.name;
                        mItemName.color = ColorConfig.GetColor(xmlEquip.quality);
                        mDescription.text = xmlEquip.info;
                        // ctype labels mShowData with its category before OnClickItem passes it
                        // through ToValue.
                        mShowData.ctype = "item";
                        mDebris.gameObject.SetActive(false);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                case (int)ResourceType.FRAGMENT:
                    {

                        XmlItemFragment xmlFragmentEquip = XmlModel.Get<XmlItemFragment>(ary[1]);
                        atlas = AssetManager.LoadAtCommon("EquipIcon");
                        mIcon.atlas = atlas.GetComponent<UIAtlas>();
                        mIcon.spriteName = xmlFragmentEquip.head_icon;
                        mColor.spriteName = "frame_color_" + xmlFragmentEquip.quality;
                        mBorder.spriteName = "item_frame_" + xmlFragmentEquip.quality;
                        mItemName.text = xmlFragmentEquip.name;
                        mItemName.color = ColorConfig.GetColor(xmlFragmentEquip.quality);
                        mDescription.text = xmlFragmentEquip.info;
                        mShowData.ctype = "item_freagment";
                        mDebris.gameObject.SetActive(true);
                        // Progress is the number of fragments owned against need_part. For
                        // example, owning 4 of 10 reads 進度：4/10, and a missing entry counts as 0.
                        EquipFragmentValue equipFragment = ModelManager.GetModel<GlobalModel>().GetEquipFragmentByID(xmlFragmentEquip.id);
                        mNoteLabel.transform.localPosition = new Vector3(-6, 40, 0);
                        mNoteLabel.text = string.Format("進度：{0}/{1}", equipFragment != null ? equipFragment.num : 0,xmlFragmentEquip.need_part);
                        break;
                    }
                case (int)ResourceType.TREASURE:
                    {
                        //宝物
                        XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(ary[1]);
                        atlas = AssetManager.LoadAtCommon("TreasureIcon");
                        mIcon.atlas = atlas.GetComponent<UIAtlas>();
                        mIcon.spriteName = xmlTreasure.head_icon;
                        mColor.spriteName = "frame_color_" + xmlTreasure.quality;
                        mBorder.spriteName = "item_frame_" + xmlTreasure.quality;
                        mItemName.text = xmlTreasure.name;
                        mItemName.color = ColorConfig.GetColor(xmlTreasure.quality);
                        mDescription.text = xmlTreasure.info;
                        mShowData.ctype = "treasure";
                        mDebris.gameObject.SetActive(false);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                case (int)ResourceType.TREASURE_FRAGMENT:
                    {
                        //宝物碎片
                        XmlItemTreasureFragment xmlTreasureFragment = XmlModel.Get<XmlItemTreasureFragment>(ary[1]);
                        atlas = AssetManager.LoadAtCommon("TreasureIcon");
                        mIcon.atlas = atlas.GetComponent<UIAtlas>();
                        mIcon.spriteName = xmlTreasureFragment.head_icon;
                        mColor.spriteName = "frame_color_" + xmlTreasureFragment.quality;
                        mBorder.spriteName = "item_frame_" + xmlTreasureFragment.quality;
                        mItemName.text = xmlTreasureFragment.name;
                        mItemName.color = ColorConfig.GetColor(xmlTreasureFragment.quality);
                        mDescription.text = xmlTreasureFragment.info;
                        mShowData.ctype = "treasure_freagment";
                        mDebris.gameObject.SetActive(true);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                case (int)ResourceType.COIN:
                    {
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                 
                case (int)ResourceType.CONSUME:
                    {
                        //道具
                        XmlItemDirect xmlItemConsume = XmlModel.Get<XmlItemDirect>(ary[1]);
                        atlas = AssetManager.LoadAtCommon("DirectIcon");
                        mIcon.atlas = atlas.GetComponent<UIAtlas>();
                        mIcon.spriteName = xmlItemConsume.head_icon;
                        mColor.spriteName = "frame_color_" + xmlItemConsume.quality;
                        mBorder.spriteName = "item_frame_" + xmlItemConsume.quality;
                        mItemName.text = xmlItemConsume.name;
                        mItemName.color = ColorConfig.GetColor(xmlItemConsume.quality);
                        mDescription.text = xmlItemConsume.info;
                        mShowData.ctype = "item_consume";
                        mDebris.gameObject.SetActive(false);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                case (int)ResourceType.HEROS:
                    {
                        //英雄
                        XmlHero xmlHeros = XmlModel.Get<XmlHero>(ary[1]);
                        atlas = AssetManager.LoadAtCommon("HeadIcon");
                        mIcon.atlas = atlas.GetComponent<UIAtlas>();
                        mIcon.spriteName = xmlHeros.head_icon;
                        mColor.spriteName = "frame_color_" + xmlHeros.quality;
                        mBorder.spriteName = "item_frame_" + xmlHeros.quality;
                        mItemName.text = xmlHeros.name;
                        mItemName.color = ColorConfig.GetColor(xmlHeros.quality);
                        mDescription.text = xmlHeros.info;
                        mShowData.ctype = "hero";
                        mDebris.gameObject.SetActive(false);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                case (int)ResourceType.HERO_DEBRIS:
                    {
                        XmlHerosDebris fragmentTemp = XmlModel.Get<XmlHerosDebris>(ary[1]);
                        // A hero fragment is shown as the hero it combines into. The icon, name,
                        // quality and description come from compose_hero_id, while the progress
                        // uses this fragment's own id and compose_num.
                        XmlHero xmlFragmentHero = XmlModel.Get<XmlHero>(fragmentTemp.compose_hero_id);
                        atlas = AssetManager.LoadAtCommon("HeadIcon");
                        mIcon.atlas = atlas.GetComponent<UIAtlas>();
                        mIcon.spriteName = xmlFragmentHero.head_icon;
                        mColor.spriteName = "frame_color_" + xmlFragmentHero.quality;
                        mBorder.spriteName = "item_frame_" + xmlFragmentHero.quality;
                        mItemName.text = xmlFragmentHero.name;
                        mItemName.color = ColorConfig.GetColor(xmlFragmentHero.quality);
                        mDescription.text = xmlFragmentHero.info;
                        mShowData.ctype = "hero_fragment";
                        mDebris.gameObject.SetActive(true);
                        HeroDebrisValue heroDebris = ModelManager.GetModel<GlobalModel>().GetHeroDebrisByID(fragmentTemp.id);
                        mNoteLabel.transform.localPosition = new Vector3(-6, 40, 0);
                        mNoteLabel.text = string.Format("進度：{0}/{1}", heroDebris != null ? heroDebris.num : 0, fragmentTemp.compose_num);
                        break;
                    }
                case (int)ResourceType.CELL:
                    {
                        XmlResourceBaseCell xmlReource = XmlModel.Get<XmlResourceBaseCell>(ary[1]);
                        atlas = AssetManager.LoadAtCommon("DirectIcon");
                        mIcon.atlas = atlas.GetComponent<UIAtlas>();
                        mIcon.spriteName = xmlReource.head_icon;
                        mColor.spriteName = "frame_color_" + xmlReource.quality;
                        mBorder.spriteName = "item_frame_" + xmlReource.quality;
                        mItemName.text = xmlReource.name;
                        mItemName.color = ColorConfig.GetColor(xmlReource.quality);
                        mDescription.text = xmlReource.desc;
                        mShowData.ctype = "resource";
                        mDebris.gameObject.SetActive(false);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                case (int)ResourceType.GRAVE:
                    {
                        mDebris.gameObject.SetActive(false);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                case (int)ResourceType.GRAVE_DEBRIS:
                    {
                        mDebris.gameObject.SetActive(false);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                case (int)ResourceType.GRAVE_FLAG:
                    {
                        mDebris.gameObject.SetActive(false);
                        mNoteLabel.text = string.Empty;
                        break;
                    }
                default:
                    {
                        break;
                    }

                    
            }

            // Either parse throws if its field is not numeric.
            mShowData.id = int.Parse(ary[1]);
            mShowData.num = int.Parse(ary[2]);
            mNumber.text = "數量:" + ary[2];
            // The cost is the third field of exchange_cost. Only a positive cost rewrites the cost
            // label, icon and number, so a zero cost leaves the previous text in place.
            string[] consumable = item.exchange_cost.Split(',');
            int jiuHuaNum = int.Parse(consumable[2]);
            if (jiuHuaNum > 0)
            {
                mPrestigeLabel.text = "需要養魂木:";
                mPrestigeIcon.spriteName = "daoju_yanghun";
                mPrestigeNum.text = jiuHuaNum.ToString();
            }

            // Daily-limited rows move the note label and replace any progress text with the uses
            // left today. For example, vo.times 2 reads 今天可兌數量2次.
            if (item.times_day > 0)
            {
                mNoteLabel.transform.localPosition = new Vector3(170, 40, 0); ;
                if (item.vo != null)
                {
                    mNoteLabel.text = "今天可兌數量" + item.vo.times + "次";
                }
                else{
                    mNoteLabel.text = string.Empty;
                }
                UnityHelper.GetLabel(mUse, "Label").text = "兌換";
            }
            else if (item.times > 0)
            {
                // For a total-limited row, the note is cleared only while uses remain. With none
                // left, it keeps the text set by the reward type.
                if (item.vo != null && item.vo.times > 0)
                {
                    mNoteLabel.text = string.Empty;
                }
            }
            else{
                // Rows with no limit get the 兌換 caption here, because the earlier branch for them
                // only enabled the button.
                UnityHelper.GetLabel(mUse, "Label").text = "兌換";
            }
           
        }
	}
	#endregion
}
