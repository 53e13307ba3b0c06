/*
 * Draws one route cell from an AttributeRouteVO and its XmlAttributegameRoute row. It shows the
 * battle, box or nature container according to level_style and chooses sprite names from the
 * route's state. It also shows between zero and three fire sprites and, for battle routes, the
 * score. A click forwards the route data as ON_CLICK_ATTRIBUTE_ITEM.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttributeGameItemRenderer : UIItemRenderer
{
    private Transform mBattle;

    private Transform mBox;

    private Transform mNature;

    private Transform mEffect;

    private UISprite mBattleIcon;

    private UISprite mBoxIcon;

    private UISprite mNatureIcon;

    private UILabel mLbl;

    private Animation mAnima;

    /// <summary>
    /// Fire1 to Fire3 in that order. CommitData switches them off starting from the front.
    /// </summary>
    private List<GameObject> mFire;

    /// <summary>
    /// 初始化操作
    /// </summary>
    protected override void Start()
    {
        this.mEffect = UnityHelper.Get<Transform>(this.transform, "Effect");
        this.mEffect.gameObject.SetActive(false);
        this.mBattle = UnityHelper.Get<Transform>(this.transform, "Battle");
        this.mBattle.gameObject.SetActive(false);
        this.mBattleIcon = UnityHelper.GetSprite(mBattle, "Sprite");
        this.mBox = UnityHelper.Get<Transform>(this.transform, "Box");
        this.mBox.gameObject.SetActive(false);
        this.mBoxIcon = UnityHelper.GetSprite(mBox, "Sprite");
        this.mAnima = UnityHelper.Get<Animation>(mBox, "Sprite");
        this.mAnima.enabled = false;
        this.mNature = UnityHelper.Get<Transform>(this.transform, "Nature");
        this.mNature.gameObject.SetActive(false);
        this.mNatureIcon = UnityHelper.GetSprite(mNature, "Sprite");

        mFire = new List<GameObject>();

        UISprite objFire1 = UnityHelper.GetSprite(mNatureIcon, "Fire1");
        mFire.Add(objFire1.gameObject);

        UISprite objFire2 = UnityHelper.GetSprite(mNatureIcon, "Fire2");
        mFire.Add(objFire2.gameObject);

        UISprite objFire3 = UnityHelper.GetSprite(mNatureIcon, "Fire3");
        mFire.Add(objFire3.gameObject);

        UIEventListener.Get(this.gameObject).onClick = this.OnClickItem;
        this.mLbl = UnityHelper.GetLabel(this.transform, "Label");
        this.mLbl.text = string.Empty;
        this.mLbl.MakePixelPerfect();
        base.Start();
    }

    private void OnClickItem(GameObject go)
    {
        if (this.eventHandler != null)
        {
            this.eventHandler(AttributeGameEventType.ON_CLICK_ATTRIBUTE_ITEM, this.mData);
        }
    }

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            AttributeRouteVO info = (AttributeRouteVO)this.mData;
            XmlAttributegameRoute route = XmlModel.Get<XmlAttributegameRoute>(info.id);

            this.mBattle.gameObject.SetActive(route.level_style == 1);
            this.mBox.gameObject.SetActive(route.level_style == 2);
            this.mNature.gameObject.SetActive(route.level_style == 3);
            // The effect shows only on the cell whose id equals flag, and only while type and next
            // are both non-zero.
            this.mEffect.gameObject.SetActive(info.flag == info.id && info.type != 0 && info.next != 0);
            this.mAnima.enabled = route.level_style == 2 && info.type != 0;
            for(int i = 0;i < mFire.Count; i++)
            {
                mFire[i].gameObject.SetActive(info.flag != 0);
            }

            // Later tests override earlier ones: flag 0 gives disabled, flag > 0 normal, and type
            // 0 win; level_style_01 '106' then adds '_1'. For example, flag 4, type 0 and '106'
            // give battle_win_1.
            string cons = string.Empty;
            if (info.flag == 0)
            {
                cons = "disabled";
            }
            if (info.flag > 0)
            {
                cons = "normal";
            }
            if (info.type == 0)
            {
                cons = "win";
            }
            if (route.level_style_01 == "106")
            {
                cons += "_1";
            }

            this.mBattleIcon.spriteName = "battle_" + cons;
            this.mBoxIcon.spriteName = "treasure_" + cons;
            this.mNatureIcon.spriteName = "nature_" + cons;

            // Hides num fires from the front. Type -1 hides two and leaves Fire3; type 0 hides all
            // three and forces nature_disabled; an absolute type of 3 or more hides none.
            int num = mFire.Count - System.Math.Abs(info.type);
            for (int i = 0; i < num; i++)
            {
                mFire[i].gameObject.SetActive(false);
            }

            if (num == 3)
            {
                this.mNatureIcon.spriteName = "nature_disabled";
            }

            // Only battle routes get text: the level_num of the XmlAttributeGameLevel row named by
            // level_style_01, in green.
            this.mLbl.text = ((route.level_style == 1) ? ("[00ff00]" + XmlModel.Get<XmlAttributeGameLevel>(route.level_style_01).level_num + "積分") : string.Empty);
            this.mLbl.MakePixelPerfect();
        }
    }
}
