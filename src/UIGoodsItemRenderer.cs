/*
 * Renders one inventory cell for many kinds of game item, and opens a matching detail popup for
 * one. Start finds the child widgets by name, fills an optional stone grid with four small stone
 * renderers, and hooks the click. CommitData clears the stone slots and forge badge, then
 * dispatches on the runtime type of mData to one Commit* method. Most Commit* methods look up the
 * item's XmlModel record, load an icon atlas, and set icon, quality frame, count, name and the
 * flag/god badges. The static ShowItem maps the same data types to popups, building a full equip,
 * treasure or hero value when given a fragment.
 */
using UnityEngine;

public class UIGoodsItemRenderer : UIItemRenderer
{
    #region property

    //物品边框颜色
    private UISprite mFrameColor;
    /// <summary>
    /// Quality-coloured border; most branches use item_frame_&lt;quality&gt;, while the
    /// treasure-stone branch uses gemkuang_&lt;quality&gt;.
    /// </summary>
    private UISprite mFrameBorder;

    //物品的图标
    private UISprite mIcon;

    //物品的编号
    private UILabel mNumber;

    //物品的名称
    private UILabel mName;

    //标签
    private UISprite mFlag;

    //是否是神将
    private UISprite mGod;
    //锻造品质
    private UISprite mForgeQuality;

    //名称显示全称 not 截短
    private bool mShowAllName = false;

    //宝物镶嵌宝石
    private UIGrid mStoneGrid;
    /// <summary>
    /// Small renderers created in Start under mStoneGrid; stays null when the prefab has no
    /// StoneGrid child, which CommitTreasure checks.
    /// </summary>
    private UITreasureStoneSmallRenderer[] mStones;

    #endregion

    #region static
    /// <summary>
    /// Event name that OnClickItem passes to eventHandler, together with the bound data.
    /// </summary>
    public static string ITEM_CLICK = "clickGoodsItem";
    #endregion

    #region method
    /// <summary>
    /// All widget lookups and the stone-slot setup run before base.Start, so the fields are
    /// assigned before the base class continues its start-up.
    /// </summary>
    protected override void Start()
    {
        this.mFrameColor = UnityHelper.GetSprite(this.transform, "Color");
        this.mFrameBorder = UnityHelper.GetSprite(this.transform, "Border");
        this.mIcon = UnityHelper.GetSprite(this.transform, "Icon");
        this.mNumber = UnityHelper.GetLabel(this.transform, "Number");
        this.mName = UnityHelper.GetLabel(this.transform, "Name");
        this.mFlag = UnityHelper.GetSprite(this.transform, "Flag");
        this.mGod = UnityHelper.GetSprite(this.transform, "God");

        this.mForgeQuality = UnityHelper.GetSprite(transform, "ForgeFlag");


        // The stone grid is optional; when it is missing, mStones stays null and no stone slots
        // are built.
        this.mStoneGrid = UnityHelper.Get<UIGrid>(this.transform, "StoneGrid");
        if (this.mStoneGrid != null) {
            // Exactly four slots are created, so a treasure can show at most four stones.
            for (int i = 0; i < 4; ++i) {
                GameObject prefab = AssetManager.LoadAtControls("TreasureStoneSmallRenderer");
                GameObject go = Object.Instantiate(prefab) as GameObject;
                go.transform.parent = mStoneGrid.transform;
                go.transform.localScale = UnityEngine.Vector3.one;
                go.transform.localPosition = UnityEngine.Vector3.zero;
            }
            // Instantiated children start at the grid origin; this flag asks the UIGrid to lay
            // them out again.
            mStoneGrid.repositionNow = true;
            // Collected only after instantiation, so the array holds the four new renderers (plus
            // any already placed under the grid).
            mStones = mStoneGrid.GetComponentsInChildren<UITreasureStoneSmallRenderer>();

            // Slots start hidden; CommitTreasure turns on only as many as the treasure has stones.
            for (int i = 0; i < mStones.Length; ++i) {
                mStones[i].gameObject.SetActive(false);
            }
        }


        // Clicking anywhere on the item's root object raises ITEM_CLICK.
        UIEventListener.Get(this.gameObject).onClick = OnClickItem;

        base.Start();
    }

    //NGUI事件
    private void OnClickItem(GameObject go)
    {
        // With no handler attached, a click does nothing.
        if (this.eventHandler != null)
        {
            this.eventHandler(UIGoodsItemRenderer.ITEM_CLICK, this.mData);
        }
    }

    //刷新显示
    protected override void CommitData()
    {
        // With data, every refresh first hides the stone slots and forge badge, because only the
        // treasure and equip branches turn them back on. Without data, the cell resets to a
        // quality-1 frame with empty icon and name. In both branches mIcon, mName, mNumber and the
        // frame sprites are used without null checks, so the prefab needs those children.
        if (this.mData != null)
        {
            if (this.mStoneGrid != null) {
                for (int i = 0; i < mStones.Length; ++i) {
                    mStones[i].gameObject.SetActive(false);
                }
            }
            // The type checks below run in order and only the first match is committed; an
            // unmatched type is logged and leaves the previous visuals.
            if (this.mForgeQuality != null) {
                this.mForgeQuality.gameObject.SetActive(false);
            }

            //检查是哪种物品数据
            if (this.mData is DirectValue)
            {
                this.CommitDirect();
            }
            else if (this.mData is EquipValue)
            {
                this.CommitEquip();
            }
            else if (this.mData is EquipFragmentValue)
            {
                this.CommitEquipFragment();
            }
            else if (this.mData is EquipDressValue)
            {
                this.CommitEquipDress();
            }
            else if (this.mData is TreasureValue)
            {
                this.CommitTreasure();
            }
            else if (this.mData is TreasureFragmentValue)
            {
                this.CommitTreasureFragment();
            }
            else if (this.mData is HeroValue)
            {
                this.CommitHero();
            }
            else if (this.mData is HeroDebrisValue)
            {
                this.CommitHeroDebris();
            }
            else if (this.mData is ResourceValue)
            {
                this.CommitResource();
            }
            else if (this.mData is GenuineValue)
            {
                this.CommitGenuine();
            }
            else if (this.mData is StoneValue)
            {
                this.CommitStone();
            }
            else if (this.mData is TacticsFragmentValue)
            {
                this.CommitTacticsFragment();
            }
            else if (this.mData is AwakeBagValue) {
                this.CommitAwakenEquip();
            }
            else if (this.mData is AwakenSkillVO) {
                this.CommitAwakenSkill();
            }
            else if (this.mData is XmlGVGZuHui) {
                this.CommitZuhui();
            }
            else if (this.mData is TreasureStoneValue) {
                this.CommitTreasureStone();
            }
            else
            {
                // Logs the full type name and leaves the cell as it was; the width fix and name
                // truncation below still run.
                Logger.Log(this.mData.GetType().FullName + " is not match!!");
            }

            this.mNumber.width = 82; // 修正数量部件的大小（会随不同的物品而变，造成布局错乱）
            // Names longer than five characters are cut unless ShowAllName is set, e.g. a
            // seven-character name keeps its first five characters followed by "..".
            if (this.mName.text.Length > 5 && !this.mShowAllName)
            {
                this.mName.text = this.mName.text.Substring(0, 5) + "..";
            }
        }
        else
        {
            // A null mData is the empty-slot state; mNumber, mFlag and mGod keep whatever the last
            // item set.
            this.mFrameBorder.spriteName = "item_frame_1";
            this.mFrameColor.spriteName = "frame_color_1";
            this.mIcon.spriteName = string.Empty;
            this.mName.text = string.Empty;
        }
    }

    //显示道具
    private void CommitDirect()
    {
        // Each Commit* method returns early when the XmlModel lookup fails, leaving the previous
        // icon, frame and name on screen.
        DirectValue value = this.mData as DirectValue;
        XmlItemDirect direct = XmlModel.Get<XmlItemDirect>(value.item_id);
        if (direct == null)
        {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("DirectIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = direct.head_icon;
        // Frame colour, border and name colour are all keyed by the same quality number, e.g.
        // quality 3 gives frame_color_3, item_frame_3 and ColorConfig.GetColor(3).
        this.mFrameColor.spriteName = "frame_color_" + direct.quality;
        this.mFrameBorder.spriteName = "item_frame_" + direct.quality;
        this.mNumber.text = value.num.ToString();
        // Consumable items show their count even when it is 1; only a count of 0 hides it.
        this.mNumber.gameObject.SetActive(value.num > 0);
        this.mName.text = direct.name;
        this.mName.color = ColorConfig.GetColor(direct.quality);

        if (this.mFlag != null)
        {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //装备
    private void CommitEquip()
    {
        EquipValue value = this.mData as EquipValue;
        XmlItemArm arm = XmlModel.Get<XmlItemArm>(value.item_id);
        if (arm == null)
        {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("EquipIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = arm.head_icon;
        this.mFrameColor.spriteName = "frame_color_" + arm.quality;
        this.mFrameBorder.spriteName = "item_frame_" + arm.quality;
        this.mNumber.text = value.num.ToString();
        // Equipment hides the count unless there is more than one, unlike consumables and
        // fragments.
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = arm.name;
        this.mName.color = ColorConfig.GetColor(arm.quality);

        if (this.mForgeQuality != null) {
            // The forge badge is forced to 40×40 and shown only for evolve_lv above 0, using
            // sprite forge_quality_<evolve_lv>.
            this.mForgeQuality.width = this.mForgeQuality.height = 40;
            this.mForgeQuality.gameObject.SetActive(value.evolve_lv > 0);
            this.mForgeQuality.spriteName = "forge_quality_" + value.evolve_lv;
        }

        if (this.mFlag != null)
        {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //装备碎片
    private void CommitEquipFragment()
    {
        EquipFragmentValue value = this.mData as EquipFragmentValue;
        XmlItemFragment fragment = XmlModel.Get<XmlItemFragment>(value.item_id);
        // An equip fragment is drawn as the equipment it composes into: icon, quality and name
        // come from the composed XmlItemArm, not the fragment record.
        XmlItemArm arm = fragment == null ? null : XmlModel.Get<XmlItemArm>(fragment.compose);
        if (fragment == null || arm == null)
        {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("EquipIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = arm.head_icon;
        this.mFrameColor.spriteName = "frame_color_" + arm.quality;
        this.mFrameBorder.spriteName = "item_frame_" + arm.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 0);
        this.mName.text = arm.name;
        this.mName.color = ColorConfig.GetColor(arm.quality);

        if (this.mFlag != null)
        {
            // The fragment marker is what visually separates a fragment from the whole equip,
            // since both use the same icon.
            this.mFlag.spriteName = "fragment_flag";
            this.mFlag.gameObject.SetActive(true);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //装备衣橱
    private void CommitEquipDress()
    {
        EquipDressValue value = this.mData as EquipDressValue;
        XmlDress arm = XmlModel.Get<XmlDress>(value.item_id);
        if (arm == null)
        {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("EquipIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = arm.head_icon;
        this.mFrameColor.spriteName = "frame_color_" + arm.quality;
        this.mFrameBorder.spriteName = "item_frame_" + arm.quality;
        this.mNumber.text = value.num.ToString();
        // Dress items share the equip icon atlas but read from the XmlDress table.
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = arm.name;
        this.mName.color = ColorConfig.GetColor(arm.quality);

        if (this.mFlag != null)
        {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //宝物
    private void CommitTreasure()
    {
        TreasureValue value = this.mData as TreasureValue;
        XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(value.item_id);
        if (treasure == null)
        {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("TreasureIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = treasure.head_icon;
        this.mFrameColor.spriteName = "frame_color_" + treasure.quality;
        this.mFrameBorder.spriteName = "item_frame_" + treasure.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = treasure.name;
        this.mName.color = ColorConfig.GetColor(treasure.quality);

        if (this.mFlag != null)
        {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(false);
        }
        // Relies on CommitData having hidden all slots first; a prefab without a StoneGrid shows
        // no stones.
        if (value.listStone.Count > 0 && mStones != null) {
            // Each stone in listStone is bound to the slot with the same index, in list order.
            for (int i = 0; i < value.listStone.Count; ++i) {
                mStones[i].Data = value.listStone[i];
                mStones[i].gameObject.SetActive(true);
            }
        }
    }

    //宝物碎片
    private void CommitTreasureFragment()
    {
        TreasureFragmentValue value = this.mData as TreasureFragmentValue;
        XmlItemTreasureFragment fragment = XmlModel.Get<XmlItemTreasureFragment>(value.item_id);
        if (fragment == null)
        {
            return;
        }

        // Treasure fragments use their own record and atlas, unlike equip and hero fragments,
        // which borrow the composed item's.
        GameObject atlasPrefab = AssetManager.LoadAtCommon("TreasureFragIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = fragment.head_icon;
        this.mFrameColor.spriteName = "frame_color_" + fragment.quality;
        this.mFrameBorder.spriteName = "item_frame_" + fragment.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 0);
        this.mName.text = fragment.name;
        this.mName.color = ColorConfig.GetColor(fragment.quality);

        if (this.mFlag != null)
        {
            this.mFlag.spriteName = "fragment_flag";
            this.mFlag.gameObject.SetActive(true);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //武将
    private void CommitHero()
    {
        HeroValue value = this.mData as HeroValue;
        XmlHero hero = XmlModel.Get<XmlHero>(value.hero_id);
        if (hero == null)
        {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("HeadIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        // When IsShowVip is false and TextureType is positive, a suffixed head is used, e.g.
        // head_icon "h101" with TextureType 2 gives sprite "h101_2".
        if (!Config.IsShowVip && Config.TextureType > 0)
        {
            this.mIcon.spriteName = hero.head_icon + "_" + Config.TextureType;
        }
        else
        {
            this.mIcon.spriteName = hero.head_icon;
        }
        this.mFrameColor.spriteName = "frame_color_" + hero.quality;
        this.mFrameBorder.spriteName = "item_frame_" + hero.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = hero.name;
        this.mName.color = ColorConfig.GetColor(hero.quality);

        if (this.mFlag != null)
        {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null)
        {
            // The god badge is driven by the hero record's if_god flag; every other item type
            // hides it.
            this.mGod.gameObject.SetActive(hero.if_god == 1);
        }
    }

    //武将碎片
    private void CommitHeroDebris()
    {
        HeroDebrisValue value = this.mData as HeroDebrisValue;
        XmlHerosDebris debris = XmlModel.Get<XmlHerosDebris>(value.id);
        // A hero fragment shows the hero it composes into, so both the debris record and the hero
        // record must exist.
        XmlHero hero = debris == null ? null : XmlModel.Get<XmlHero>(debris.compose_hero_id);
        if (debris == null || hero == null)
        {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("HeadIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        if (!Config.IsShowVip && Config.TextureType > 0)
        {
            this.mIcon.spriteName = hero.head_icon + "_" + Config.TextureType;
        }
        else
        {
            this.mIcon.spriteName = hero.head_icon;
        }
        this.mFrameColor.spriteName = "frame_color_" + hero.quality;
        this.mFrameBorder.spriteName = "item_frame_" + hero.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 0);
        this.mName.text = hero.name;
        this.mName.color = ColorConfig.GetColor(hero.quality);

        if (this.mFlag != null)
        {
            this.mFlag.spriteName = "fragment_flag";
            this.mFlag.gameObject.SetActive(true);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(hero.if_god == 1);
        }
    }

    //资源
    private void CommitResource()
    {
        ResourceValue value = this.mData as ResourceValue;

        // Resource id 99900 skips the XmlModel lookup and uses the Controls atlas with a fixed
        // quality of 6; its num selects one of three title variants rather than acting as a count.
        if (value.id == 99900)
        {
            GameObject atlasPrefab = AssetManager.LoadAtCommon("Controls");
            UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
            this.mIcon.atlas = atlas;

            this.mFrameColor.spriteName = "frame_color_" + 6;
            this.mFrameBorder.spriteName = "item_frame_" + 6;

            // Values of num other than 1, 2 or 3 set neither name nor icon, and mNumber is left
            // untouched in this branch.
            if (value.num == 1)
            {
                this.mName.text = "S級稱號";
                this.mIcon.spriteName = "flag_s";
            }
            else if (value.num == 2)
            {
                this.mName.text = "A級稱號";
                this.mIcon.spriteName = "flag_a";
            }
            else if (value.num == 3)
            {
                this.mName.text = "B級稱號";
                this.mIcon.spriteName = "flag_b";
            }
            this.mName.color = ColorConfig.GetColor(6);
            if (this.mFlag != null)
            {
                this.mFlag.gameObject.SetActive(false);
            }
            if (this.mGod != null)
            {
                this.mGod.gameObject.SetActive(false);
            }
        }
        else
        {
            //检查数据准确性
            XmlResourceBaseCell xmlResource = XmlModel.Get<XmlResourceBaseCell>(value.id);
            if (xmlResource == null)
            {
                return;
            }

            // Every other resource id must exist in XmlResourceBaseCell; resources share the
            // consumable atlas.
            GameObject atlasPrefab = AssetManager.LoadAtCommon("DirectIcon");
            UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
            this.mIcon.atlas = atlas;
            this.mIcon.spriteName = xmlResource.head_icon;
            this.mFrameColor.spriteName = "frame_color_" + xmlResource.quality;
            this.mFrameBorder.spriteName = "item_frame_" + xmlResource.quality;
            this.mNumber.text = value.num.ToString();
            this.mNumber.gameObject.SetActive(value.num > 1);
            this.mName.text = xmlResource.name;
            this.mName.color = ColorConfig.GetColor(xmlResource.quality);

            if (this.mFlag != null)
            {
                this.mFlag.gameObject.SetActive(false);
            }
            if (this.mGod != null)
            {
                this.mGod.gameObject.SetActive(false);
            }
        }
    }

    //元丹
    private void CommitGenuine()
    {
        GenuineValue value = this.mData as GenuineValue;
        XmlZhenqi zhenQi = XmlModel.Get<XmlZhenqi>(value.item_id);
        if (zhenQi == null)
        {
            return;
        }
        // This atlas is loaded from a UI-effects path named after the icon rather than from a
        // shared common atlas, and its sprite carries an "_01" suffix.
        string path = AssetURI.GetUIEffectsPath(zhenQi.head_icon);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(path);

        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = zhenQi.head_icon + "_01";
        this.mFrameColor.spriteName = "frame_color_" + zhenQi.quality;
        this.mFrameBorder.spriteName = "item_frame_" + zhenQi.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = zhenQi.name;
        this.mName.color = ColorConfig.GetColor(zhenQi.quality);

        if (this.mFlag != null)
        {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //宝石
    private void CommitStone()
    {
        StoneValue value = this.mData as StoneValue;
        XmlFushi xmlStone = XmlModel.Get<XmlFushi>(value.item_id);
        if (xmlStone == null)
        {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("StoneIcon");
        UIAtlas atlas =atlasPrefab.GetComponent<UIAtlas>();

        // If the global model holds a stone with this etid, its level, wash_add and num replace
        // those of the bound value; the XmlFushi record is still taken from the original item_id.
        StoneValue stone = ModelManager.GetModel<GlobalModel>().GetStoneByTID(value.etid);
        if (stone != null) {
            value = stone;
        }
        // Sprite column is suit divided by 10, rounded down, e.g. suit 23 gives column 2.
        int column = Mathf.FloorToInt(xmlStone.suit / 10f);
        // Tier lv is the wash_add length clamped to 1..5, with null counting as 1 (an empty array
        // gives 0).
        int lv = value.wash_add == null ? 1 : (value.wash_add.Length >= 5 ? 5 : value.wash_add.Length);
        this.mIcon.atlas = atlas;
        // Sprite index is minor_type plus six per tier: minor_type 3 with lv 2 gives fushi_2_9; at
        // level 30 or above the tier is fixed at 5, giving fushi_2_33.
        this.mIcon.spriteName = string.Format("fushi_{0}_{1}", column, xmlStone.minor_type + (value.level >= 30 ? 5 : (lv - 1)) * 6);

        // Frame quality follows the tier lv, or 6 once level reaches 30; the name colour instead
        // uses the record's star count.
        this.mFrameColor.spriteName = "frame_color_" + (value.level >= 30 ? 6 : lv);
        this.mFrameBorder.spriteName = "item_frame_" + (value.level >= 30 ? 6 : lv);
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = xmlStone.name;
        this.mName.color = ColorConfig.GetColor(xmlStone.star);

        if (this.mFlag != null)
        {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null)
        {
            this.mGod.gameObject.SetActive(false);
        }

        // Stone cells need a "Quality" grid child holding Sprite1..Sprite6; it is activated here
        // and not hidden by the other branches.
        UIGrid grid = UnityHelper.Get<UIGrid>(transform, "Quality");
        grid.gameObject.SetActive(true);

        // All six star sprites are hidden first so a stone with fewer stars than the previous one
        // does not keep extra stars.
        for (int i = 1; i <= 6; ++i) {
            UnityHelper.GetObject(grid, "Sprite" + i).SetActive(false);
        }

        // Shows the first star sprites, e.g. star 4 turns on Sprite1..Sprite4; a star above 6
        // would look up a Sprite7 child.
        for (int i = 1; i <= xmlStone.star; ++i) {
            UnityHelper.GetObject(grid, "Sprite" + i).SetActive(true);
        }

        // Re-laid out after toggling so the visible stars close up.
        grid.Reposition();
    }


    //阵法碎片
    private void CommitTacticsFragment() {
        TacticsFragmentValue value = this.mData as TacticsFragmentValue;
        XmlFormationFragment fragment = XmlModel.Get<XmlFormationFragment>(value.item_id);
        if (fragment == null) {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("TacticsIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        // Formation fragments take their icon from fargment_pic in the formation-fragment record.
        this.mIcon.spriteName = fragment.fargment_pic;
        this.mFrameColor.spriteName = "frame_color_" + fragment.quality;
        this.mFrameBorder.spriteName = "item_frame_" + fragment.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = fragment.name;
        this.mName.color = ColorConfig.GetColor(fragment.quality);

        if (this.mFlag != null) {
            // Uses the "incomplete" marker instead of the fragment_flag used by equip, treasure
            // and hero fragments.
            this.mFlag.spriteName = "incomplete";
            this.mFlag.gameObject.SetActive(true);
        }
        if (this.mGod != null) {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //觉醒装备
    private void CommitAwakenEquip() {
        AwakeBagValue value = this.mData as AwakeBagValue;
        XmlHeroAwakenDirect alist = XmlModel.Get<XmlHeroAwakenDirect>(value.item_id);
        if (alist == null) {
            return;
        }
        GameObject atlasPrefab = AssetManager.LoadAtCommon("AwakenEquipIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = alist.icon;
        this.mFrameColor.spriteName = "frame_color_" + alist.quality;
        this.mFrameBorder.spriteName = "item_frame_" + alist.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = alist.name;
        this.mName.color = ColorConfig.GetColor(alist.quality);

        if (this.mFlag != null) {
            // Awakening equipment shows its own flag sprite rather than a fragment marker.
            this.mFlag.spriteName = "awakenFlag";
            this.mFlag.gameObject.SetActive(true);
        }
        if (this.mGod != null) {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //觉醒技能
    private void CommitAwakenSkill() {
        AwakenSkillVO value = this.mData as AwakenSkillVO;
        XmlHeroAwakenSkill aSkill = XmlModel.Get<XmlHeroAwakenSkill>(value.id);
        if (aSkill == null) {
            return;
        }
        GameObject atlasPrefab = AssetManager.LoadAtCommon("AwakenSkillIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = aSkill.awaken_skill_icon;
        this.mFrameColor.spriteName = "frame_color_" + aSkill.quality;
        this.mFrameBorder.spriteName = "item_frame_" + aSkill.quality;
        // For awakening skills the number widget shows the skill level, hidden at level 1 or
        // below.
        this.mNumber.text = value.level.ToString();
        this.mNumber.gameObject.SetActive(value.level > 1);
        this.mName.text = aSkill.name;
        this.mName.color = ColorConfig.GetColor(aSkill.quality);

        if (this.mFlag != null) {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null) {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //Zuhui
    private void CommitZuhui() {
        // The bound object is itself the config record, so there is no table lookup; lv serves as
        // the quality for frame and name colour.
        XmlGVGZuHui value = this.mData as XmlGVGZuHui;
        if (value == null) {
            return;
        }
        GameObject atlasPrefab = AssetManager.LoadAtCommon("Controls");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = value.logo_pic;
        // Resizes the icon to the logo sprite's native size, which the other branches leave alone.
        this.mIcon.MakePixelPerfect();
        this.mFrameColor.spriteName = "frame_color_" + value.lv;
        this.mFrameBorder.spriteName = "item_frame_" + value.lv;
        // This type has no count, so the number is cleared and hidden.
        this.mNumber.text = string.Empty;
        this.mNumber.gameObject.SetActive(false);
        this.mName.text = value.name;
        this.mName.color = ColorConfig.GetColor(value.lv);

        if (this.mFlag != null) {
            this.mFlag.gameObject.SetActive(false);
        }
        if (this.mGod != null) {
            this.mGod.gameObject.SetActive(false);
        }
    }

    //宝物镶嵌宝石
    private void CommitTreasureStone() {
        TreasureStoneValue value = this.mData as TreasureStoneValue;
        XmlItemTreasureGem gem = XmlModel.Get<XmlItemTreasureGem>(value.item_id);
        if (gem == null) {
            return;
        }

        GameObject atlasPrefab = AssetManager.LoadAtCommon("TreasureStoneIcon");
        UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
        this.mIcon.atlas = atlas;
        this.mIcon.spriteName = gem.icon;
        // Gems are offset by one: quality q uses frame_color_<q+1> and GetColor(q+1) but border
        // gemkuang_<q>. This branch leaves mFlag and mGod as the previous item set them.
        this.mFrameColor.spriteName = "frame_color_" + (gem.quality + 1);
        this.mFrameBorder.spriteName = "gemkuang_" + gem.quality;
        this.mNumber.text = value.num.ToString();
        this.mNumber.gameObject.SetActive(value.num > 1);
        this.mName.text = gem.name;
        this.mName.color = ColorConfig.GetColor(gem.quality + 1);
    }

    /// <summary>
    /// 显示介绍界面
    /// </summary>
    /// <param name="data"></param>
    public static void ShowItem(object data)
    {
        // Opens the detail popup for data's runtime type, taking the first matching check.
        // StoneValue and XmlGVGZuHui have no branch here, so showing them does nothing. Some
        // branches adjust fields on the passed value before showing it.
        if (data is DirectValue)
        {
            DirectPopup.Show(data);
        }
        else if (data is TacticsFragmentValue)
        {
            DirectPopup.Show(data);
        }
        else if (data is EquipValue)
        {
            EquipValue temp = (EquipValue)data;
            // A level of 0 is shown as level 1; property_add is then replaced with a fresh
            // AttributeAddValue before the popup opens.
            temp.level = temp.level == 0 ? 1 : temp.level;
            temp.property_add = new AttributeAddValue();
            EquipPopup.Show(temp, "Back", null, EquipPopup.Type.Owner);
        }
        else if (data is EquipFragmentValue)
        {
            EquipValue temp = new EquipValue();
            EquipFragmentValue fragmentValue = (EquipFragmentValue)data;
            // A fragment is previewed as a level-1 equip built from its compose id; the fragment
            // record is dereferenced without a null check, so an unknown item_id throws here.
            temp.item_id = XmlModel.Get<XmlItemFragment>(fragmentValue.item_id).compose;
            temp.level = 1;
            temp.property_add = new AttributeAddValue();
            EquipPopup.Show(temp, "Back", null, EquipPopup.Type.Owner);
        }
        else if (data is EquipDressValue)
        {
            // The second argument is passed to DressPopup exactly as written.
            DressPopup.Show(data as EquipDressValue, 8u, null);
        }
        else if (data is TreasureValue)
        {
            TreasureValue temp = (TreasureValue)data;
            TreasurePopup.Show(temp, "Confirm", null);
        }
        else if (data is TreasureFragmentValue)
        {
            TreasureValue temp = new TreasureValue();
            TreasureFragmentValue fragmentValue = (TreasureFragmentValue)data;
            // Builds a level-0 treasure preview from the fragment's treasure_id, again without a
            // null check on the fragment record.
            temp.item_id = XmlModel.Get<XmlItemTreasureFragment>(fragmentValue.item_id).treasure_id;
            temp.level = 0;
            TreasurePopup.Show(temp, "Confirm", null);
        }
        else if (data is HeroValue)
        {
            HeroValue temp = (HeroValue)data;
            // A hero_level of 0 is shown as level 1.
            temp.hero_level = temp.hero_level == 0 ? 1 : temp.hero_level;
            HeroPopup.Show(temp, "Back", null, HeroPopup.Type.Owner);
        }
        else if (data is HeroDebrisValue)
        {
            HeroValue temp = new HeroValue();
            HeroDebrisValue debrisValue = (HeroDebrisValue)data;
            // A debris item is previewed as a level-1 hero with an empty name, built from
            // compose_hero_id.
            temp.hero_id = XmlModel.Get<XmlHerosDebris>(debrisValue.id).compose_hero_id;
            temp.hero_level = 1;
            temp.hero_name = "";
            HeroPopup.Show(temp, "Back", null, HeroPopup.Type.Owner);
        }
        else if (data is GenuineValue)
        {
            GenuineValue temp = (GenuineValue)data;
            temp.level = temp.level == 0 ? 1 : temp.level;
            // Level 0 is shown as 1 before the alert opens.
            GenuineAlert.Show(temp, null, "", "關閉", false);
        }
        else if (data is AwakenSkillVO) {
            AwakenSkillVO temp = (AwakenSkillVO)data;
            AwakeHeroSkillPopup.Show(temp);
        }
        else if (data is AwakeBagValue) {
            AwakeBagValue temp = (AwakeBagValue)data;
            // isShow is set to 1 on the value before the popup receives it.
            temp.isShow = 1;
            AwakeEquipPopup.Show(temp, null);
        }
        else if (data is TreasureStoneValue) {
            TreasureStoneValue temp = (TreasureStoneValue)data;
            TreasureStonePopup.Show(temp, true);
        }
        else if (data is ResourceValue) {
            DirectPopup.Show(data);
        }
    }
    #endregion

    #region interface
    /// <summary>
    /// Lets callers read the name label or swap in a different one; the swapped label is what later
    /// refreshes write to and truncate.
    /// </summary>
    public UILabel GoodName
    {
        get { return mName; }
        set { mName = value; }
    }

    /// <summary>
    /// When true, CommitData skips the five-character name truncation; takes effect on the next
    /// refresh.
    /// </summary>
    public bool ShowAllName {
        get { return mShowAllName; }
        set { mShowAllName = value; }
    }
    #endregion
}
