/*
 * Renders one collection grid item: a goods icon built from the item's id and major type, with a
 * Black overlay shown while state is not 1. A click opens a hero, equipment or treasure popup
 * offering DropSearch. When the popup reports DropSearch, this row's ChartVO goes to eventHandler,
 * which ChartController.OnClickItem receives.
 */
using UnityEngine;

public class ChartItemRendererController : UIItemRenderer
{
    /// <summary>
    /// 显示对象
    /// </summary>
    private UIGoodsItemRenderer mItemRender;

    private UISprite mBlack;

    /// <summary>
    /// 开始
    /// </summary>
	protected override void Start ()
	{
        mBlack=UnityHelper.GetSprite(transform, "Black");
        mBlack.gameObject.SetActive(false);

        GameObject goodItem = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = Instantiate(goodItem) as GameObject;
        go.transform.parent = gameObject.transform;
        // The icon is centred on the Black sprite; for example, a 100 by 100 sprite gives (50,
        // -50). Its collider is removed so clicks go to this object's listener.
        go.transform.localPosition = new Vector3(mBlack.width/2,-mBlack.height/2,0);
        go.transform.localScale = Vector3.one;
        Destroy(go.GetComponent<BoxCollider>());
        mItemRender=go.GetComponent<UIGoodsItemRenderer>();

        UIEventListener.Get(gameObject).onClick = OnClickItem;        
		base.Start();
	}

    private void OnClickItem(GameObject go)
    {
        ChartVO vo = (ChartVO)mData;
        // Major types 7, 1 and 3 open hero, equipment and treasure popups at base level; any other
        // type does nothing.
        if (vo.dropSearch.major_type == 7)
        {
            HeroPopup.Show(new HeroValue() { hero_id=vo.dropSearch.id,hero_level=1,hero_name=string.Empty},"Back|DropSearch",OnClickItemResult, HeroPopup.Type.Owner, null, null);
        }
        if (vo.dropSearch.major_type == 1)
        {
            EquipPopup.Show(new EquipValue()
            {
                item_id = vo.dropSearch.id,
                level=1,
                property_add=new AttributeAddValue(),
            },"Back|DropSearch",OnClickItemResult, EquipPopup.Type.Owner);
        }

        if (vo.dropSearch.major_type == 3)
        {
            TreasureValue val = new TreasureValue();
            val.item_id = vo.dropSearch.id;
            val.level = 0;

            TreasurePopup.Show(val, "Back|DropSearch",OnClickItemResult);
        }
    }

    private void OnClickItemResult(string type, object data)
    {
        // Only DropSearch is forwarded, and it carries this row's ChartVO rather than the popup's
        // data.
        if (type == "DropSearch")
        {
            eventHandler.Invoke(type, mData);
        }
    }

	protected override void CommitData ()
	{
		base.CommitData ();

        ChartVO vo = (ChartVO)mData;
        ResourceValue rValue = new ResourceValue();
        rValue.id = vo.dropSearch.id;
        rValue.num = 1;
        // ctype follows the major type; any other type leaves it unset.
        if (vo.dropSearch.major_type == 7)
        {
            rValue.ctype = "hero";
        }
        if (vo.dropSearch.major_type == 1)
        {
            rValue.ctype = "item";
        }
        if (vo.dropSearch.major_type == 3)
        {
            rValue.ctype = "treasure";
        }
        mItemRender.Data=rValue.ToValue();
        // The Black overlay is hidden only for state 1.
        mBlack.gameObject.SetActive(vo.state == 1 ? false : true);
	}
}
