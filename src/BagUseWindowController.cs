/*
 * Lets the player choose how many of a bag entry to use, between 1 and the stack size. CommitData
 * reads the item id from whichever entry type is set, shows the item's name and resets the count
 * to 1; SetNum clamps every change and redraws "count/max". Confirm hands {num, data} to the
 * handler given to Show. Without a handler it sends the use request, but only for a DirectValue;
 * an AwakeBagValue without a handler just closes. Close removes the popup when the window came
 * from Show and otherwise only hides it.
 */
using UnityEngine;

/// <summary>
/// Picks how many of a stacked item to use (or sell): minus, plus and max buttons around a count,
/// from 1 to the stack size. Data is the bag entry (DirectValue or AwakeBagValue). Opened by the bag
/// it sends the use request itself; opened by Show it hands {num, data} to the handler.
/// </summary>
public class BagUseWindowController : UIScriptBehaviour
{
    private UILabel mName;
    private UILabel mCount;
    private int mNum = 1;
    /// <summary>
    /// Set only by Show. Whether it is set decides both how Confirm reports the count and how Close
    /// dismisses the window.
    /// </summary>
    private EventHandler mHandler;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Window/Name");
        mCount = UnityHelper.GetLabel(transform, "Window/Count");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Window/Minus").onClick, delegate() { SetNum(mNum - 1); });
        EventDelegate.Add(UnityHelper.GetButton(transform, "Window/Plus").onClick, delegate() { SetNum(mNum + 1); });
        EventDelegate.Add(UnityHelper.GetButton(transform, "Window/Max").onClick, delegate() { SetNum(MaxNum()); });
        EventDelegate.Add(UnityHelper.GetButton(transform, "Window/Confirm").onClick, OnConfirm);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Window/Close").onClick, Close);
        base.Start();
    }

    private int MaxNum()
    {
        DirectValue direct = mData as DirectValue;
        AwakeBagValue awake = mData as AwakeBagValue;
        // Null or unrecognised data counts as a stack of 1.
        return direct != null ? direct.num : (awake != null ? awake.num : 1);
    }

    private void SetNum(int num)
    {
        // Max(1, …) keeps the range valid when the stack reads 0. With a stack of 5, SetNum(7)
        // gives 5 and SetNum(0) gives 1; with a stack of 0, every call gives 1 and the label shows
        // "1/0".
        mNum = Mathf.Clamp(num, 1, Mathf.Max(1, MaxNum()));
        mCount.text = mNum + "/" + MaxNum();
    }

    protected override void CommitData()
    {
        DirectValue direct = mData as DirectValue;
        AwakeBagValue awake = mData as AwakeBagValue;
        int itemId = direct != null ? direct.item_id : (awake != null ? awake.item_id : 0);
        XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(itemId);
        mName.text = xml != null ? xml.name : string.Empty;
        SetNum(1);
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        if (mHandler != null)
        {
            ASObject result = new ASObject();
            result["num"] = mNum;
            result["data"] = mData;
            mHandler(result);
        }
        else if (mData is DirectValue)
        {
            // The third argument is 0 here, where the pick-one chest passes the index of the
            // chosen reward.
            ModelManager.GetModel<BagModel>().DoUseDirect((mData as DirectValue).etid, mNum, 0);
        }
        Close();
    }

    private void Close()
    {
        if (mHandler != null)
        {
            PopupManager.RemovePopup(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public static BagUseWindowController Show(object data, EventHandler handler)
    {
        GameObject asset = AssetManager.LoadAtModule("BagUseWindow", "Bag");
        GameObject go = Instantiate(asset) as GameObject;
        BagUseWindowController window = go.GetComponent<BagUseWindowController>();
        window.mHandler = handler;
        window.Data = data;
        PopupManager.AddPopup(go, true, true);
        return window;
    }
}
