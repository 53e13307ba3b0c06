/*
 * Shows one shared reward popup that lists items in a scrolling grid. The static Show methods
 * create and open it through PopupManager once, then store the settings and items on it and
 * request a commit. CommitData rebuilds the item renderers and sizes the background, clip region
 * and buttons to the row count. Confirm, the close button and a click on the full-screen collider
 * all end in Close, which calls the stored callback with 1 for confirm or 2 otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PartHeroPopup;
using System;
using PartTreasurePopup;
/// <summary>
/// 奖励弹窗  类似 LevelUpPopup的方式
/// </summary>
public class RewardPopup : UIAutoCommitBehaviour {
    #region private variable
    private Transform mClose;
    private Transform mConfirm;
    private UILabel mTitle;
    private UISprite mBackground;
    private UIGrid mItemGrid;
    private Animation mAnimation;
    private UILabel mLblBtn;

    protected EventHandler CloseHandler;
    protected string TitleString;

    protected int AnimaFlag;///是否显示动画 0显示，其他否
    protected string BtnNameString;
    //奖励物品集合
    protected System.Collections.ArrayList Data;
    private int mDepth;

    private UIPanel mPnl;

    private UIPanel mPnlReward;

    private BoxCollider mBox;
    #endregion

    #region unity function
    /// <summary>
    /// The one live popup. Show reuses it while it is set, and Close clears it so the next Show
    /// creates a new one.
    /// </summary>
    private static RewardPopup mInstance = null;
   
    protected override void Start ()
    {
        mClose = transform.Find("Popup/Close");
        mClose.gameObject.SetActive(false);
        mConfirm = transform.Find("Popup/Confirm");
        mTitle = UnityHelper.GetLabel(transform, "Popup/Title");
        mBackground = UnityHelper.GetSprite(transform, "Popup/Background");
        mItemGrid = UnityHelper.Get<UIGrid>(transform, "Popup/ScollerView/Reward");
        mAnimation = UnityHelper.Get<Animation>(transform , "Popup");
        mLblBtn = UnityHelper.GetLabel(mConfirm, "Label");
        mBox = gameObject.GetComponent<BoxCollider>();

        UIButton btn = mConfirm.GetComponent<UIButton>();
        EventDelegate.Add(btn.onClick, new EventDelegate.Callback(OnConfirm));

        UIButton btnclose = mClose.GetComponent<UIButton>();
        EventDelegate.Add(btnclose.onClick, new EventDelegate.Callback(OnClose));

        mPnl = transform.GetComponent<UIPanel>();
        mPnlReward = UnityHelper.Get<UIPanel>(transform, "Popup/ScollerView");

        // The collider covers the whole screen, so a click that reaches this object closes the
        // popup the same way OnClose does.
        mBox.size = new Vector3(Config.RealWidth, Config.RealHeight);
        UIEventListener.Get(gameObject).onClick = (GameObject g)=>
        {
            OnClose();
        };
        base.Start();
    }

    protected override void CommitData()
    {
        if( Data != null )
        {
            // The reward panel sits one depth above the popup panel, so the items draw over it.
            mPnl.depth = mDepth;
            mPnlReward.depth = mDepth + 1;
            mAnimation.enabled = AnimaFlag == 0 ;
            GameObject rendererAsset = AssetManager.LoadAtControls("GoodsItemRenderer");
            // Existing item renderers are removed, then one is added per item.
            for (int i = mItemGrid.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = mItemGrid.transform.GetChild(i);
                // Unity's Destroy only takes effect at the end of the frame, so the child is
                // detached first; this stops it counting as a grid child when the grid
                // repositions.
                child.parent = null;
                Destroy(child.gameObject);
            }
            for (int i = 0; i < Data.Count; i++)
            {
                GameObject rendererObj = Instantiate(rendererAsset) as GameObject;
                rendererObj.transform.parent = mItemGrid.transform;
                rendererObj.transform.localScale = Vector3.one;

                UIGoodsItemRenderer renderer = rendererObj.GetComponent<UIGoodsItemRenderer>();
                renderer.Data = Data[i];
            }
            // Only an empty title is replaced by the default text; a null title is passed to the
            // label as it is.
            if( TitleString == string.Empty )
            {
                TitleString = "[ffd800]恭喜您獲得如下獎勵：";
            }
            mTitle.text = TitleString;
            mItemGrid.repositionNow = true;
            mLblBtn.text = BtnNameString;
            // Items sit four per row; for example 9 items give (9-1)/4+1 = 3 rows, and 0 items
            // give 1 row.
            int row = (Data.Count-1)/4+1;
            // The height counts at most three rows, at 250 plus 130 per row, so 3 rows and 5 rows
            // both give 640 and the scroll view handles any extra rows.
            float height = 250 + (row>3?3:row)*130;
            mBackground.height = (int)height;
            // Past three rows, the grid starts 65 lower per extra row; for example 5 rows give
            // -65*2+15 = -115, and otherwise the grid sits at 15.
            mItemGrid.transform.localPosition = new Vector3(0f, row>3?-65 * (row-3)+15:15f,0f);
            Vector4 vec = mPnlReward.baseClipRegion;
            // The clip height is the row area alone, height minus 250, for example 390 for three
            // rows.
            vec.w = height-250;
            vec.y = 0f;
            mPnlReward.baseClipRegion = vec;
            Vector3 pos = mTitle.transform.localPosition;
            // The title and buttons are pinned to the background's half height; at 640 the title
            // is at 240, close at 275 and confirm at -265.
            pos.y = height/2 - 80;
            mTitle.transform.localPosition = pos;
            pos = mClose.localPosition;
            pos.y = height/2 - 45;
            mClose.localPosition = pos;
            pos = mConfirm.localPosition;
            pos.y =- height/2 + 55;
            mConfirm.localPosition = pos;
        }
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        Close( 1 );
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        Close( 2 );
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, true, null);
    }

    public void Close( int detail = 2)
    {
        // The handler is taken and cleared before it is called, so a Close from inside the
        // callback does not run it a second time.
        EventHandler handler = CloseHandler;
        CloseHandler = null;
        Data = null;
        mInstance = null;
        if( handler != null )
        {

            handler( detail );
        }
        PopupManager.RemovePopup(gameObject, true);
    }

    #endregion

    #region public function 

    /// <summary>
    /// 显示奖励面板
    /// </summary>
    /// <param name="closeHandler">关闭回调</param>
    /// <param name="tittle">标题</param>
    public static void Show( List<ResourceValue> data,EventHandler closeHandler = null,
                             string tittle = "", int depth = 95, int anima = 0, string btnName = "確 定")
    {
        if( data == null )
            return;
        System.Collections.ArrayList aryList = new System.Collections.ArrayList();
        for( int i = 0;i<data.Count;i++ )
        {
            // Each resource is converted through its bid, a bid of 0 uses ToValue instead, and
            // null results are dropped.
            object item = data[i].ToValueByBID();
            if( data[i].bid == 0 )
            {
                item = data[i].ToValue();
            }
            if( item != null )aryList.Add(item);
        }
        Show(aryList,closeHandler,tittle,depth,anima,btnName);
    }

    public static void Show( System.Collections.ArrayList data, EventHandler closeHandler = null,
                             string tittle = "", int depth = 95, int anima = 0,string btnName="確 定" )
    {
        // An open popup is reused: its settings and items are replaced and it is committed again.
        if( mInstance == null )
        {
            GameObject asset = AssetManager.LoadAtControls("RewardPopup");
            GameObject instance = Instantiate(asset) as GameObject;
            mInstance = instance.GetComponent<RewardPopup>();
            mInstance.Open();
        }
        mInstance.mDepth = depth;
        mInstance.TitleString = tittle;
        mInstance.CloseHandler = closeHandler;
        mInstance.AnimaFlag = anima;
        mInstance.BtnNameString = btnName;
        mInstance.Data = data;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close(2);
        }
    }
    #endregion
}
