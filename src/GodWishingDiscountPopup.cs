/*
 * Singleton popup that shows the discount entries of one GodWisherListOneValue. Show loads and
 * registers the popup on first use, then on every call stores the data and handler and calls
 * InvalidNow; CommitData pushes both into the item renderers. Hide closes it the same way as the
 * close button.
 */
using UnityEngine;

public class GodWishingDiscountPopup : UIAutoCommitBehaviour
{
    private UIGodWishingDiscountItemRenderer[] mItems;
    private GodWisherListOneValue mData;
    private TypeEventHandler mHandler;
    /// <summary>
    /// Kept between calls so that a later Show reuses the open popup instead of loading a second
    /// one.
    /// </summary>
    private static GodWishingDiscountPopup mInstance = null;

    protected override void Start()
    {
        mItems = UnityHelper.GetObject(transform, "Center").GetComponentsInChildren<UIGodWishingDiscountItemRenderer>();
        for (int i = 0, max = mItems.Length; i < max; ++i)
        {
            // Items get the handler here and again on every commit, so a reused popup sends
            // clicks to the caller of the latest Show.
            mItems[i].eventHandler = mHandler;
        }

        EventDelegate.Add(UnityHelper.GetButton(transform, "Bg/Close").onClick, OnClickClose);
        base.Start();
    }

    protected override void CommitData()
    {
        // The first two renderers both receive the same list value, so Center needs at least two
        // renderers.
        mItems[0].Data = mData;
        mItems[1].Data = mData;
        for (int i = 0, max = mItems.Length; i < max; ++i)
        {
            mItems[i].eventHandler = mHandler;
        }
        base.CommitData();
    }

    private void OnClickItem(GameObject go)
    {
        GodWishingDiscountUsePopup.Show(go.GetComponent<UIGodWishingDiscountItemRenderer>().index, mHandler);
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(GodWisherListOneValue data, TypeEventHandler handler)
    {
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("GodWishingDiscountPopup", "GodWishing");
            GameObject go = Instantiate(asset) as GameObject;
            PopupManager.AddPopup(go, true, true, null);
            mInstance = go.GetComponent<GodWishingDiscountPopup>();
        }

        mInstance.mData = data;
        // Item events reach this handler; GodWishingMainController passes its Handler, which opens
        // the use popup on "OnClickDiscountItem".
        mInstance.mHandler = handler;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            // Does nothing when no popup has been created.
            mInstance.OnClickClose();
        }
    }
}
