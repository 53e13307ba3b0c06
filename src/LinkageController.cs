/*
 * A two-tab screen for linkage skills. The setting tab has three fixed slots, and the strengthen
 * tab is a centered horizontal list with a large preview image and icons for the neighbouring
 * items. Start looks up the widgets, gives both lists and all renders the same OnTrigger sink,
 * sizes the clip regions to the screen height, then registers model observers and calls
 * DoInitialize. OnTrigger sends slot replacement through a selector list and mReplacePos to
 * DoSetup, and strengthening through a lazily built popup to DoStrengthen. The model's success
 * notifications update the matching slot renders, the popup and the strengthen list. mSelectValue
 * tracks the previewed item so that swipes on the image can step to its neighbours.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LinkageController : Controller
{
    private GameObject mTop1;
    private GameObject mTop2;
    private GameObject mSetting;
    private GameObject mStrengthen;

    private UIScrollView mSettingView;
    private UIScrollView mSelectorView;
    private UIScrollView mStrengthenView;
    private UIListLayout mStrengthenLayout;
    private UIListLayout mSelectorLayout;

    private List<UIScriptBehaviour> mSettingRenders;

    private UITexture mLinkageImage;
    private UILinkageIconRender mLeftIcon;
    private UILinkageIconRender mRightIcon;

    private UILinkageParter mLinkageParter;
    private UIToggle mTabSetting;
    private UIToggle mTabStrengthen;
    private GameObject mSelectorRender;
    private GameObject mStrengthenRender;

    private UIScriptBehaviour mStrengthenPopup;

    /// <summary>
    /// Screen x of the touch when the preview image was pressed. OnPressImage compares it with the
    /// release point.
    /// </summary>
    private float mSavePosition;
    /// <summary>
    /// Slot position chosen by "ClickReplace", sent with the selected skill in "DoSetup".
    /// </summary>
    private int mReplacePos;
    private ILinkageModel mModel;
    /// <summary>
    /// Item currently shown in the preview. Swipe navigation starts from its index in the
    /// strengthen list.
    /// </summary>
    private LinkageStrengthenValue mSelectValue;
    /// <summary>
    /// Decides whether opening the strengthen tab loads the list and centers it.
    /// </summary>
    private bool mIsFirst = true;

    protected override void Start()
    {
        mTop1 = UnityHelper.GetObject(transform, "Top/Style1");
        mTop2 = UnityHelper.GetObject(transform, "Top/Style2");
        mSetting = UnityHelper.GetObject(transform, "Setting");
        mStrengthen = UnityHelper.GetObject(transform, "Strengthen");
        mSettingView = UnityHelper.Get<UIScrollView>(mSetting, "ScrollView");
        mSelectorView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mStrengthenView = UnityHelper.Get<UIScrollView>(mStrengthen, "ScrollView");
        mLinkageImage = UnityHelper.Get<UITexture>(mStrengthen, "Image");
        mLinkageParter = UnityHelper.Get<UILinkageParter>(mLinkageImage, "Parter");
        mLeftIcon = UnityHelper.Get<UILinkageIconRender>(mStrengthen, "Preview/LeftIcon");
        mRightIcon = UnityHelper.Get<UILinkageIconRender>(mStrengthen, "Preview/RightIcon");

        mStrengthenLayout = UnityHelper.Get<UIListLayout>(mStrengthen, "ScrollView/Layout");
        mStrengthenLayout.ItemRenderer = Load("LinkageStrengthenRender");
        mStrengthenLayout.EventHandler = OnTrigger;

        UICenterOnChild center = mStrengthenLayout.GetComponent<UICenterOnChild>();
        // The centering component reports the child that ends up in the middle, and OnCenter
        // updates the preview from it.
        center.onCenter = OnCenter;

        mSelectorLayout = UnityHelper.Get<UIListLayout>(mSelectorView, "Layout");
        mSelectorLayout.ItemRenderer = Load("LinkageSelectorRender");
        mSelectorLayout.EventHandler = OnTrigger;

        UIPanel p = mSettingView.GetComponent<UIPanel>();
        Vector4 v = p.baseClipRegion;
        // The clip height is the screen height minus a fixed margin, and y is set to minus half of
        // it so the top edge stays at the panel origin. For example, with a RealHeight of 1136 the
        // height is 800 and y is -400, so the clip spans 0 down to -800.
        v.w = Config.RealHeight - 336;
        v.y = -v.w / 2;
        p.baseClipRegion = v;

        p = mSelectorView.GetComponent<UIPanel>();
        v = p.baseClipRegion;
        v.w = Config.RealHeight - 256;
        v.y = -v.w / 2;
        p.baseClipRegion = v;

        CreatePrefab();
        CreateEvent();
        // Events and model observers are set up last, after every widget lookup they rely on has
        // been done.
        base.Start();
    }

    protected override void OnDestroy()
    {
        if(mModel != null)
        {
            mModel.RemoveObserver("InitSucced", OnInitSucceed);
            mModel.RemoveObserver("SetupSucceed", OnSetupSucceed);
            mModel.RemoveObserver("StrengthenSucceed", OnStrengthenSucceed);
            mModel = null;
        }
    }

    private void CreatePrefab()
    {
        // Attaches the user info strip under this controller's own transform.
        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Level, 9, 99906, GlobalModel.GetUser().seyen);
    }

    private void CreateEvent()
    {
        UIGrid grid = UnityHelper.Get<UIGrid>(mTop1, "Tab");

		// The setting tab starts selected. repositionNow makes the grid lay out both newly added
		// tabs.
		mTabSetting = ToggleTabController.Show(grid.transform, "技能配置", 1, 156, 66);
        mTabSetting.value = true;
        mTabStrengthen = ToggleTabController.Show(grid.transform, "技能提升", 1, 156, 66);
        grid.repositionNow = true;

        UIButton back = UnityHelper.GetButton(mTop2, "Back");

        EventDelegate.Add(mTabSetting.onChange, OnChangeSetting);
        EventDelegate.Add(mTabStrengthen.onChange, OnChangeStrengthen);
        // Back in the second top bar leaves the selector list, while Back in the first top bar
        // hides the whole module.
        EventDelegate.Add(back.onClick, OnClickBack);
        EventDelegate.Add(UnityHelper.GetButton(mTop1, "Back").onClick, () =>
        {
            ModuleManager.Hide();
        });

        UIEventListener.Get(mLinkageImage.gameObject).onPress = OnPressImage;

        mModel = ModelManager.GetModel("LinkageModel") as ILinkageModel;
        mModel.AddObserver("InitSucced", OnInitSucceed);
        mModel.AddObserver("SetupSucceed", OnSetupSucceed);
        mModel.AddObserver("StrengthenSucceed", OnStrengthenSucceed);
        // The data arrives later through the "InitSucced" observer.
        mModel.DoInitialize();
    }

    private void CreateSettingRender()
    {
        GameObject prefab = Load("LinkageSettingRender");
        mSettingRenders = new List<UIScriptBehaviour>();
        // Builds three slot renders 190 units apart, at y 0, -190 and -380. OnInitSucceed fills
        // them with cells 1 to 3.
        for (int i = 0; i < 3; ++i)
        {
            GameObject go = NGUITools.AddChild(mSettingView.gameObject, prefab);
            go.transform.localPosition = new Vector3(0, -190 * i, 0);
            UIScriptBehaviour su = ScriptManager.AddScript(go, "UILinkageSettingRender");
            su.onTrigger = OnTrigger;
            mSettingRenders.Add(su);
        }
    }

    private void ShowStrengthenPopup(LinkageValue data)
    {
        XmlLinkage lk = XmlModel.Get<XmlLinkage>(data.id);
        // Skills already at their level limit only get an alert and never open the popup.
        if(data.lv >= lk.level_limit)
        {
			LabelAlert.Show("當前技能已達到滿級", null);
            return;
        }
        // The popup is created once and then reused, with new Data and reactivated on each open.
        if(mStrengthenPopup == null)
        {
            GameObject prefab = Load("LinkageStrengthenPopup");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            mStrengthenPopup = ScriptManager.AddScript(go, "UILinkageStrengthenPopup");
            mStrengthenPopup.onTrigger = OnTrigger;
        }
        mStrengthenPopup.Data = data;
        mStrengthenPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Finds the slot render whose cell has the given 1-based position. It returns null before the
    /// renders exist or when no cell matches.
    /// </summary>
    private UIScriptBehaviour GetSettingRender(int pos)
    {
        if(mSettingRenders == null)
            return null;
        for(int i = 0; i < mSettingRenders.Count; ++i)
        {
            LinkageCellValue v = mSettingRenders[i].Data as LinkageCellValue;
            if(v != null && v.pos ==pos)
            {
                return mSettingRenders[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Updates the preview image and its part overlay, then shows or hides the side icons based on
    /// the value's neighbours in the list. At index 0 the left icon is hidden, and at the last
    /// index the right icon is hidden. If the value is not in the list, the icons keep their old
    /// state.
    /// </summary>
    private void SetLinkageImage(LinkageStrengthenValue value)
    {
        XmlLinkage lk = XmlModel.Get<XmlLinkage>(value.item.id);
        if(lk != null)
        {
            string url = AssetURI.GetLinkagePath(lk.png);
            mLinkageImage.mainTexture = AssetManager.Load<Texture>(url);
            mLinkageImage.MakePixelPerfect();
            mLinkageImage.transform.localScale = new Vector3(0.9f, 0.9f, 1);
            mLinkageParter.Data = lk;
        }
        mSelectValue = value;
        ListCollection layout = mStrengthenLayout.DataProvider; 
        int idx = layout.IndexOf(value);
        if(idx != -1)
        {
            int l = idx - 1;
            int r = idx + 1;
            if(l < 0)
            {
                mLeftIcon.gameObject.SetActive(false);
            }
            else
            {
                LinkageStrengthenValue lv = layout[l] as LinkageStrengthenValue;
                mLeftIcon.gameObject.SetActive(true);
                mLeftIcon.Data = lv.item;
            }

            if(r > layout.Count - 1)
            {
                mRightIcon.gameObject.SetActive(false);
            }
            else
            {
                LinkageStrengthenValue rv = layout[r] as LinkageStrengthenValue;
                mRightIcon.gameObject.SetActive(true);
                mRightIcon.Data = rv.item;
            }
        }
    }

    private void MoveToLinkage(object val)
    {
        ListCollection layout = mStrengthenLayout.DataProvider; 
        int idx = layout.IndexOf(val);
        if(idx >= 0)
        {
            Vector3 pos = mStrengthenView.transform.localPosition;
            // Each item takes 380 units, with a 320 offset. Index 2 gives x = -1080, and
            // SpringPanel animates the scroll view there with strength 10.
            pos.x = -380f * idx - 320;
            SpringPanel.Begin(mStrengthenView.gameObject, pos, 10);
        }
    }

    /// <summary>
    /// Picks the first item that is below its level limit and has a status above 0. If none
    /// qualifies, it falls back to the last item in the list.
    /// </summary>
    private LinkageStrengthenValue GetStrengthenLinkage()
    {
        ListCollection layout = mStrengthenLayout.DataProvider;
        for(int i = 0; i < layout.Count; ++i)
        {
            LinkageStrengthenValue v = layout[i] as LinkageStrengthenValue;
            XmlLinkage lk = XmlModel.Get<XmlLinkage>(v.item.id);
            if(v.item.lv < lk.level_limit && v.status > 0)
            {
                return v;
            }
        }
        return layout[layout.Count - 1] as LinkageStrengthenValue;
    }

    private void OnInitSucceed(object data)
    {
        // Renders are built on the first init only. Later inits refill the same three renders.
        if(mSettingRenders == null)
        {
            CreateSettingRender();
        }
        for(int i = 0; i < mSettingRenders.Count; ++i)
        {
            mSettingRenders[i].Data = mModel.GetLinkageCell(i + 1);
        }
    }

    private void OnSetupSucceed(object data)
    {
        List<LinkageValue> list = data as List<LinkageValue>;
        for(int i = 0; i < list.Count; ++i)
        {
            // Only values with a slot position above 0 are placed in a slot render. Unplaced
            // skills are skipped.
            if(list[i].pos > 0)
            {
                UIScriptBehaviour su = GetSettingRender(list[i].pos);
                if(su == null)
                    continue;
                LinkageCellValue v = su.Data as LinkageCellValue;
                v.item = list[i];
                su.InvalidNow();
            }
        }
        // Returns from the selector list to the setting view once the setup has been applied.
        OnClickBack();
    }

    private void OnStrengthenSucceed(object data)
    {
        List<LinkageValue> list = data as List<LinkageValue>;
        for(int i = 0; i < list.Count; ++i)
        {
            if(list[i].pos > 0)
            {
                UIScriptBehaviour su = GetSettingRender(list[i].pos);
                // The continue also skips the popup check below for that entry.
                if(su == null)
                    continue;
                LinkageCellValue v = su.Data as LinkageCellValue;
                v.item = list[i];
                su.InvalidNow();
            }
            // Only the entry that matches the skill open in the popup changes the popup.
            LinkageValue val = mStrengthenPopup.Data as LinkageValue;
            if(val.id == list[i].id)
            {
                XmlLinkage lk = XmlModel.Get<XmlLinkage>(list[i].id);
                if(list[i].lv >= lk.level_limit)
                {
                    string message = "升級成功，該技能已達滿級！";
                    // A nonzero open_limit is the id of the skill unlocked by maxing this one, and
                    // its name is added to the message in its quality color.
                    if(lk.open_limit != 0)
                    {
                        XmlLinkage nlk = XmlModel.Get<XmlLinkage>(lk.open_limit);
                        string color = ColorConfig.GetColorStr(nlk.quality);
                        message += "\n同時解鎖新的技能" + color + nlk.name + "[-]！";
                    }
                    mStrengthenPopup.gameObject.SetActive(false);
                    Alert.Show(message, string.Empty, 1, null, null);
                }
                else
                {
                    LabelAlert.Show("升級成功", null);
                    mStrengthenPopup.Data = list[i];
                    mStrengthenPopup.Call("PlayEffect");
                }
            }
        }
        if(mStrengthen.activeSelf)
        {
            // A result with a single skill is updated in place in the list and the method returns
            // without recentering. If that skill is not found in the list, the whole list is
            // reloaded below.
            if(list.Count == 1)
            {
                ListCollection layout = mStrengthenLayout.DataProvider;
                for(int i = 0; i < layout.Count; ++i)
                {
                    LinkageStrengthenValue l = layout[i] as LinkageStrengthenValue;
                    if(l.item.id == list[0].id)
                    {
                        l.item = list[0];
                        layout.UpdateItem(l);
                        return;
                    }
                }
            }
            mStrengthenLayout.DataProvider = mModel.GetStrengthenLinkages();
            
            // After a reload, the view moves to the first skill that can still be upgraded, or to
            // the last skill if none can.
            LinkageStrengthenValue v = GetStrengthenLinkage();
            if(v != null)
            {
                MoveToLinkage(v);
            }
            SetLinkageImage(v);
        }
    }

    private void OnPressImage(GameObject go, bool pressed)
    {
        if(pressed)
        {
            mSavePosition = UICamera.currentTouch.pos.x;
        }
        else
        {
            float direction = UICamera.currentTouch.pos.x - mSavePosition; 
            // Movement of 30 pixels or less counts as a tap and is ignored. For example, pressing
            // at x 500 and releasing at x 440 gives -60, a left swipe, which steps to the next
            // item. A right swipe steps back.
            if(direction > 30 || direction < -30)
            {
                ListCollection collection = mStrengthenLayout.DataProvider; 
                int idx = collection.IndexOf(mSelectValue);
                if(idx != -1)
                {
                    int i = direction < 0 ? idx + 1 : idx - 1;
                    // Swipes past either end of the list do nothing.
                    if(i >= 0 && i < collection.Count)
                    {
                        object val = collection[i];
                        MoveToLinkage(val);
                        SetLinkageImage(val as LinkageStrengthenValue);
                    }
                }
            }
        }
    }
    private void OnChangeSetting()
    {
        AudioManager.PlayButtonSound();
        // onChange fires both when a tab is selected and when it is cleared, so only the selected
        // case switches panels.
        if(mTabSetting.value)
        {
            mStrengthen.SetActive(false);
            mSetting.SetActive(true);
        }
    }

    private void OnChangeStrengthen()
    {
        AudioManager.PlayButtonSound();
        if(mTabStrengthen.value)
        {
            mStrengthen.SetActive(true);
            mSetting.SetActive(false);
            if(mIsFirst)
            {
                mStrengthenLayout.DataProvider = mModel.GetStrengthenLinkages();
                // Centering and the preview run 0.1 seconds after the data provider is set, not in
                // the same call.
                UIDelayCall.Begin(gameObject, 0.1f, delegate()
                {
                    LinkageStrengthenValue v = GetStrengthenLinkage();
                    if(v != null)
                    {
                        MoveToLinkage(v);
                    }
                    SetLinkageImage(v);
                });
            }
        }
    }

    /// <summary>
    /// Restores the default layout: the first top bar and the setting panel are shown, and the
    /// selector list is hidden.
    /// </summary>
    private void OnClickBack()
    {
        mTop1.SetActive(true);
        mTop2.SetActive(false);
        mSetting.SetActive(true);
        mSelectorView.gameObject.SetActive(false);
    }

    private void OnCenter(GameObject go)
    {
        UILinkageStrengthenRender lr = go.GetComponent<UILinkageStrengthenRender>();
        SetLinkageImage(lr.Data as LinkageStrengthenValue);
    }

    private void OnTrigger(string type, object data)
    {
        if(type == "ClickReplace")
        {
            LinkageCellValue v = data as LinkageCellValue;
            // A slot above 1 can only be replaced while the slot before it is filled. For example,
            // choosing slot 3 while slot 2 is empty shows an alert and stops.
            if(v.pos > 1)
            {
                UIScriptBehaviour r = GetSettingRender(v.pos - 1);
                LinkageCellValue c = r.Data as LinkageCellValue;
                if(c != null && c.item == null)
                {
					LabelAlert.Show("技能" + (v.pos - 1) + "不能為空\n請習得更多怒技後再嘗試", null);
                    return;
                }
            }
            // Remembers the target slot, then swaps to the second top bar and the selector list of
            // backup skills.
            mReplacePos = v.pos;
            mTop1.SetActive(false);
            mTop2.SetActive(true);
            mStrengthen.SetActive(false);
            mSetting.SetActive(false);
            mSelectorView.gameObject.SetActive(true);
            mSelectorLayout.DataProvider = mModel.GetBackupLinkages();
        }
        else if(type == "ClickStrengthen")
        {
            ShowStrengthenPopup(data as LinkageValue);
        }
        else if(type == "DoSetup")
        {
            LinkageValue l = data as LinkageValue;
            // The model reports the result through "SetupSucceed".
            mModel.DoSetup(l.id, mReplacePos);
        }
        else if(type == "DoStrengthen")
        {
            LinkageValue l = data as LinkageValue;
            mModel.DoStrengthen(l.id);
        }
    }
}
