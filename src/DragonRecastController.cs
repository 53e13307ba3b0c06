/*
 * Recast tab: the player picks one hero, equipment, treasure or fashion item, receives a server
 * preview of the returned resources and cost, and then confirms. OnClickRender opens the selector,
 * and OnRecast stores the choice, fills the material slot and sends a preview request with
 * is_start 0. DragonModel answers with StartRecastResult, which enables the preview and recast
 * buttons and shows the gold cost. OnClickRecast repeats the request with is_start 1.
 * DragonController handles that reply and calls OnIsStartRecastResult, which resets the tab
 * through Clean.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 神龍。
/// </summary>
public class DragonRecastController : Controller
{
    /// <summary>
    /// 重鑄材料。
    /// </summary>
    private DragonMaterial mMaterialRenders;

    /// <summary>
    /// 說明按鈕。
    /// </summary>
    private UIButton mBtnExplain;

    /// <summary>
    /// 重鑄按鈕。
    /// </summary>
    private UIButton mBtnRecast;

    /// <summary>
    /// 重鑄預覽按鈕。
    /// </summary>
    private UIButton mBtnPreview;

    /// <summary>
    /// 商城按鈕。
    /// </summary>
    private UIButton mBtnShop;

    private UILabel mLblMoney;

    /// <summary>
    /// 重鑄說明。
    /// </summary>
    private DragonRecastExplainController mExplain;

    /// <summary>
    /// 重鑄按鈕動畫。
    /// </summary>
    private TweenScale mTweenScale;

    private Transform mBg;

    /// <summary>
    /// Passed to the selector and replaced by the type it returns; OnRecast acts on 7, 1, 3 and 5.
    /// </summary>
    private int mMajorType = 7; // 分解物的大類型。 1:裝備, 2:將魂, 7:英雄 9:初始化
    /// <summary>
    /// The current selection, handed back to the selector each time it opens.
    /// </summary>
    private ArrayList mSelectItems;
    /// <summary>
    /// Id of the chosen item (htid for heroes, etid otherwise), sent with both the preview and the
    /// confirm request.
    /// </summary>
    private int mRecastid;
    private int mType; // 重鑄物選擇 恢復為0未選狀態 1英雄 2裝備 3寶物 4時裝

    /// <summary>
    /// Filled from the preview and shown by OnClickPreview. It stays null until a preview arrives,
    /// and the preview button stays disabled until then.
    /// </summary>
    private object mRewardData; //重鑄成功后獲得返還的仗義
    private DragonModel mDragonModel;

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
        Transform bottom = UnityHelper.Get<Transform>(transform, "Bottom");
        // Anchors the bottom bar to the screen height: with a real height of 1136 it sits at 160 −
        // 1136 = −976.
        bottom.localPosition = new Vector3(0f, -Config.RealHeight+160f, 0f);

	    mDragonModel = ModelManager.GetModel<DragonModel>();
        mDragonModel.AddObserver("StartRecastResult", OnStartRecastResult);

		mBtnExplain = UnityHelper.Get<UIButton>(transform, "Border/BtnExplain");
        mExplain = UnityHelper.Get<DragonRecastExplainController>(transform, "Explain");
        EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);

        mMaterialRenders = UnityHelper.Get<DragonMaterial>(transform, "Materials/Item");
        UIEventListener.Get(mMaterialRenders.gameObject).onClick = OnClickRender;
        mBtnPreview = UnityHelper.GetButton(transform, "Border/BtnPreview");
        // Preview and recast stay disabled until a preview result arrives.
        mBtnPreview.isEnabled = false;
        EventDelegate.Add(mBtnPreview.onClick, OnClickPreview);

        mLblMoney = UnityHelper.GetLabel(transform, "Bottom/Money/LabelMoney");
        mLblMoney.text = string.Empty;
        mLblMoney.MakePixelPerfect();

        mBtnRecast = UnityHelper.GetButton(transform, "Materials/btnPnl/BtnRecast");
        mBtnRecast.isEnabled = false;
        EventDelegate.Add(mBtnRecast.onClick, OnClickRecast);

        mTweenScale = mBtnRecast.GetComponentInChildren<TweenScale>();
        mTweenScale.duration = 0.6f;
        // Because the button is disabled here, this starts it in its still state.
        SetTweenScale(mBtnRecast.isEnabled);

        mBtnShop = UnityHelper.GetButton(transform, "Border/BtnShop");
        EventDelegate.Add(mBtnShop.onClick, OnClickShop);

        UILabel nLabel = UnityHelper.GetLabel(bottom, "Money/LabelDesc");
        nLabel.text = "消耗元寶：";
        nLabel.MakePixelPerfect();

        mSelectItems = new ArrayList();
        mBg = UnityHelper.Get<Transform>(transform, "Materials/Bg");

        Transform mItemSprite = UnityHelper.Get<Transform>(mBg, "Sprite");
        Transform mBgSprite = UnityHelper.Get<Transform>(mBg, "Bg/Sprite");
        // Screens taller than 970 get full-size material graphics at y −220. Shorter screens scale
        // them to 0.8 and raise them to y −170.
        if (Config.RealHeight > 970)
        {
            mMaterialRenders.transform.localScale = Vector3.one;
            mMaterialRenders.transform.localPosition = new Vector3(mMaterialRenders.transform.localPosition.x, -220);

            mItemSprite.localScale = Vector3.one;
            mBgSprite.localScale = Vector3.one;
        }
        else
        {
            mMaterialRenders.transform.localScale = new Vector3(0.8f, 0.8f);
            mMaterialRenders.transform.localPosition = new Vector3(mMaterialRenders.transform.localPosition.x, -170);

            mItemSprite.localScale = new Vector3(0.8f, 0.8f);
            mBgSprite.localScale = new Vector3(0.8f, 0.8f);
        }
		
		base.Start();
	}

    /// <summary>
    /// 設置重鑄按鈕的放大縮小。
    /// </summary>
    void SetTweenScale(bool Bool)
    {
        // When enabled, the button pulses ping-pong between its size and 1.2 times. When disabled,
        // it plays once back to unit scale. Either way the tween restarts, so a running pulse
        // stops or a new one begins.
        if (Bool)
        {
            mTweenScale.to = new Vector3(1.2f, 1.2f, 1.2f);
            mTweenScale.style = UITweener.Style.PingPong;
        }
        else
        {
            mTweenScale.to = Vector3.one;
            mTweenScale.style = UITweener.Style.Once;
        }

        mTweenScale.ResetToBeginning();
        mTweenScale.PlayForward();
    }

    public void SetVistable(bool Bool)
    {
        // Does nothing while the panel is inactive, so a hidden recast tab is left untouched.
        if (gameObject.activeSelf)
        {
            mBtnRecast.gameObject.SetActive(Bool);
            mBg.gameObject.SetActive(Bool);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (mDragonModel != null)
        {
            mDragonModel.RemoveObserver("StartRecastResult", OnStartRecastResult);
            mDragonModel = null;
        }
    }

    void OnClickShop()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        ModuleManager.Show("SecretStore");
    }

    /// <summary>
    /// 元寶重鑄（確認）.
    /// </summary>
    void OnClickRecast()
    {
        // Confirms with the type and id from the last preview. IsStart is set to 1 first so that
        // the model reports IsStartRecastResult.
        ASObject obj = new ASObject();
        obj["type"] = mType;
        obj["recastid"] = mRecastid;
        obj["is_start"] = 1;
        mDragonModel.IsStart = 1;

        mDragonModel.DoStartRecastRequest(obj);
    }

    /// <summary>
    /// 重鑄成功.
    /// </summary>
    public void OnIsStartRecastResult()
    {
        Clean();
    }

    void OnClickRender(GameObject go)
    {
        DragonSelectController.Show(mMajorType, OnRecast, "Recast", mSelectItems);
    }

    /// <summary>
    /// 重鑄物選擇確定。
    /// </summary>
	void OnRecast(string type, object sender, object data)
	{
		if (type == "Recast")
		{
		    mMajorType = (int)sender;
            // The selection is copied into a new list, so later changes to the selector's list do
            // not affect it.
            mSelectItems = new ArrayList();

            ArrayList list = (ArrayList)data;
            for (int i = 0; i < list.Count; i++)
            {
                mSelectItems.Add(list[i]);
            }

		    // Only the first selected item is used. A hero (7) sends type 1 with its htid,
		    // equipment (1) sends 2 with its etid, treasure (3) sends 3 and fashion (5) sends 4.
		    // Any other type leaves mType and mRecastid at their earlier values.
		    if (mSelectItems.Count > 0)
		    {
                // Describes the chosen item so the model can list it with the returned resources.
                ResourceValue item = new ResourceValue();
		        if (mMajorType == 7)
		        {
		            mMaterialRenders.SetData(mSelectItems[0] as HeroValue);
		            mRecastid = (mSelectItems[0] as HeroValue).htid;
                    item.id = (mSelectItems[0] as HeroValue).hero_id;
                    item.num = 1;
                    item.ctype = "hero";
                    item.bid = 7;
		            mType = 1;
		        }
		        if (mMajorType == 1)
		        {
		            mMaterialRenders.SetData(mSelectItems[0] as CopyEquipValue);
		            mRecastid = (mSelectItems[0] as CopyEquipValue).etid;
                    item.id = (mSelectItems[0] as CopyEquipValue).item_id;
                    item.num = 1;
                    item.ctype = "item";
                    item.bid = 1;
                    mType = 2;
		        }
		        if (mMajorType == 3)
		        {
		            mMaterialRenders.SetData(mSelectItems[0] as TreasureValue);
		            mRecastid = (mSelectItems[0] as TreasureValue).etid;
                    item.id = (mSelectItems[0] as TreasureValue).item_id;
                    item.num = 1;
                    item.ctype = "treasure";
                    item.bid = 3;
                    mType = 3;
		        }
		        if (mMajorType == 5)
		        {
		            mMaterialRenders.SetData(mSelectItems[0] as EquipDressValue);
		            mRecastid = (mSelectItems[0] as EquipDressValue).etid;
                    item.id = (mSelectItems[0] as EquipDressValue).item_id;
                    item.num = 1;
                    item.ctype = "dress";
                    item.bid = 5;
		            mType = 4;
		        }

		        ASObject obj = new ASObject();
		        obj["type"] = mType;
		        obj["recastid"] = mRecastid;
		        // is_start 0 asks for a preview. The model keeps Item and reads IsStart when the
		        // reply comes.
		        obj["is_start"] = 0;
		        mDragonModel.IsStart = 0;
                mDragonModel.Item = item;

		        mDragonModel.DoStartRecastRequest(obj);
		    }
		    else
		    {
		        // An empty selection resets the tab.
		        Clean();
		    }
		}
	}

    /// <summary>
    /// 重鑄預覽請求成功.
    /// </summary>
    /// <param name="data">Data.</param>
    void OnStartRecastResult(object data)
    {
        // Ignored while the model holds no reward list.
        if (mDragonModel.Rewards == null)
        {
            return;
        }
        mBtnPreview.isEnabled = true;
        mBtnRecast.isEnabled = true;
        SetTweenScale(mBtnRecast.isEnabled);

        ArrayList list = new ArrayList();
        for (int i = 0; i < mDragonModel.Rewards.Count; i++)
        {
            object value = mDragonModel.Rewards[i].ToValueByBID();
            // Entries that ToValueByBID cannot convert are left out of the preview.
            if (value != null)
            {
                list.Add(value);
            }
        }
        mRewardData = list;

        mLblMoney.text = mDragonModel.Gold.ToString();
        mLblMoney.MakePixelPerfect();
    }

	/// <summary>
	/// 重鑄預覽。
	/// </summary>
	void OnClickPreview()
	{
	    AudioManager.GetInstance().PlaySound("icon_button");
        DragonRewardPopupController.Show(mRewardData, "[ffd800]重鑄後，您可獲得", true);
	}

    /// <summary>
    /// 說明。
    /// </summary>
    void OnClickExplain()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
         
        mExplain.gameObject.SetActive(true);
    }

    /// <summary>
    /// 重新載入頁面初始化數據。
    /// </summary>
    public void Clean()
    {
        // Unity's object test is false until Start has found the label, so calls from
        // DragonController before this panel has started do nothing.
        if (mLblMoney)
        {
            mLblMoney.text = string.Empty;
            mBtnRecast.isEnabled = false;
            mBtnPreview.isEnabled = false;
            // Clears the list in place; this is the same object last given to the selector.
            mSelectItems.Clear();
            mMaterialRenders.SetData();
            SetTweenScale(mBtnRecast.isEnabled);
        }
    }
}
