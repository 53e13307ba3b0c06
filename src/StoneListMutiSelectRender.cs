/*
 * Shows a filterable list of stones in which several items can be selected, with five filter
 * buttons and a select-all toggle. Filter choices are stored on the shared StoneModel, so
 * reopening the render restores them, and every change reloads the list through ChangeFilter. Each
 * filter popup is created on first use and then reused. Item events and select-all events go out
 * through eventHandler.
 */
using UnityEngine;

public class StoneListMutiSelectRender : UIScriptBehaviour
{
    /// <summary>
    /// Receives item events from the layout, plus "OnSelectedAll" and "OnCancelSelectedAll".
    /// </summary>
    public TypeEventHandler eventHandler;
    private UILabel mFilter1;
    private UILabel mFilter2;
    private UILabel mFilter3;
    private UILabel mFilter4;
    private UILabel mFilter5;

    private UIListLayoutTiled mLayout;

    private UIButton mAllSelect;
    /// <summary>
    /// Check mark of the select-all button; whether it is active is the current select-all state.
    /// </summary>
    private GameObject mSelect;

    private UIStoneFilterPopup mSuitFilter;
    private UIStoneFilterPopup mQualityFilter;
    private UIStoneFilterPopup mTypeFilter;
    private UIStoneFilterPopup mLevelFilter;
    private UIStoneFilterPopup mStarFilter;

    private StoneModel mModel;

    protected override void Start()
    {
        UIPanel _panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        Vector4 _clipRegion = _panel.baseClipRegion;
        // The visible height is Config.RealHeight - 702, centred below the panel origin. At a
        // height of 1136 this gives 434, a y of -217 and a background height of 453.
        _clipRegion.w = Config.RealHeight - 132 - 370 - 200;
        _clipRegion.y = -_clipRegion.w / 2;
        _panel.baseClipRegion = _clipRegion;
        UnityHelper.GetSprite(transform, "Background").height = (int)_clipRegion.w + 19;

        _panel.transform.localPosition = new Vector3(0, -600, 0);

        mLayout = UnityHelper.Get<UIListLayoutTiled>(_panel, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("StoneItemMuriSelectRender", "Stone");
        mLayout.EventHandler = OnTypeEvent;

        UIButton _btn1 = UnityHelper.GetButton(transform, "Menu/Filter1");
        UIButton _btn2 = UnityHelper.GetButton(transform, "Menu/Filter2");
        UIButton _btn3 = UnityHelper.GetButton(transform, "Menu/Filter3");
        UIButton _btn4 = UnityHelper.GetButton(transform, "Menu/Filter4");
        UIButton _btn5 = UnityHelper.GetButton(transform, "Menu/Filter5");

        EventDelegate.Add(_btn1.onClick, OnClickFilter1);
        EventDelegate.Add(_btn2.onClick, OnClickFilter2);
        EventDelegate.Add(_btn3.onClick, OnClickFilter3);
        EventDelegate.Add(_btn4.onClick, OnClickFilter4);
        EventDelegate.Add(_btn5.onClick, OnClickFilter5);

        mFilter1 = _btn1.GetComponentInChildren<UILabel>();
        mFilter2 = _btn2.GetComponentInChildren<UILabel>();
        mFilter3 = _btn3.GetComponentInChildren<UILabel>();
        mFilter4 = _btn4.GetComponentInChildren<UILabel>();
        mFilter5 = _btn5.GetComponentInChildren<UILabel>();

        mAllSelect = UnityHelper.GetButton(transform, "AllSelect");
        EventDelegate.Add(mAllSelect.onClick, OnAllSelect);
        mSelect = UnityHelper.GetObject(mAllSelect, "Select");

        mModel = ModelManager.GetModel<StoneModel>();

        base.Start();
    }

    /// <summary>
    /// Reloads with the model's saved filters and keeps the render's own data item out of the list.
    /// </summary>
    protected override void CommitData()
    {
        CheckDefault();

        if (mData != null && mLayout.DataProvider.Contains(mData))
        {
            mLayout.DataProvider.Remove(mData);
        }
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            // Clears the model's stone selection state when the render goes away.
            mModel.SetStoneNoSelect();
            mModel = null;
        }
    }

    public void CheckDefault()
    {
        if (mModel != null)
        {
            ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
        }
    }

    private void ChangeFilter(int suit, int quality, int type, int level, int star)
    {
        // Replaces the whole data provider, so item selection marks shown in the list come from
        // the model's data.
        mLayout.DataProvider = mModel.GetStoneByFilter(suit, quality, type, level, star, true);

        if (mData != null && mLayout.DataProvider.Contains(mData))
        {
            mLayout.DataProvider.Remove(mData);
        }
    }

    private void OnSmeltSucceed(object data)
    {
        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
    }

    private void OnTypeEvent(string type, object data)
    {
        if (eventHandler != null)
        {
            eventHandler(type, data);
        }
    }

    private void OnClickFilter1()
    {
        if (mSuitFilter == null)
        {
            GameObject _p = AssetManager.LoadAtModule("StoneSuitPopup", "Stone");
            GameObject _o = NGUITools.AddChild(gameObject, _p);
            mSuitFilter = _o.GetComponent<UIStoneFilterPopup>();
            mSuitFilter.onTrigger = OnFilterSuit;
        }

        // The popup works on the set id without its last digit, so a stored 31 is shown as 3.
        mSuitFilter.Data = mModel.SelectSuit / 10;
        mSuitFilter.gameObject.SetActive(true);
    }

    private void OnFilterSuit(string type, object data)
    {
        int _data = (int)data;
        // Turns the popup choice back into a set id by appending "1", so 3 becomes 31; 0 means no
        // set filter.
        int _suit = _data > 0 ? int.Parse(data.ToString() + "1") : 0;

        // Choosing the current value leaves the label and the list untouched.
        if (mModel.SelectSuit == _suit)
        {
            return;
        }

        mModel.SelectSuit = _suit;
        // The button text becomes the chosen option's name plus a down arrow; the other filters do
        // the same.
        mFilter1.text = type + "▼";

        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
    }

    private void OnClickFilter2()
    {
        if (mQualityFilter == null)
        {
            GameObject _p = AssetManager.LoadAtModule("StoneQualityPopup", "Stone");
            GameObject _o = NGUITools.AddChild(gameObject, _p);
            mQualityFilter = _o.GetComponent<UIStoneFilterPopup>();
            mQualityFilter.onTrigger = OnFilterQuality;
        }

        mQualityFilter.Data = mModel.SelectQuality == 0 ? 0 : mModel.SelectQuality;
        mQualityFilter.gameObject.SetActive(true);
    }

    private void OnFilterQuality(string type, object data)
    {
        int _data = (int)data;

        if (mModel.SelectQuality == _data)
        {
            return;
        }

        mModel.SelectQuality = _data;
        mFilter2.text = type + "▼";

        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
    }

    private void OnClickFilter3()
    {
        if (mTypeFilter == null)
        {
            GameObject _p = AssetManager.LoadAtModule("StoneTypePopup", "Stone");
            GameObject _o = NGUITools.AddChild(gameObject, _p);
            mTypeFilter = _o.GetComponent<UIStoneFilterPopup>();
            mTypeFilter.onTrigger = OnFilterType;
        }

        mTypeFilter.Data = mModel.SelectType;
        mTypeFilter.gameObject.SetActive(true);
    }

    private void OnFilterType(string type, object data)
    {
        int _data = (int)data;

        if (mModel.SelectType == _data)
        {
            return;
        }

        mModel.SelectType = _data;
        mFilter3.text = type + "▼";

        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
    }

    private void OnClickFilter4()
    {
        if (mLevelFilter == null)
        {
            GameObject _p = AssetManager.LoadAtModule("StoneLevelPopup", "Stone");
            GameObject _o = NGUITools.AddChild(gameObject, _p);
            mLevelFilter = _o.GetComponent<UIStoneFilterPopup>();
            mLevelFilter.onTrigger = OnFilterLevel;
        }

        mLevelFilter.Data = mModel.SelectLevel;
        mLevelFilter.gameObject.SetActive(true);
    }

    private void OnFilterLevel(string type, object data)
    {
        int _data = (int)data;

        if (mModel.SelectLevel == _data)
        {
            return;
        }

        mModel.SelectLevel = _data;
        mFilter4.text = type + "▼";

        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
    }

    private void OnClickFilter5()
    {
        if (mStarFilter == null)
        {
            GameObject _p = AssetManager.LoadAtModule("StoneStarPopup", "Stone");
            GameObject _o = NGUITools.AddChild(gameObject, _p);
            mStarFilter = _o.GetComponent<UIStoneFilterPopup>();
            mStarFilter.onTrigger = OnFilterStar;
        }

        mStarFilter.Data = mModel.SelectStar;
        mStarFilter.gameObject.SetActive(true);
    }

    private void OnFilterStar(string type, object data)
    {
        int _data = (int)data;

        if (mModel.SelectStar == _data)
        {
            return;
        }

        mModel.SelectStar = _data;
        mFilter5.text = type + "▼";

        ChangeFilter(mModel.SelectSuit, mModel.SelectQuality, mModel.SelectType, mModel.SelectLevel, mModel.SelectStar);
    }

    /// <summary>
    /// When everything is selected, it clears isSelect on each listed stone, refreshes each item
    /// and reports the cancel. Otherwise it passes the whole list to the handler, which does the
    /// selecting.
    /// </summary>
    private void OnAllSelect()
    {
        if (mSelect.activeSelf == true)
        {
            for (int i = 0, len = mLayout.DataProvider.Count; i < len; i++)
            {
                StoneValue _stone = mLayout.DataProvider[i] as StoneValue;
                _stone.isSelect = false;
                mLayout.DataProvider.UpdateItem(_stone);
            }

            eventHandler("OnCancelSelectedAll", null);

            mSelect.SetActive(false);
        }
        else
        {
            eventHandler("OnSelectedAll", mLayout.DataProvider);
            mSelect.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the first listed stone, or null when the filtered list is empty.
    /// </summary>
    public StoneValue GetFirstStone()
    {
        StoneValue data = null;
        if (mLayout.DataProvider.Count > 0)
        {
            data = mLayout.DataProvider[0] as StoneValue;
        }
        return data;
    }
}
