/*
 * Shows one dragon as a goods icon with a blinking highlight line for the selected entry. Start
 * embeds a goods renderer and hides its name. CommitData maps the dragon data to an icon and
 * toggles the line. Clicking an unselected dragon raises a selection event.
 */
using UnityEngine;

public class NewDragonHeadItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;
    private UISprite mLine;


    protected override void Start()
    {
        GameObject shedule = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject shedule2 = GameObject.Instantiate(shedule) as GameObject;

        shedule2.transform.parent = this.gameObject.transform;
        shedule2.transform.localPosition = Vector3.zero;
        shedule2.transform.localScale = Vector3.one;

        mItemRender = shedule2.GetComponent<UIGoodsItemRenderer>();
        UILabel mLblName = UnityHelper.GetLabel(mItemRender, "Name");
        mLblName.gameObject.SetActive(false);

        mLine = UnityHelper.GetSprite(transform, "Line");
        mLine.gameObject.SetActive(false);

        // Hidden at first; the ping-pong alpha tween makes it blink whenever CommitData shows it.
        TweenAlpha tween = TweenAlpha.Begin(mLine.gameObject, 0.8f, 0);
        tween.style = UITweener.Style.PingPong;
        
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            NewDragonBossData mDragonBossData = (NewDragonBossData)mData;
            ResourceValue data = new ResourceValue();
            data.id = mDragonBossData.draid;
            // The dragon id is shown through the goods renderer as a resource with bid 7 and count
            // 1.
            data.bid = 7;
            data.num = 1;
            mItemRender.Data = data.ToValueByBID();
            mItemRender.eventHandler = OnClickItem;

            // Only select == 1 shows the line; any other value hides it.
            if (mDragonBossData.select == 1)
            {
                mLine.gameObject.SetActive(true);
            }
            else
            {
                mLine.gameObject.SetActive(false);
            }
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK)
        {
            NewDragonBossData item = (NewDragonBossData)mData;

            // An already selected dragon raises nothing, so re-clicking it does not re-trigger
            // selection.
            if (item.select == 0)
            {
                onTrigger(NewDragonBossBattlEventType.CLICK_SELECT_ITEM, item);
            }
            
        }
    }
}
