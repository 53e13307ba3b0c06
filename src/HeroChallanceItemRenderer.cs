/*
 * Draws one row of the hero challenge list: a goods icon for the hero, a lock overlay showing the
 * unlock level, and a fragment progress bar. Start builds the child nodes and the icon before
 * calling base.Start, and CommitData fills them from the row's XmlHeroFight. A click on the row
 * sends "OnClickHero" with the renderer itself to eventHandler.
 */
using UnityEngine;

public class HeroChallanceItemRenderer : UIItemRenderer {
    
    private UIGoodsItemRenderer mItemRender;

    private UISprite mBlack;

    private UILabel mLimitLv;

    private UIProgressBar mProgress;

    private UILabel mProgressLabel;

    protected override void Start()
    {
        mBlack = UnityHelper.GetSprite(transform, "Black");
        mBlack.gameObject.SetActive(false);

        mLimitLv = UnityHelper.GetLabel(mBlack, "Label");

        mProgress = UnityHelper.Get<UIProgressBar>(transform, "ProgressBgHero");

        mProgressLabel = UnityHelper.GetLabel(mProgress, "Label");

        // 初始化信息
        GameObject prefabItem = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject goItem = Instantiate(prefabItem) as GameObject;
        goItem.transform.parent = gameObject.transform;
        goItem.transform.localPosition = new Vector3(mBlack.width / 2, -mBlack.height / 2);
        goItem.transform.localScale = Vector3.one;
        // The icon's collider is removed so it does not catch clicks meant for the row's own
        // listener set below.
        Destroy(goItem.GetComponent<BoxCollider>());

        mItemRender = goItem.GetComponent<UIGoodsItemRenderer>();

        // 点击出现信息提示框
        UIEventListener.Get(gameObject).onClick = OnClickItem;

        base.Start();
    }

    private void OnClickItem(GameObject go) {
        if (eventHandler != null) {
            eventHandler("OnClickHero", this);
        }
    }

    protected override void CommitData() {
        XmlHeroFight xmlHero = mData as XmlHeroFight;

        // 初始化英雄信息
        ResourceValue rv = new ResourceValue();
        rv.id = xmlHero.hero_id;
        rv.num = 1;
        rv.ctype = "hero";
        mItemRender.Data = rv.ToValue();

        // 判断是否级别开启
        if (GlobalModel.GetUser().level < xmlHero.open_lv) {
            // 是否设置限制
            mBlack.gameObject.SetActive(true);
            mLimitLv.text = xmlHero.open_lv + "級開放";
        } else {
            mBlack.gameObject.SetActive(false);
            mLimitLv.text = string.Empty;
        }
        // 英雄挑战进度
        HeroDebrisValue heroProgress = ModelManager.GetModel<GlobalModel>().GetHeroDebrisByID(xmlHero.hero_piece);
        // Progress is owned fragments divided by needed fragments, and a missing record counts as
        // 0. With 30 of 80 the bar is 0.375 and the label reads "30/80".
        this.mProgress.value = (float)(heroProgress == null ? 0 : heroProgress.num) / xmlHero.need_piece;
        this.mProgressLabel.text = string.Format("{0}/{1}", heroProgress == null ? 0 : heroProgress.num, xmlHero.need_piece);
        this.mProgress.ForceUpdate();
    }

}
