/*
 * Drives the exploration shop panel. Start sizes the scroll clip to the screen height, subscribes
 * to the ExploreModel's OpenShopSucceed and ExchangeSucceed notifications, requests the shop,
 * wires the buttons and starts a one-second repeating timer; OnDestroy removes the timer and the
 * subscriptions. The timer counts the model's ColdTime down and requests the shop again once it
 * reaches zero. An exchange result clears the exchangeable flag of the matching stone entry in the
 * list.
 */
using UnityEngine;

public class UIExploreShop : UIScriptBehaviour 
{
	private UILabel mFuzhi;
    private UILabel mTime;
	private UIScrollView mScrollView;
	private UIListLayout mLayout;

    private ExploreModel mModel;
	
	protected override void Start()
	{
		mFuzhi = UnityHelper.GetLabel(transform, "Fuzhi/Value");
		mTime = UnityHelper.GetLabel(transform, "Fuzhi/Time");
		mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
		mLayout = UnityHelper.Get<UIListLayout>(mScrollView, "Layout");
		mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreShopRender", "Explore");
		mLayout.EventHandler = onTrigger;

		UIPanel panel = mScrollView.GetComponent<UIPanel>();
		Vector4 clip = panel.baseClipRegion;
		// Clip height is Config.RealHeight minus 280, centred by setting y to minus half of it;
		// e.g. 1280 gives a region 1000 high at y -500, and the outline gets the same height.
		clip.w = Config.RealHeight - 280f;
		clip.y = -clip.w / 2;
		panel.baseClipRegion = clip;

		UIWidget outline = UnityHelper.Get<UIWidget>(transform, "Outline");
		outline.height = (int)clip.w;

        mModel = ModelManager.GetModel<ExploreModel>();
        mModel.AddObserver("OpenShopSucceed", OnInitSucceed);
        mModel.AddObserver("ExchangeSucceed", OnExchangeSucceed);

        mModel.DoOpenShop();

        UIButton btnRefresh = UnityHelper.GetButton(transform, "Fuzhi/Refresh");
        UIButton btnInsert = UnityHelper.GetButton(transform, "Insert");
        UIButton btnBack = UnityHelper.GetButton(transform, "Back");
		
        EventDelegate.Add(btnRefresh.onClick, OnClickRefresh);
        EventDelegate.Add(btnInsert.onClick, OnClickInsert);
        EventDelegate.Add(btnBack.onClick, OnClickBack);

        // OnTimer subtracts one from ColdTime on each call, so the countdown depends on this 1.0
        // second interval.
        UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1.0f, -1);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if (mData != null)
		{
            // mData only gates the update; the label shows the count of the global direct entry
            // 12094, or 0 when that entry is absent.
            DirectValue fuzhi = ModelManager.GetModel<GlobalModel>().GetDirectByID(12094);
            mFuzhi.text = fuzhi != null ? fuzhi.num.ToString() : "0";
		}
	}
	
	private void OnDestroy()
	{  
        // Cleanup runs only if Start set mModel; the user info bar is switched back to its Normal
        // type in either case.
        if (mModel != null)
		{
            UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
            mModel.RemoveObserver("OpenShopSucceed", OnInitSucceed);
            mModel.RemoveObserver("ExchangeSucceed", OnExchangeSucceed);
			mModel = null;
		}
		
		SubUserInfoController.Show(
			gameObject.transform,
			60,
			-32,
			SubUserInfoType.Normal,
			0,
			0,
            0);
	}

    private void OnTimer()
    {
        mModel.ColdTime--;
        // While ColdTime is zero or below, every tick requests the shop again; the label stops
        // updating once the value goes negative.
        if (mModel.ColdTime <= 0)
        {
            mModel.DoOpenShop();
        }
        if (mModel.ColdTime >= 0)
        {
            mTime.text = "下次自動重新整理：" + TimeHelper.GetString(mModel.ColdTime);
        }
    }

	private void OnInitSucceed(object data)
	{
        mLayout.DataProvider = data as ListCollection;
        mTime.text = "下次自動重新整理：" + TimeHelper.GetString(mModel.ColdTime);

		// mData is unboxed as an int here, so the panel's data must be a boxed int by the time the
		// shop opens.
		SubUserInfoController.Show(
			gameObject.transform,
			60,
			-32,
			SubUserInfoType.Level,
			9,
            99920,
            (int)mData);
	}

    private void OnExchangeSucceed(object data)
    {
        // data is the exchanged entry's xml id; only the first entry with that id and a stone has
        // is_can cleared, which disables its button when its renderer commits again.
        int id = (int)data;

        ListCollection list = mLayout.DataProvider;
        for (int i = 0; i < list.Count; i++)
        {
            ExploreShopValue value = list[i] as ExploreShopValue;
            if (value.xml.id == id && value.stone != null)
            {
                value.stone.is_can = 0;
                list.UpdateItem(value);
                break;
            }
        }
        InvalidNow();
    }
	
	void OnClickRefresh()
	{
        mModel.DoRefreshShop();
	}
	
	void OnClickInsert()
	{
		if (gameObject != null)
		{
			// Destroy is deferred to the end of the frame, so the onTrigger handler below still
			// runs while this object exists.
			Destroy(gameObject);
			
			if (onTrigger != null)
			{
				onTrigger("GotoInsert", null);
			}
		}
	}

	void OnClickBack()
	{
		if (gameObject != null)
		{
			Destroy(gameObject);
			
			if (onTrigger != null)
			{
				onTrigger("CloseStoneSelect", null);
			}
		}
	}
}
