/*
 * List renderer that wraps an instantiated bag treasure sell renderer prefab. Start parents it at
 * zero offset and scale 1 and hides its silver coin sprite. Clicks are re-raised as "Change"
 * events, and each CommitData forwards the bound data to the inner renderer.
 */
using UnityEngine;

public class DragonTreasureController : UIItemRenderer
{
    private UIBagTreasureSellRenderer mItemRender;
    private UILabel mPrice;
    private UISprite mSilverCoin;

    protected override void Start()
    {
        GameObject go = AssetManager.LoadAtModule("BagTreasureSellRenderer", "Bag");
        GameObject prefab = Instantiate(go) as GameObject;
        
        prefab.transform.parent = gameObject.transform;
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;
        mItemRender = prefab.GetComponent<UIBagTreasureSellRenderer>();
        mItemRender.eventHandler = OnClick;


        mSilverCoin = UnityHelper.GetSprite(mItemRender, "SilverCoin");
        mSilverCoin.gameObject.SetActive(false);

        // base.Start runs last, after mItemRender has been assigned, because CommitData writes to
        // it.
        base.Start();
    }

    private void OnClick(string type, object data)
    {
        if (eventHandler != null)
        {
            // The inner event type is dropped; listeners always receive "Change" with the clicked
            // item's data.
            eventHandler("Change", data);
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
        mItemRender.Data = mData;
    }
}
