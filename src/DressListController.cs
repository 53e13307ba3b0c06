using UnityEngine;

/// <summary>
/// A dress list of the dress screen, shown by DressController in place of DressForm: DressList holds the dresses in
/// the wardrobe (not worn), DressHouse (showAll) every dress owned. Rows are DressBackupItemRenderer: Setup puts the
/// dress on (DressModel.DoSetup), the icon opens its detail. Once a dress is on, or on Back, DressForm shows again.
/// </summary>
public class DressListController : MonoBehaviour
{
    /// <summary>
    /// Lists the worn dress too (the wardrobe).
    /// </summary>
    public bool showAll;

    private UIListContent mListContent;

    private GlobalModel mGlobalModel;

    private DressModel mDressModel;

    void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mDressModel = ModelManager.GetModel<DressModel>();
        mDressModel.AddObserver(DressEventType.SETUP_SUCCEED, OnSetupSucceed);
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("DressBackupItemRenderer", "Dress");
        mListContent.eventHandler = OnClickItem;
        EventDelegate.Add(UnityHelper.GetButton(transform, "Back").onClick, OnClickBack);
        UpdateList();
    }

    void OnEnable()
    {
        // The first showing is filled by Start.
        if (mListContent != null)
        {
            UpdateList();
        }
    }

    void OnDestroy()
    {
        if (mDressModel != null)
        {
            mDressModel.RemoveObserver(DressEventType.SETUP_SUCCEED, OnSetupSucceed);
            mDressModel = null;
        }
    }

    private void UpdateList()
    {
        mListContent.DataProvider = new ListCollection(showAll ? mGlobalModel.EquipDresses : mGlobalModel.GetBackupDresses());
    }

    private void OnClickItem(string type, object data)
    {
        if (type == DressEventType.SETUP_DRESS)
        {
            mDressModel.DoSetup((data as EquipDressValue).etid);
        }
        else if (type == DressEventType.SHOW_DRESS)
        {
            DressPopup.Show(data as EquipDressValue, DressPopup.BACK, null);
        }
    }

    private void OnSetupSucceed(object data)
    {
        if (gameObject.activeSelf)
        {
            OnClickBack();
        }
    }

    private void OnClickBack()
    {
        gameObject.SetActive(false);
        UnityHelper.GetObject(transform.parent, "DressForm").SetActive(true);
    }
}
