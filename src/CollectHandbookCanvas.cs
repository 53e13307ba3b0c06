/*
 * Shows a grid of handbook tiles and swaps to a single detail canvas when a tile is chosen. Start
 * finds the tile renderers under ItemCanvas and sets the title from mOpenType. CommitData then
 * fills each tile by index from the model's list for the selected handbook type. A tile click
 * stores its value and raises ON_CLICK_ASSOCIATION_DETAIL through onTrigger, and outside code is
 * expected to call OnShowHandbookDetial next. That call creates the detail canvas once (or
 * reactivates it) and hides the tiles. UpdateActivateNumber, ActivatingSuccess and
 * ActivatingFailed pass straight through to the detail canvas, so they need it to have been
 * created first.
 */
using UnityEngine;

public class CollectHandbookCanvas : UIScriptBehaviour
{
    //顶部
    private GameObject mTop;
    //中间
    private GameObject mCenter;

    private GameObject mItemCanvas;
    private UILabel mTitle;
    private CollectHandbookDetailCanvas mCollectHandbookDetailCanvas;
    private UICollectHandbookItemRenderer[] mUICollectHandbookItemRenderers;
    private ICollectActivityModel mModel;
    private CollectHandbookOpenItemValue mSelectedCollectHandbookOpenItemValue;
    /// <summary>
    /// Only assigned here. It picks the title text in InitView and OnClickBack and is sent along
    /// with ON_BACK_TO_COLLECT.
    /// </summary>
    private int mOpenType = 3;
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mTop = UnityHelper.GetObject(this.transform,"Top");
        mCenter = UnityHelper.GetObject(this.transform, "Center");
        mItemCanvas = UnityHelper.GetObject(mCenter,"ItemCanvas");
        mTitle = UnityHelper.GetLabel(mTop,"Title/Label");
        // Renderers come back in child order, and CommitData pairs renderer i with model entry i.
        mUICollectHandbookItemRenderers = mItemCanvas.GetComponentsInChildren<UICollectHandbookItemRenderer>();
        for (int i = 0; i < mUICollectHandbookItemRenderers.Length; i++)
        {
            mUICollectHandbookItemRenderers[i].eventHandler = OnClickHandler;
        }
        if (mOpenType == 1)
        {
            mTitle.text = "英雄狂人，收集協會";
        }
        else if (mOpenType == 2)
        {
            mTitle.text = "裝備狂人，收集協會";
        }
        else if (mOpenType == 3)
        {
            mTitle.text = "寶物狂人，收集協會";
        }
    }

    private void InitEvent()
    {
        mModel = ModelManager.GetModel("CollectActivityModel") as ICollectActivityModel;
        UIButton mBtnClose = UnityHelper.GetButton(base.transform, "Top/Back");
        EventDelegate.Add(mBtnClose.onClick, new EventDelegate.Callback(OnClickBack));
    }

    //点击返回
    private void OnClickBack()
    {
        // The back button works in two steps. While the detail canvas is showing, it closes the
        // detail and restores the title. Otherwise it hides the whole screen.
        if(mCollectHandbookDetailCanvas != null && mCollectHandbookDetailCanvas.gameObject.activeSelf)
        {
            mCollectHandbookDetailCanvas.gameObject.SetActive(false);
            // The overlay is switched off so a half-finished activation cannot leave input blocked
            // the next time the detail opens.
            mCollectHandbookDetailCanvas.Overlay.SetActive(false);
            if (onTrigger != null)
            {
                onTrigger(CollectActivityEventType.ON_BACK_TO_COLLECT, mOpenType);
            }
            // mItemCanvas is not turned back on here; ShowItemCanvas is the method in this class
            // that does that.
            if (mOpenType == 1)
            {
                mTitle.text = "英雄狂人，收集協會";
            }
            else if (mOpenType == 2)
            {
                mTitle.text = "裝備狂人，收集協會";
            }
            else if (mOpenType == 3)
            {
                mTitle.text = "寶物狂人，收集協會";
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    private void OnClickHandler(string type,object data)
    {
        // Kept for OnShowHandbookDetial, which reads its title. The type argument is ignored, so
        // any event from a tile counts as a selection.
        mSelectedCollectHandbookOpenItemValue = data as CollectHandbookOpenItemValue;
        if (onTrigger != null)
        {
            onTrigger(CollectActivityEventType.ON_CLICK_ASSOCIATION_DETAIL,data);
        }
    }

    /// <summary>
    /// 显示图鉴详情
    /// </summary>
    public void OnShowHandbookDetial()
    {
        // Requires OnClickHandler to have stored a selection; with a null selection this line
        // throws.
        mTitle.text = mSelectedCollectHandbookOpenItemValue.xmlHandbook.info;
        if (mCollectHandbookDetailCanvas == null)
        {
            GameObject obj = AssetManager.LoadAtModule("CollectHandbookDetailCanvas", "CollectActivity");
            GameObject ui = Instantiate(obj) as GameObject;
            ui.transform.parent = mCenter.transform;
            ui.transform.localScale = Vector3.one;
            // The first build places the detail canvas 400 units above the centre of mCenter.
            ui.transform.localPosition = new Vector3(0, 400, 0);
            mCollectHandbookDetailCanvas = ui.GetComponent<CollectHandbookDetailCanvas>();
            mCollectHandbookDetailCanvas.onTrigger = OnTrigger;
        }
        else
        {
            mCollectHandbookDetailCanvas.gameObject.SetActive(true);
            // On reuse, the overlay is cleared in case a previous activation left it on.
            mCollectHandbookDetailCanvas.Overlay.SetActive(false);
        }
        // The detail canvas's CommitData takes its lists from the model's selected handbook rather
        // than from this value.
        mCollectHandbookDetailCanvas.Data = string.Empty;
        mItemCanvas.SetActive(false);
    }

    protected override void CommitData()
    {
        for (int i = 0; i < mUICollectHandbookItemRenderers.Length; i++)
        {
            // Fetches the whole list again for each renderer and takes entry i. For example, six
            // renderers need at least six entries.
            mUICollectHandbookItemRenderers[i].Data = mModel.GetCollectHandbookOpenItemValueByType(mModel.SelectedHandbookType)[i];
        }
    }

    private void OnTrigger(string type, object data)
    {

    }

    public void UpdateActivateNumber()
    {
        mCollectHandbookDetailCanvas.UpdateActivateNumber();
    }

    public void ActivatingSuccess()
    {
        mCollectHandbookDetailCanvas.ShowActivityEffect();
    }

    public void ActivatingFailed()
    {
        // On failure, only the input-blocking overlay is lifted; the lists stay unchanged.
        mCollectHandbookDetailCanvas.Overlay.SetActive(false);
    }

    public void ShowItemCanvas()
    {
        mItemCanvas.SetActive(true);
    }
}
