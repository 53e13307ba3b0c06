/*
 * Popup for worshipping the last champion with one of two options. Data takes the MatchMagicalVO,
 * and CommitData fills the stamina gain and cost labels from its wchamp entries. Clicking either
 * option, or the inner button of an option, stores that option's stamina gain in the model's Gcum
 * and sends a worship request with ctype 1 for the gold side or 0 for the silver side. When a
 * worshipChampResult notification arrives, the popup closes and asks the model to fetch the
 * tournament data again.
 */
using UnityEngine;

public class MatchMagicalWorshipPopup : UIAutoCommitBehaviour
{
    private UIButton mBtnClose;
    private UISprite mGoldWorship;

    public UILabel LblGold;
    public UILabel LblGoldCost;
    public UILabel LblSilver;
    public UILabel LblSilverCost;
    private UISprite mSliverWorship;
    private int mSilver;
    private int mGold;
    private MatchMagicalModel mMatchMagicalModel;
    private MatchMagicalVO mData;

    protected override void Start()
    {
        mMatchMagicalModel = ModelManager.GetModel<MatchMagicalModel>();
        // The observer is added in Start and removed in OnDestroy, so results are handled only
        // while this popup exists.
        mMatchMagicalModel.AddObserver("worshipChampResult", OnWorshipChampResult);
        UISprite backGround=UnityHelper.Get<UISprite>(transform,"Background");
        // The background is stretched to the full screen height.
        backGround.height = (int)Config.RealHeight;
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        UnityEngine.Transform parent = UnityHelper.Get<UnityEngine.Transform>(transform, "Worship");
        mGoldWorship = UnityHelper.Get<UISprite>(parent, "GoldWorship");
        UIButton btnGoldWorship = UnityHelper.GetButton(mGoldWorship, "Panel");
        // The option sprite and its inner "Panel" button both call the same request method, so a
        // tap on either works.
        UIEventListener.Get(mGoldWorship.gameObject).onClick = OnChickGoldWorship;
        EventDelegate.Add(btnGoldWorship.onClick, OnGoldWorship);
        mSliverWorship = UnityHelper.Get<UISprite>(parent, "SliverWorship");
        UIButton btnSliverWorship = UnityHelper.GetButton(mSliverWorship, "Panel");
        UIEventListener.Get(mSliverWorship.gameObject).onClick = OnChickSliverWorship;
        EventDelegate.Add(btnSliverWorship.onClick, OnSliverWorship);
        base.Start();
    }

	void OnDestroy(){
		if(mMatchMagicalModel!=null){
			mMatchMagicalModel.RemoveObserver("worshipChampResult", OnWorshipChampResult);
			mMatchMagicalModel=null;
		}
	}

    private void OnSliverWorship()
    {
        // The silver option compares the user's silver with each wchamp entry of ctype 99901; if
        // any entry costs more, the shortage alert appears and no request is sent. The gold path
        // has no balance check here.
        for (int i = 0; i < mData.wchamp.Count; i++)
        {
                if (mData.wchamp[i].ctype == 99901 && GlobalModel.GetUser().silver < mData.wchamp[i].cnum)
                {
                    ItemAlert.Show(ItemAlert.SILVER, 0);
                    return;
                }
        }
        ASObject obj = new ASObject();
        obj["ctype"] = 0;
        // Gcum must be set before the request, because OnWorshipChamp reads it only when the
        // response arrives.
        mMatchMagicalModel.Gcum = mSilver;
        mMatchMagicalModel.DoWorshipChampRequest(obj);
    }

    private void OnChickSliverWorship(GameObject go)
    {
        OnSliverWorship();
    }

    private void OnGoldWorship()
    {
        ASObject obj = new ASObject();
        obj["ctype"] = 1;
        mMatchMagicalModel.Gcum = mGold;
        mMatchMagicalModel.DoWorshipChampRequest(obj);
    }
    private void OnChickGoldWorship(GameObject go)
    {
        OnGoldWorship();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }

    private void OnWorshipChampResult(object data)
    {
        // The popup closes through OnClickClose, so the button sound also plays on a successful
        // worship.
        OnClickClose();
        mMatchMagicalModel.DoGetMatchMagicalRequest();
    }

    public object Data
    {
        // InvalidNow is called right after the VO is stored.
        set { mData = value as MatchMagicalVO; InvalidNow(); }
    }

    protected override void CommitData()
    {
        base.CommitData();
        Logger.Log("1");
        if (mData != null)
        {
            Logger.Log("2");
            for (int i = 0; i < mData.wchamp.Count; i++)
            {
                // Entries of ctype 99902 fill the gold labels and mGold; every other entry fills
                // the silver labels and mSilver. With several entries that are not 99902, the last
                // one wins.
                if (mData.wchamp[i].ctype == 99902)
                {
                    LblGold.text = "獲得耐力："+mData.wchamp[i].gcum;
                    mGold=mData.wchamp[i].gcum;
                    LblGold.MakePixelPerfect();
                    LblGoldCost.text = mData.wchamp[i].cnum.ToString();
                    LblGoldCost.MakePixelPerfect();
                }
                else
                {
                    LblSilver.text = "獲得耐力：" + mData.wchamp[i].gcum;
                    mSilver=mData.wchamp[i].gcum;
                    LblSilver.MakePixelPerfect();
                    LblSilverCost.text = mData.wchamp[i].cnum.ToString();
                    LblSilverCost.MakePixelPerfect();

                }
            }
             Logger.Log("g"+mGold+"s"+mSilver);
            }
    }
}
