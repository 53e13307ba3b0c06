/*
 * A small widget shows a limited-shop item with a countdown and removes itself when the countdown
 * ends. Setting Data requests a refresh. CommitData starts the countdown from coldtime minus one
 * and fills the item renderer from the "bid,id,num" buy record. When the countdown ends, Close
 * clears the owning module's showing flag by type and destroys the widget. Item clicks are passed
 * to eventHandler as "ClickLimitShopGoodsItem" with the offer's type.
 */
using UnityEngine;
public class UILimitShopGoods : UIAutoCommitBehaviour
{
    private UIGoodsItemRenderer mUIGoodsItemRenderer;
    private int mCoolTime;
    private UILabel mTime;

    private LimitShopValue mData;
    public TypeEventHandler eventHandler;

    protected override void Start()
    {
        InitView();
        base.Start();
    }

    private void InitView()
    {
        mTime = UnityHelper.GetLabel(transform, "CoolTime");
        GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        UILabel name = UnityHelper.GetLabel(go, "Name");
        name.gameObject.SetActive(false);
        mUIGoodsItemRenderer = go.GetComponent<UIGoodsItemRenderer>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Counts from one below coldtime. A coldtime of 10 shows 9 down to 0 and then closes.
            // A coldtime of 1 or less starts no timer, so the label is never updated.
            mCoolTime = mData.coldtime - 1;
            if (mCoolTime > 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
                UpdateManager.GetInstance().AddTimerHandler(UpdateCoolTime, 1, -1);
            }
            XmlBoughtLimit storeData = XmlModel.Get<XmlBoughtLimit>(mData.buyid);
            if (storeData != null && mUIGoodsItemRenderer != null)
            {
                string res = storeData.type;
                string[] ress = res.Split(',');
                ResourceValue resValue = new ResourceValue();
                resValue.bid = int.Parse(ress[0]);
                resValue.id = int.Parse(ress[1]);
                resValue.num = int.Parse(ress[2]);
                mUIGoodsItemRenderer.Data = resValue.ToValueByBID();
                mUIGoodsItemRenderer.eventHandler = OnClickItem;
            }
        }
    }

    private void UpdateCoolTime()
    {
        mTime.text = "[00FF00]" + TimeHelper.GetString(mCoolTime);
        mCoolTime--;
        if (mCoolTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
            Close();
        }
    }

    /// <summary>
    /// A type of 1 or 2 selects the module flag to clear. The timer is removed before the widget
    /// destroys itself.
    /// </summary>
    private void Close()
    {
        if (mData.type == 1)
        {
            LockDemonTowerModel.isShowingLimitShopGoods = false;
        }
        else if (mData.type == 2)
        {
            DungeonModel.isShowingLimitShopGoods = false;
        }
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateCoolTime);
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            // Passes the offer's type rather than the clicked item's data.
            eventHandler("ClickLimitShopGoodsItem", mData.type);
        }
    }

    public LimitShopValue Data
    {
        get { return mData; }
        set { mData = value; InvalidNow();}
    }
}
