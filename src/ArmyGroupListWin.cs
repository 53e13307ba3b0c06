/*
 * Shows the list of groups the player can browse and join. Setting Data only stores the value and
 * marks it dirty; the next Update calls CommitData, which picks the item renderer and the create
 * button from the user's family_place and family_id and starts a one-second cooldown countdown
 * when ctime is positive. Row events from the list go to ArmyGroupModel. A "Get_more_family" event
 * records the old list length, so the next commit scrolls the panel past the rows already seen.
 */
using System;
using UnityEngine;

public class ArmyGroupListWin : MonoBehaviour
{
	public UIInput input;

	public UIButton searchBtn;

	public UIButton createFamilyBtn;

	public UIButton returnBtn;

	private UIToggle mTabArmyGroup;

	public UIPanel panel;

	public CreateArmyGroupWin creatFamilyWin;

	private UILabel mTimeLabel;

	private bool mInvalidData;

	private object mData;

	private ArmyGroupModel mModel;

	private EventHandler mCloseHandler;

	protected UIListContent mListContent;

	private int mOldListLength;

	private GlobalModel mGlobalModel;

	private void Awake()
	{
		// The clip height is the design width scaled by the screen's aspect ratio, minus 340. The
		// centre y is moved down by half that height plus 10. For example, num 1136 gives w 796
		// and y -388.
		float num = (float)(Config.DesignWidth * Screen.height / Screen.width);
		Vector4 baseClipRegion;
		baseClipRegion.x = this.panel.baseClipRegion.x;
		baseClipRegion.z = this.panel.baseClipRegion.z;
		baseClipRegion.w = num - 370f + 30f;
		baseClipRegion.y = -baseClipRegion.w / 2f + 10f;
		this.panel.baseClipRegion = baseClipRegion;
		this.mListContent = base.gameObject.GetComponentInChildren<UIListContent>();
	}

	private void Start()
	{
		UIGrid uIGrid = UnityHelper.Get<UIGrid>(base.transform, "TabBg/Tab");
		this.mTabArmyGroup = ToggleTabController.Show(uIGrid.transform, "幫派列表", 1, 156, 66);
		this.mTabArmyGroup.value = true;
		uIGrid.repositionNow = true;
		this.mTimeLabel = UnityHelper.GetLabel(base.transform, "TimeLabel");
		this.mModel = ModelManager.GetModel<ArmyGroupModel>();
		this.mListContent.eventHandler = new TypeEventHandler(this.OnTriggerEvent);
		EventDelegate.Add(this.searchBtn.onClick, new EventDelegate.Callback(this.OnSearch));
		EventDelegate.Add(this.createFamilyBtn.onClick, new EventDelegate.Callback(this.OnCreateFamily));
		EventDelegate.Add(this.returnBtn.onClick, new EventDelegate.Callback(this.OnReturn));
		this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
	}

	/// <summary>
	/// Committing here rather than in the Data setter means several Data sets in one frame cause
	/// only one rebuild.
	/// </summary>
	private void Update()
	{
		if (this.mInvalidData)
		{
			this.mInvalidData = false;
			this.CommitData();
		}
	}

	public object Data
	{
		set
		{
			this.mData = value;
			this.mInvalidData = true;
		}
	}

	private void CommitData()
	{
		if (this.mData != null)
		{
			FamilyValue familyValue = this.mData as FamilyValue;
			// A user with family_place 0 or 3 and no family_id gets the join-style renderer, the
			// create button and the cooldown. Everyone else gets the plain list renderer with no
			// create button and an empty time label.
			if ((GlobalModel.GetUser().family_place == 0 || GlobalModel.GetUser().family_place == 3) && GlobalModel.GetUser().family_id == 0)
			{
				this.mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyGroupItemRenderer", "ArmyGroup");
				this.createFamilyBtn.gameObject.SetActive(true);
				if (familyValue.ctime > 0)
				{
					this.mTimeLabel.text = "冷卻時間:\n" + TimeHelper.GetString(familyValue.ctime);
					UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.Timer), 1f, -1);
				}
				else
				{
					this.mTimeLabel.text = string.Empty;
				}
			}
			else
			{
				this.mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyGroupListItemRenderer", "ArmyGroup");
				this.createFamilyBtn.gameObject.SetActive(false);
				this.mTimeLabel.text = string.Empty;
			}
			this.mListContent.DataProvider = familyValue.listVO;
			// A nonzero mOldListLength means a "Get_more_family" request came before this data.
			// The panel scrolls to reveal the new rows, and the field is reset so later commits do
			// not scroll.
			if (this.mOldListLength != 0)
			{
				int num = this.mListContent.itemSize * this.mListContent.DataProvider.Count;
				// The panel scrolls by the old rows' height, unless the added rows fit in one
				// panel height; then it scrolls only to the list end. With itemSize 100, old 8 and
				// panel height 600: 18 items give a growth of 1000, so it scrolls 800. 12 items
				// give a growth of 400, so it scrolls 1200 - 600 = 600.
				int num2 = (num - this.mListContent.itemSize * this.mOldListLength <= this.panel.height) ? (num - (int)this.panel.height) : (this.mListContent.itemSize * this.mOldListLength);
				SpringPanel.Begin(this.panel.gameObject, new Vector3(0f, this.panel.transform.localPosition.y + (float)num2, 0f), 20f);
				this.mOldListLength = 0;
			}
		}
		// Sent on every commit, even when mData is null.
		this.mGlobalModel.NotifyAnObserver("SHOW_HAND_UP_ICON", true);
	}

	private void OnClose()
	{
		if (this.mCloseHandler != null)
		{
			this.mCloseHandler(this.mData);
		}
		base.gameObject.SetActive(false);
	}

	public EventHandler CloseHandler
	{
		set
		{
			this.mCloseHandler = value;
		}
	}

	private void OnTriggerEvent(string type, object data)
	{
		switch (type)
		{
		case "Apply_family":
			this.mModel.OnApplyFamily((int)data);
			break;
		case "Cance_apply_family":
			this.mModel.OnCancelApply((int)data);
			break;
		case "Get_more_family":
			// The model's page is incremented before the request, so the next page is fetched.
			this.mModel.OnGetFamilyList(++this.mModel.page);
			// If the count is 2, this stores 0, and the next commit does not scroll.
			this.mOldListLength = this.mListContent.DataProvider.Count - 2;
			break;
		}
	}

	private void OnSearch()
	{
		AudioManager.PlayButtonSound();
		FamilyValue familyValue = this.mData as FamilyValue;
		// An empty query shows a prompt and restores the unfiltered list from the last committed
		// data.
		if (this.input.value == null || this.input.value == string.Empty)
		{
			LabelAlert.Show("請輸入搜尋的名字", null);
			this.mListContent.DataProvider = familyValue.listVO;
		}
		else
		{
			this.mModel.OnSearchFamily(this.input.value);
		}
	}

	private void OnCreateFamily()
	{
		AudioManager.PlayButtonSound();
		FamilyValue familyValue = this.mData as FamilyValue;
		this.creatFamilyWin.Data = familyValue.spend_list;
		this.creatFamilyWin.gameObject.SetActive(true);
	}

	private void OnReturn()
	{
		AudioManager.PlayButtonSound();
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.Timer));
		// A user without a family goes back to the Main module. Otherwise the close handler gets
		// the current data and the window hides.
		if (GlobalModel.GetUser().family_id == 0)
		{
			ModuleManager.Show("Main");
		}
		else
		{
			if (this.mCloseHandler != null)
			{
				this.mCloseHandler(this.mData);
			}
			base.gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.Timer));
	}

	/// <summary>
	/// Decrements ctime on the shared FamilyValue itself, so the remaining cooldown stays in mData.
	/// The handler unregisters itself once ctime reaches zero.
	/// </summary>
	private void Timer()
	{
		FamilyValue familyValue = this.mData as FamilyValue;
		if (familyValue.ctime > 0)
		{
			familyValue.ctime--;
			this.mTimeLabel.text = "冷卻時間:\n" + TimeHelper.GetString(familyValue.ctime);
		}
		else
		{
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.Timer));
		}
	}
}
