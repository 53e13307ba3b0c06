/*
 * Renders one place in the drop-search list by wrapping a dungeon item renderer and marking
 * whether that place can be entered. CommitData builds an elite or normal dungeon value from the
 * ChartDropSearchVO and sets an open flag and a status label. Clicks on open rows pass the VO on
 * as "ClickSearchItem", which ChartDropSearchController.OnClickSearchItem handles.
 */
using UnityEngine;

public class ChartDropSearchItemRendererController : UIItemRenderer
{
    private UIDungeonsItemRenderer mItemRender;

    private UILabel mLblHold;

    private UILabel mLblDesc;

    /// <summary>
    /// 1 when the row's stage can be reached; set in CommitData and checked on click.
    /// </summary>
    private int mIsOpen = 0;

    protected override void Start()
    {
        GameObject dungeonItem = AssetManager.LoadAtModule("DungeonsItemRenderer", "Dungeon");
        GameObject go = Instantiate(dungeonItem) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        mItemRender = go.GetComponent<UIDungeonsItemRenderer>();
        mItemRender.star.gameObject.SetActive(false);

        // Removing the nested renderer's collider leaves clicks to the listener on this object.
        // The background is widened to 610.
        Destroy(mItemRender.GetComponent<BoxCollider>());
        UISprite mBg=UnityHelper.GetSprite(mItemRender, "Background");
        mBg.width = 610;
        mLblHold = UnityHelper.GetLabel(transform, "LabelHold");
        mLblDesc = UnityHelper.GetLabel(transform, "Label");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    private void OnClickItem(GameObject go)
    {
        if (mIsOpen == 1)
        {
            eventHandler("ClickSearchItem", mData);
        }
        else
        {
            LabelAlert.Show("該章節未開放");
        }
    }

	protected override void CommitData ()
	{
		base.CommitData ();
        ChartDropSearchVO vo = (ChartDropSearchVO)mData;
        if (vo.type == 1)
        {
            FubenEliteListVO val = new FubenEliteListVO();
            val.elite_id = vo.search_dungeon;
            val.search = 1;
            // An elite row is open when elite is at least the target minus one; for example, elite
            // 4 with search_dungeon 5 is open, and elite 3 is not.
            if (vo.elite >= vo.search_dungeon - 1)
            {
                val.is_open = 1;
                mLblDesc.text = "[10e300]點選前往";
            }
            else
            {
                val.is_open = 0;
                mLblDesc.text = "[ff0000]未開放";
            }
            mItemRender.Data = val;

            mLblHold.text = string.Empty;
            mIsOpen = val.is_open;
        }
        else
        {
            FubenDungeonListVO val = new FubenDungeonListVO();
            val.dungeon_id = vo.search_dungeon;
            val.npc_info = null;

            val.is_open = 1;
            // A normal row compares max_strong with the stronghold minus one in the same way and
            // also shows the stronghold's name.
            if (vo.max_strong >= vo.search_stronghold-1)
            {
                val.is_open = 1;
				mLblDesc.text = "[10e300]點選前往";
            }
            else
            {
                val.is_open = 0;
				mLblDesc.text = "[ff0000]未開放";
            }
            mItemRender.Data = val;

            mLblHold.text = "據點：" + XmlModel.Get<XmlStronghold>(vo.search_stronghold).name;
            mLblHold.MakePixelPerfect();
            mLblDesc.MakePixelPerfect();
            mIsOpen = val.is_open;
        }
        
	}
}
