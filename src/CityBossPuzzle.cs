/*
 * Shows the puzzle board with its placed pieces and lets the player insert more. Start gathers the
 * sprites under Parts and Tips, which must line up so that mParts[i] and mTips[i] are the same
 * slot. CommitData reads a CityBossPuzzleValue, shows the part and hides the tip of each placed
 * slot, and fills in the reward and the held count of direct item 12310 kept in mItem. Clicking a
 * tip raises "InsertPuzzle" through onTrigger, and ShowEffect plays an effect on a slot using the
 * same 1-based numbering.
 */
using System;
using UnityEngine;

public class CityBossPuzzle : UIScriptBehaviour
{
    private UISprite[] mParts;
    private UISprite[] mTips;

    private UILabel mHaveNum;
    private UIGoodsItemRenderer mReward;
    private GameObject mEffect;
    private UIAnimation mAnimation;

    private DirectValue mItem;

    protected override void Start()
    {
		GameObject parts = UnityHelper.GetObject(transform, "Parts");
        GameObject tips = UnityHelper.GetObject(transform, "Tips");
        mParts = parts.GetComponentsInChildren<UISprite>(true);
        mTips = tips.GetComponentsInChildren<UISprite>(true);

        mHaveNum = UnityHelper.GetLabel(transform, "HaveNum");
        mReward = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mReward.eventHandler = OnClickReward;

        for (int i = 0; i < mTips.Length; i++)
        {
            UIEventListener.Get(mTips[i].gameObject).onClick = OnClickTips;
        }

        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        CityBossPuzzleValue data = mData as CityBossPuzzleValue;
        // With nothing placed, every slot is reset to show its tip. The reset indexes mTips with
        // the part count, so both lists need the same length.
        if (data.pintu.Length == 0)
        {
            for (int i = 0; i < mParts.Length; i++)
            {
                mParts[i].gameObject.SetActive(false);
                mTips[i].gameObject.SetActive(true);
            }
        }
        for (int i = 0; i < data.pintu.Length; ++i)
        {
            // pintu holds 1-based slot numbers: a value of 3 shows mParts[2], and a value past the
            // part count is skipped.
            int id = data.pintu[i] - 1;
            if (id < mParts.Length){
                mParts[id].gameObject.SetActive(true);
                mTips[id].gameObject.SetActive(false);
            }
        }
        mReward.Data = data.reward.ToValue();

        GlobalModel gmodel = ModelManager.GetModel<GlobalModel>();
        mItem = gmodel.GetDirectByID(12310);
        mHaveNum.text = "擁有     X" + (mItem == null ? "0" : mItem.num.ToString());
    }

    private void OnClickTips(GameObject go)
    {
        if (mItem == null || mItem.num == 0)
        {
            LabelAlert.Show("寶藏拼圖碎片數量不足!");
            return;
        }
        ASObject data = new ASObject();
        // Tip objects must be named Part plus a number, so Part4 sends index 4, the same 1-based
        // numbering that CommitData uses.
        int id = int.Parse(go.name.Replace("Part", string.Empty));
        data["tid"] = mItem.etid;
        data["index"] = id;

        if (onTrigger != null)
            onTrigger("InsertPuzzle", data);
    }

    private void OnClickReward(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    public void ShowEffect(int index)
    {
        // The effect prefab is loaded on first use and kept in mEffect for later calls.
        if (mEffect == null)
        {
            mEffect = AssetManager.LoadAtModule("CityBossPuzzleEffect", "CityBoss");
        }
        UISprite sprite = mParts[index - 1];

        GameObject obj = NGUITools.AddChild(sprite.gameObject, mEffect);
        obj.transform.localPosition = new Vector3(7, 10, 0);
    }
}
