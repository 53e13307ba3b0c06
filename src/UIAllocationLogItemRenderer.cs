/*
 * Renders one allocation log entry: the time, the recipient line and a grid of reward icons.
 * CommitData rebuilds the reward icons and asks the grid to reposition. Once the grid has done so,
 * control passes to Layout, which resizes the entry and only then runs the base class's
 * CommitData.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAllocationLogItemRenderer : UIAdaptiveItemRenderer
{

    private UILabel mTimeLabel;
    private UILabel mInfoLabel;
    private UIGrid mGrid;
    private UIAutoSize mAutoSize;

    protected override void Start()
    {
        mTimeLabel = UnityHelper.GetLabel(transform, "From/TimeLabel");
        mInfoLabel = UnityHelper.GetLabel(transform, "From/InfoLabel");
        mGrid = UnityHelper.Get<UIGrid>(transform, "From/RewardPanel");
        mAutoSize = gameObject.GetComponent<UIAutoSize>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AllocationLogValue vo = mData as AllocationLogValue;

            List<Transform> list = mGrid.GetChildList();
            for (int i = 0; i < list.Count; i++)
            {
                // Detaching before Destroy matters because Unity destroys objects at the end of
                // the frame; without it the old icons would still be grid children when the grid
                // repositions.
                list[i].transform.parent = null;
                GameObject.Destroy(list[i].gameObject);
            }

            GameObject goodsGo = AssetManager.LoadAtControls("GoodsItemRenderer");
            for (int i = 0; i < vo.reward.Count; i++)
            {
                GameObject d = GameObject.Instantiate(goodsGo) as GameObject;
                d.transform.parent = mGrid.transform;
                d.transform.localScale = Vector3.one;
                d.transform.localPosition = Vector3.zero;
                UIGoodsItemRenderer r = d.GetComponent<UIGoodsItemRenderer>();
                r.Data = vo.reward[i].ToValue();
                // Each icon's click events come back to OnEvent, which opens the item detail for
                // that reward.
                r.eventHandler = OnEvent;
            }


            mTimeLabel.text = vo.timestr;
            mTimeLabel.MakePixelPerfect();

            mInfoLabel.text = "[FFFF00]社長分配給[FF9900]" + vo.nickname + "[-][-]";
            mInfoLabel.MakePixelPerfect();

            // Layout is hooked as a one-shot callback so the resize happens after the grid has
            // placed the new icons.
            mGrid.onReposition = Layout;
            mGrid.repositionNow = true;
        }
    }

    public void Layout()
    {
        // Cleared first so later repositions of the same grid don't run Layout again.
        mGrid.onReposition = null;
        mAutoSize.Resize();
        base.CommitData();
    }

    private void OnEvent(string type, object data)
    {
        switch (type)
        {
            case "clickGoodsItem":
                if (data!=null)
                {
                    UIGoodsItemRenderer.ShowItem(data);
                }
                break;
        }
    }


}
