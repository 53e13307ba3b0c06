/*
 * Shows a ranked list of boss-challenge entries that it fetches through ArmyGroupModel. Start
 * registers the GetFBossTopSuccess observer before calling DoGetFBossTop, and OnDestroy removes
 * it. Each reply is stored through the Data setter and committed into the list with 1-based ranks.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmyCopyDangerPopup : UIAutoCommitBehaviour
{
    public TypeEventHandler eventHandler;
    public UISprite background;
    public UISprite bg;
    public Transform top;
    public UIPanel pnlDanger;//挑战榜
    private UIListContent mDangerContent;//挑战榜滚动条内容
    private ListCollection mDangerCollection;//挑战榜滚动条内容支持容器
    public UIButton btnClose;//关闭按钮
    private ArmyGroupModel mModel;
    private List<GetFamilyFubenListVO> mData;
    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArmyGroupModel>();
        mDangerCollection = new ListCollection();
        mDangerContent = pnlDanger.GetComponentInChildren<UIListContent>();
        // Each row is given a fixed size of 158.
        mDangerContent.itemSize = 158;
        mDangerContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyDangerItemRenderer", "ArmyGroup");
        EventDelegate.Add(btnClose.onClick, OnClickClose);
        // The observer is registered before the request, so a reply raised during DoGetFBossTop
        // still reaches the handler.
        ModelManager.GetModel<ArmyGroupModel>().AddObserver("GetFBossTopSuccess", OnGetFBossTopSuccess);
        ModelManager.GetModel<ArmyGroupModel>().DoGetFBossTop();
        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetFBossTopSuccess", OnGetFBossTopSuccess);
            mModel = null;
        }
    }
    private void OnClickItem(string type, object data)
    {
        if (type == "clickItem")
        {
        }
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();

        if (eventHandler != null)
        {

            // Only raises CopyRankClose; hiding the popup is left to whoever handles the event.
            eventHandler(EventName.CopyRankClose, null);

        }
    }

    public object Data
    {
        // Anything other than a List<GetFamilyFubenListVO> becomes null, and CommitData then
        // leaves the list as it was.
        set { mData = value as List<GetFamilyFubenListVO>; }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mDangerCollection.Clear();

            for (int i = 0; i < mData.Count; i++)
            {
                // Overwrites each entry's rank with its position, so the incoming order defines
                // the ranking; index 0 becomes rank 1.
                mData[i].rank = i + 1;
                mDangerCollection.Add(mData[i]);
            }
            mDangerContent.DataProvider = mDangerCollection;
        }
    }

    private void OnGetFBossTopSuccess(object data)
    {
        Data = data;
        InvalidNow();
    }
}
