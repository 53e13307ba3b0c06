/*
 * Screen with a list of activity buttons that shows one activity module at a time. Start hooks up
 * the list and asks MoreActivityModel for activity data. OnInitView fills the list, picks the
 * model's defaultModule entry or else the first item, marks it selected and loads its module.
 * Clicking another button swaps modules through ActivityShow, which sets the model's selectID and
 * notifies ChangeActivity before destroying the previous module. OnDestroy clears the selection
 * flag and the model's defaultModule.
 */
using UnityEngine;

public class MoreActivityController : Controller
{
    protected Transform mTop;
    protected UIListContent mActivityList;
    protected MoreActivityModel mModel;

    private MoreActivityBtnValue mIsSelectBtnData;

    private string mShowName;
    private GameObject mActModule;
    protected override void Start()
    {
        InitializeView(transform);
        
        mModel = ModelManager.GetModel<MoreActivityModel>();
        mModel.AddObserver("Init_more_activity_succ", OnInitView);
        ASObject asObject = new ASObject();
        asObject["show"] = string.Empty;
        mModel.DoAwesomeActivityActive(asObject);

    }

    protected override void OnDestroy()
    {
        if (mIsSelectBtnData != null)
        {
            mIsSelectBtnData.select = 0;
            // The item data lives in the list provider, so its select flag is cleared and the row
            // updated before the screen goes away.
            mActivityList.DataProvider.UpdateItem(mIsSelectBtnData);
        }
        if (mModel != null)
        {
            // With defaultModule cleared, a later open falls back to the first item unless
            // defaultModule is set again.
            mModel.defaultModule = null;
            mModel.RemoveObserver("Init_more_activity_succ", OnInitView);
        }

        base.OnDestroy();
    }


    protected void InitializeView(Transform go)
    {
        mTop = UnityHelper.Get<Transform>(go, "Top");
        mTop.gameObject.SetActive(false);
        mActivityList = UnityHelper.Get<UIListContent>(go, "Top/ScrollView/ListContent");
        mActivityList.ItemRenderer = LoadAtModule("MoreActivityBtnItemRenderer", "MoreActivity");
        mActivityList.eventHandler = OnChangeList;

        SubUserInfoController.Show(gameObject.transform, 60, -32);
    }

    protected void OnInitView(object data)
    {
        mTop.gameObject.SetActive(true);
        mActivityList.DataProvider = data as ListCollection;
        if (mActivityList.DataProvider.Count > 0)
        {
            if (mModel.defaultModule != null)
            {
                // If no entry matches defaultModule, mIsSelectBtnData stays null and the first
                // item is used below.
                mIsSelectBtnData = mModel.GetActivityData(mModel.defaultModule);
            }
            if (mIsSelectBtnData == null)
            {
                mIsSelectBtnData = mActivityList.DataProvider[0] as MoreActivityBtnValue;
            }
            mIsSelectBtnData.select = 1;
            ActivityShow(mIsSelectBtnData.moduleName, mIsSelectBtnData.id);
            mActivityList.DataProvider.UpdateItem(mIsSelectBtnData);
        }
    }

    private void OnChangeList(string type, object data)
    {

        switch (type)
        {
            case "Click_activity_button":
            // Clicking the item that is already selected does nothing.
            if (mIsSelectBtnData == data)
            {
                return;
            }
            MoreActivityBtnValue currdata = data as MoreActivityBtnValue;
            ActivityShow(currdata.moduleName, currdata.id);

            if (mIsSelectBtnData != null)
            {
                mIsSelectBtnData.select = 0;
                mActivityList.DataProvider.UpdateItem(mIsSelectBtnData);
            }
            mIsSelectBtnData = currdata;
            mActivityList.DataProvider.UpdateItem(mIsSelectBtnData);
            break;
        }
    }

    private void ActivityShow(string moduleName,int id)
    {
        mModel.selectID = id;
        // selectID is set before the notice, so ChangeActivity observers can read the new id; the
        // notice is sent only when an observer exists.
        if (mModel.HasObserver("ChangeActivity"))
        {
            mModel.NotifyAnObserver("ChangeActivity",null);
        }
        RemoveActivity();
        mShowName = moduleName;
        mActModule = ModuleManager.Show(moduleName, transform);
    }

    private void RemoveActivity()
    {
        // On the first show there is no module yet, so nothing is destroyed.
        if (mShowName == null || mActModule == null)
        {
            return;
        }
        Destroy(mActModule);
        mActModule = null;
    }
}
