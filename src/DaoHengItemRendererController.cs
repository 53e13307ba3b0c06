/*
 * Shows one hero slot. A copy of a goods-item renderer draws the hero, a label shows its dao heng
 * level, and a dark overlay covers heroes that are not owned. Clicking an owned hero sends its
 * DaoHengHeroValue to DaoHengModel observers as "checkDaoHengHero".
 */
using UnityEngine;

public class DaoHengItemRendererController : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;
    private UILabel mLblLevle;
    private UISprite mBlack;

    protected override void Start()
    {
        var bg = UnityHelper.GetSprite(base.transform, "Background");
        var res = AssetManager.LoadAtControls("GoodsItemRenderer");
        var cop = Instantiate(res) as GameObject;
        cop.transform.parent = base.gameObject.transform;
        // The copy is placed at the centre of the Background sprite, so a 100×80 background puts
        // it at (50, -40).
        cop.transform.localPosition = new Vector3(bg.width / 2, -bg.height / 2, 0);
        cop.transform.localScale = Vector3.one;
        // Removing the copy's collider leaves clicks to the listener set on this object below.
        Destroy(cop.GetComponent<BoxCollider>());
        mItemRender = cop.GetComponent<UIGoodsItemRenderer>();
        mLblLevle = UnityHelper.GetLabel(base.transform, "Lv/Label");
        mBlack = UnityHelper.GetSprite(base.transform, "Black");
        mBlack.gameObject.SetActive(false);
        UIEventListener.Get(this.gameObject).onClick = OnClickHero;
        base.Start();
    }

    private void OnClickHero(GameObject go)
    {
        DaoHengHeroValue _DaoHangHero = (DaoHengHeroValue)mData;
        DaoHengModel _Model = ModelManager.GetModel<DaoHengModel>();
        // Unowned heroes (is_have other than 1) ignore clicks.
        if (_DaoHangHero.is_have == 1)
        {
            _Model.NotifyAnObserver("checkDaoHengHero", mData);
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
        DaoHengHeroValue _DaoHangHero = (DaoHengHeroValue)mData;
        mLblLevle.text = _DaoHangHero.daoheng_lv.ToString();
        mLblLevle.MakePixelPerfect();
        ResourceValue _RecValue = new ResourceValue();
        _RecValue.id = _DaoHangHero.hero_id;
        _RecValue.num = 1;
        _RecValue.ctype = "hero";
        // The inner renderer gets the hero as a single resource of type "hero", so it draws the
        // hero the same way it draws any other item.
        mItemRender.Data = _RecValue.ToValue();
        if (_DaoHangHero.is_have == 1)
        {
            mBlack.gameObject.SetActive(false);
        }
        else
        {
            mBlack.gameObject.SetActive(true);
        }
    }
}
