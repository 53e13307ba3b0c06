/*
 * Renders one row of a ranking list that holds two views: a rank view with the ranked player's
 * hero icon, name, level and totals, and a reward view listing the rewards configured for that
 * rank. Start looks up the child widgets and builds two goods icons from the "GoodsItemRenderer"
 * prefab. CommitData then fills the row from a HellBattleRankVO in mData. OnClickReward and
 * OnClickReturn swap which view and which button is active. CommitData dereferences fields
 * assigned in Start, so Start must have run before data is committed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HellBattleRankItemRenderer : UIItemRenderer {

    protected UIGoodsItemRenderer mItem;

    protected UILabel mLblRank;
    protected UISprite mImgRank;

    protected UILabel mLblName;
    protected UILabel mLblLevel;
    protected UILabel mLblNowNum;
    protected UILabel mLblSum;

    protected UIGrid  mGrid;
    protected List<GameObject> mGameObj;

    protected UIDragScrollView mDrag;
    protected UIButton mBtnReward;
    protected UIButton mBtnReturn;

    protected Transform mRank;
    protected Transform mReward;
    protected UISprite mBackground;
    protected UIScrollView mScrollView;

    /// <summary>
    /// Parented to the row itself rather than to the rank or reward group, so it stays visible
    /// whichever view is active. CommitData assigns the rank's reward entries to it one after
    /// another, so it ends up showing the last one.
    /// </summary>
    protected UIGoodsItemRenderer mRewardItem;

    protected override void Start() {
        mLblRank = UnityHelper.GetLabel(transform,"LabelRank");
        mLblRank.MakePixelPerfect();

        mImgRank = UnityHelper.GetSprite(transform,"imgRank");

        mRank = UnityHelper.Get<Transform>(transform,"Rank");
        mRank.gameObject.SetActive(true);

        mLblName = UnityHelper.GetLabel(mRank,"LabelName");
        mLblName.text = string.Empty;
        mLblLevel = UnityHelper.GetLabel(mRank,"LabelLevel");
        mLblLevel.text = string.Empty;
        mLblNowNum = UnityHelper.GetLabel(mRank,"LabelNowNum");
        mLblNowNum.text = string.Empty;
        mLblSum = UnityHelper.GetLabel(mRank,"LabelSum");
        mLblSum.text = string.Empty;

        // The loaded prefab is instantiated twice below: once inside the rank group as the hero
        // icon and once on the row as the reward icon.
        var box = AssetManager.LoadAtControls("GoodsItemRenderer");
        var boxItem = GameObject.Instantiate(box) as GameObject;
        boxItem.transform.parent = mRank.gameObject.transform;
        boxItem.transform.localPosition = new Vector3(-45,-56);
        boxItem.transform.localScale = Vector3.one;

        mItem = boxItem.GetComponent<UIGoodsItemRenderer>();
        // Hiding the icon's "Name" label leaves only the picture, since the player's name is shown
        // by mLblName instead.
        var item = UnityHelper.GetLabel(mItem,"Name");
        item.gameObject.SetActive(false);
        mItem.eventHandler = OnClickHero;

        var rewardBoxItem = GameObject.Instantiate(box) as GameObject;
        rewardBoxItem.transform.parent = gameObject.transform;
        rewardBoxItem.transform.localPosition = new Vector3(223,-49);
        rewardBoxItem.transform.localScale = new Vector3(0.85f,0.85f);

        mRewardItem = rewardBoxItem.GetComponent<UIGoodsItemRenderer>();
        mRewardItem.eventHandler = OnClickRewardItem;

        mReward = UnityHelper.Get<Transform>(transform,"Reward");
        // The reward view starts hidden so the row first shows the rank view.
        mReward.gameObject.SetActive(false);

        mGrid = UnityHelper.Get<UIGrid>(mReward,"ScrollView/Grid");

        mBtnReward = UnityHelper.GetButton(transform,"BtnReward");
        mBtnReward.gameObject.SetActive(false);
        EventDelegate.Add(mBtnReward.onClick,OnClickReward);
        mBtnReturn = UnityHelper.GetButton(transform,"BtnReturn");
        mBtnReturn.gameObject.SetActive(false);
        EventDelegate.Add(mBtnReturn.onClick,OnClickReturn);

        mGameObj = new List<GameObject>();
        mDrag = transform.GetComponent<UIDragScrollView>();
        mScrollView = UnityHelper.Get<UIScrollView>(mReward,"ScrollView");
        mBackground = UnityHelper.GetSprite(transform, "Background");

        base.Start();
    }
    private void OnClickRewardItem(string type,object data) {
        if(type == UIGoodsItemRenderer.ITEM_CLICK && data != null) {
             UIGoodsItemRenderer.ShowItem(data);
        }
    }
    protected virtual void OnClickHero(string type, object data){
        if(type == UIGoodsItemRenderer.ITEM_CLICK) {
            // Reads the row's own data rather than the clicked icon's payload. A user_id of 0 is
            // the same case in which CommitData hides the rank group, and no popup opens for it.
            var value = (HellBattleRankVO) mData;
            if(value.user_id != 0) {
                CheckFormationPopup.Show(value.user_id);
            }
        }
    }
    /// <summary>
    /// Exact reverse of OnClickReward, so after either click the two buttons are in opposite states
    /// and so are the two groups.
    /// </summary>
    private void OnClickReturn(){
        mBtnReturn.gameObject.SetActive(false);
        mBtnReward.gameObject.SetActive(true);
        mRank.gameObject.SetActive(true);
        mReward.gameObject.SetActive(false);
    }
    private void OnClickReward(){
        mBtnReturn.gameObject.SetActive(true);
        mBtnReward.gameObject.SetActive(false);
        mRank.gameObject.SetActive(false);
        mReward.gameObject.SetActive(true);
    }
    protected override void CommitData() {
        if(mData != null) {

            // Scrolls back to the start so a recycled row does not keep the reward list offset
            // left by earlier data.
            mScrollView.ResetPosition();

            var info = (HellBattleRankVO) mData;

            // Ranks up to 3, including 0 or negative values, get numbered art and hide the text
            // label. For example, order_num 2 picks "rank_item_bg2", "BtnReturn2", "BtnReward2"
            // and "rank_num_2". Every other rank uses the plain background, the "4" button skins
            // and the text label.
            if(info.order_num <= 3) {
                mBackground.spriteName = "rank_item_bg" + info.order_num;
                mBtnReturn.normalSprite = "BtnReturn" + info.order_num;
                mBtnReward.normalSprite = "BtnReward" + info.order_num;

                mLblRank.gameObject.SetActive(false);
                mImgRank.gameObject.SetActive(true);
                mImgRank.spriteName = "rank_num_" + info.order_num;
            } else {
                mBackground.spriteName = "rank_item_bg";
                mBtnReturn.normalSprite = "BtnReturn4";
                mBtnReward.normalSprite = "BtnReward4";

                mLblRank.gameObject.SetActive(true);
                mImgRank.gameObject.SetActive(false);
            }
            mBackground.MakePixelPerfect();
            // Set in both branches even while the label is hidden, so the text is already correct
            // if a later commit switches to the text label.
            mLblRank.text = info.order_num.ToString();
            mLblRank.MakePixelPerfect();
            // Applied after MakePixelPerfect so that the fixed width overrides the size
            // MakePixelPerfect computed.
            mLblRank.width = 100;

            // Hidden first so a row with user_id 0 shows no stale player from earlier data. It is
            // reactivated only when a player is present.
            mRank.gameObject.SetActive(false);
            if(info.user_id != 0) {
                mRank.gameObject.SetActive(true);
                
                var resource = new ResourceValue();
                resource.id = info.hero_id;
                resource.num = 1;
                resource.ctype = "hero";
                // The icon shows the player's hero, built as a single "hero" resource whose id is
                // hero_id.
                mItem.Data = resource.ToValue();


                mLblLevel.text      = "Lv." + info.level;
                mLblLevel.MakePixelPerfect();
                // With an empty fname only the nickname appears. Otherwise the fname follows on a
                // second line in NGUI colour markup: nickname "A" and fname "B" give "A", a
                // newline, then "[ff990e][B]".
                mLblName.text       = info.fname == string.Empty ? info.nickname : info.nickname + "\n[ff990e][" + info.fname + "]"; 
                mLblName.MakePixelPerfect();
                mLblNowNum.text     = "總得星數：" + info.floor;
                mLblNowNum.MakePixelPerfect();
                mLblSum.text        = "總共\n進榜" + info.total_day + "天";
                mLblSum.MakePixelPerfect();
            }


            // The reward table is keyed by rank. Its reward text is a '|'-separated list of
            // entries, each holding three comma-separated integers read as bid, id and num, so
            // "1,2,3|4,5,6" yields two entries. int.Parse throws if a field is missing or not a
            // number.
            var cell = XmlModel.Get<XmlHellReward>(info.order_num);
            var str = cell.reward;
            var reward = str.Split('|');

            // Destroy on the old icons takes effect at the end of the frame, while Clear empties
            // the tracking list at once, so only the icons built below are tracked.
            for(int i=0;i<mGameObj.Count;++i) {
                GameObject.Destroy(mGameObj[i].gameObject);
            }
            mGameObj.Clear();

            for(int i=0;i<reward.Length;++i) {
                var itemStr = reward[i].Split(',');
                var item = new ResourceValue();
                item.bid = int.Parse(itemStr[0]);
                item.id = int.Parse(itemStr[1]);
                item.num = int.Parse(itemStr[2]);

                var box = AssetManager.LoadAtControls("GoodsItemRenderer");
                var boxItem = GameObject.Instantiate(box) as GameObject;
                boxItem.transform.parent = mGrid.transform;
                boxItem.transform.localScale = Vector3.one;
                boxItem.transform.localPosition = Vector3.zero;

                // Each new icon forwards drags to the scroll view the row's own drag component
                // targets, so dragging on an icon scrolls the same list as dragging on the row.
                var drag = boxItem.AddComponent<UIDragScrollView>();
                drag.scrollView = mDrag.scrollView;

                var itemRenderer = boxItem.GetComponent<UIGoodsItemRenderer>();
                itemRenderer.Data = item.ToValueByBID();

                mGameObj.Add(boxItem);

                // Overwritten on each pass, so after the loop mRewardItem holds the last entry of
                // the list.
                mRewardItem.Data = item.ToValueByBID();
            }

            // NGUI lays out the grid's children on its next update once this flag is set.
            mGrid.repositionNow = true;

            // After every commit both buttons and the reward view are hidden, leaving only the
            // rank view, which shows only when a player is present.
            mBtnReturn.gameObject.SetActive(false);
            mBtnReward.gameObject.SetActive(false);
            mReward.gameObject.SetActive(false);
        }
    }
}
