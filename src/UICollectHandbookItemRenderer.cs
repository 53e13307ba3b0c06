/*
 * Draws one handbook tile in CollectHandbookCanvas's grid. A tile with openF 0 shows a lock. A
 * tile with openF 1 shows curNum/maxNum progress. Other tiles show the requirement taken from the
 * previous handbook's limit. A NumberFlag child acts as a red dot: it is created when the tile has
 * something to activate and is not locked, and destroyed otherwise. OnClick raises
 * ON_CLICK_ASSOCIATION_DETAIL with this tile's data.
 */
using System;
using UnityEngine;

public class UICollectHandbookItemRenderer : UIItemRenderer
{
    private UISprite mLock;
    private UILabel mTitle;
    private UILabel mProgress;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mLock = UnityHelper.GetSprite(transform, "Lock");
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mProgress = UnityHelper.GetLabel(transform, "Progress");
    }

    private void InitEvent()
    {
    }


    protected override void CommitData()
    {
        CollectHandbookOpenItemValue value = mData as CollectHandbookOpenItemValue;
        if (value != null)
        {
            mLock.gameObject.SetActive(value.handbookOpenInfoValue.openF == 0);
            mTitle.text = value.xmlHandbook.info;
            if (value.handbookOpenInfoValue.openF == 1)
            {
                mProgress.text = ColorConfig.GreenString + "完成度:" + value.handbookOpenInfoValue.curNum + "/" + value.handbookOpenInfoValue.maxNum;
            }
            else
            {
                // The previous handbook is found by id - 1, and the first comma-separated field of
                // its limit is the count shown. If there is no previous handbook, the progress
                // text keeps whatever it held before.
                XmlHandbook preHandbookData = XmlModel.Get<XmlHandbook>(value.xmlHandbook.id - 1);
                if (preHandbookData != null)
                {
                    string[] limit = preHandbookData.limit.Split(',');
                    mProgress.text = ColorConfig.RedString + preHandbookData.info + limit[0] + "項開啟";
                }
            }
            //提示小圆点红点是否可激活
            Transform transform = this.gameObject.transform.Find("NumberFlag");
            if (value.isHasCanActivate && value.handbookOpenInfoValue.openF != 0)
            {
                // The flag is found by name, so it is created only once however often CommitData
                // runs; that is why ui.name is set.
                if (transform == null)
                {
                    GameObject obj = AssetManager.LoadAtModule("NumberFlag", "City");
                    GameObject ui = Instantiate(obj) as GameObject;
                    ui.name = "NumberFlag";
                    ui.transform.parent = this.gameObject.transform;
                    ui.transform.localScale = Vector3.one;
                    ui.transform.localPosition = new Vector3(50, 45, 0);
                    UISprite sprite = UnityHelper.GetSprite(this.transform, "NumberFlag");
                    // Depth 10 draws the dot above the tile's own widgets.
                    sprite.depth = 10;
                }
            }
            else
            {
                if (transform != null)
                {
                    Destroy(transform.gameObject);
                }
            }
        }
    }

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler(CollectActivityEventType.ON_CLICK_ASSOCIATION_DETAIL, mData);
        }
    }
}
