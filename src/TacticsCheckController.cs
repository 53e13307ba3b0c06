/*
 * Runs the tactics view. A UIWrapContent carousel recycles three body renderers across every
 * tactic from TacticsModel. The centred tactic becomes Data, and CommitData renders whichever
 * tactic is in mData: its name, fragment progress, unlock prerequisite, compose panel or activate
 * button, and an attribute comparison against the active tactic. The model's "MoveToBody",
 * "ComposeSucceed" and "ActiveSucceed" notifications scroll the carousel or refresh the view.
 * Buttons open the description, toggle the catalog, activate a tactic or compose the next one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TacticsCheckController : UIScriptBehaviour
{
	private GameObject mActiveIcon;
	private GameObject mActiveButton;
	private UILabel mComposeTips;
	private UISprite mComposeFlag;
	private UILabel mFragmentTips;
	private UISprite mFragmentFlag;
	private UISprite mFragmentIcon;
	private UILabel mName;
	private UILabel mTipsLabel;
	private UILabel mTips2Label;

	private UIScrollView mScrollView;
	private UIWrapContent mWrapContent;
	/// <summary>
	/// Created on the first catalog click and reused afterwards.
	/// </summary>
	private UITacticsCatalog mCatalog;
	private AttributeComparer mComparer;

	private GameObject mCompose;
	private UISprite mIconRender;
	private UITacticsFragIconRender mFragIconRender;
	private UILabel mNextFragment;
	private UIButton mComposeButton;

	private List<UITacticsBodyRender> mRenders;
	/// <summary>
	/// Fetched once from the model. The carousel index, MoveToBody and the description and catalog
	/// views all use this list.
	/// </summary>
	private List<TacticsValue> mTactics;
	private TacticsModel mModel;
	private GlobalModel mGlobalModel;

	/// <summary>
	/// Stays true until the first centre event finds an active tactic to jump to.
	/// </summary>
	private bool mIsFirst = true;

	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start();
	}

	private void InitView()
	{
		mActiveIcon = UnityHelper.GetObject(transform, "Bottom/ActiveIcon");
		mActiveButton = UnityHelper.GetObject(transform, "Bottom/Active");
		mTipsLabel = UnityHelper.GetLabel(transform, "Bottom/Tips");
        mTips2Label=UnityHelper.GetLabel(transform, "Bottom/Tips2");
		mComposeTips = UnityHelper.GetLabel(transform, "Top/ComposeTips");
		mComposeFlag = UnityHelper.GetSprite(mComposeTips, "Sprite");
        mFragmentTips = UnityHelper.GetLabel(transform, "Top/FragmentTips");
        mFragmentFlag = UnityHelper.GetSprite(mFragmentTips,"Sprite");
        mFragmentIcon = UnityHelper.GetSprite(mFragmentTips,"Icon");
		mName = UnityHelper.GetLabel(transform, "Bottom/Name/Label");

		mScrollView = UnityHelper.Get<UIScrollView>(transform, "Center/ScrollView");
		mWrapContent = UnityHelper.Get<UIWrapContent>(mScrollView, "Content");
		mComparer = new AttributeComparer();

		GameObject go = UnityHelper.GetObject(transform, "Bottom");
		mCompose = UnityHelper.GetObject(go, "Compose");
		// Shorter screens get a compact compose panel. For RealHeight 854, dt = -56, so the
		// background becomes 250 high and the panel moves to y 105. At 910 or more, the prefab
		// layout is kept.
		int dt = (int)Config.RealHeight - 910;
		if (dt <= 0)
		{
			UISprite background = UnityHelper.GetSprite(transform, "Bottom/Compose/Background");
			UISprite sprite = UnityHelper.GetSprite(background, "Sprite");
            background.height = 250;
			sprite.transform.localPosition = new Vector3(0, 248, 0);
			mCompose.transform.localPosition = new Vector3(0, 105);
		}
		mIconRender = UnityHelper.GetSprite(mCompose, "IconRender");
		mNextFragment = UnityHelper.GetLabel(mCompose, "FragmentNumber");
		mComposeButton = UnityHelper.GetButton(mCompose, "Confirm");
		// This button composes the tactic whose fragment data CommitData stored in
		// mFragIconRender.
		EventDelegate.Add(mComposeButton.onClick, OnClickConfirmCompose);

		mFragIconRender = UnityHelper.Get<UITacticsFragIconRender>(mCompose, "FragIconRender");
		mFragIconRender.eventHandler = OnClickNeedFrag;

		mRenders = new List<UITacticsBodyRender>();
		// Only three renderer objects exist. UIWrapContent moves them around and reassigns their
		// tactic through OnInitBody.
		for (int i = 0; i < 3; i++)
		{
			GameObject obj = AssetManager.LoadAtModule("TacticsBodyRender", "Tactics");
			GameObject element = UnityEngine.Object.Instantiate(obj) as GameObject;
			element.transform.parent = mWrapContent.transform;
			element.transform.localScale = Vector3.one;
            element.transform.localPosition = Vector3.zero;

			UITacticsBodyRender render = element.GetComponent<UITacticsBodyRender>();
			render.eventHandler = OnClickBody;
			mRenders.Add(render);
		}
	}

	private void InitEvent()
	{
		// OnInitBody is called whenever the wrap content repositions an item, and maps the item's
		// realIndex onto mTactics.
		mWrapContent.onInitializeItem = OnInitBody;
		UICenterOnChild center = mWrapContent.GetComponent<UICenterOnChild>();
		// Centring an item sets the view's Data through OnCenterBody.
		center.onCenter = OnCenterBody;

		UIButton DescriptionButton = UnityHelper.GetButton(transform, "Top/BtnDescription");
		UIButton CatalogButton = UnityHelper.GetButton(transform, "Top/BtnCatalog/Button");
		UIButton ActiveButton = mActiveButton.GetComponent<UIButton>();
		EventDelegate.Add(DescriptionButton.onClick, OnClickDescription);
		EventDelegate.Add(CatalogButton.onClick, OnClickCatalog);
		EventDelegate.Add(ActiveButton.onClick, OnClickActive);

		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mModel = ModelManager.GetModel<TacticsModel>();
		mTactics = mModel.GetAllTactics();
		mModel.AddObserver("MoveToBody", OnMoveToBody);
		mModel.AddObserver("ComposeSucceed", OnComposeSucceed);
		// All three observers are removed again in OnDestroy.
		mModel.AddObserver("ActiveSucceed", OnActiveSucceed);
	}

	protected override void CommitData()
	{
		TacticsValue tactics = mData as TacticsValue;
		// Stops without touching the view when there is no tactic or no formation config for its
		// fid.
		if (tactics == null) { return ; }

		XmlFormation xmlFormation = XmlModel.Get<XmlFormation>(tactics.fid);
		if (xmlFormation == null) { return ; }

		mName.text = xmlFormation.name;
		mName.color = ColorConfig.GetColor(xmlFormation.quality);

		// Records the displayed tactic as the model's current selection.
		mModel.SelectTactics = tactics;
		mActiveIcon.SetActive(tactics.is_on == 1);
		if (tactics.combine == 0)
		{
			// 未合成
			mActiveButton.SetActive(false);
			
			XmlFormationFragment xmlFrag = XmlModel.Get<XmlFormationFragment>(xmlFormation.fragment_id);
			TacticsFragmentValue frag = mGlobalModel.GetTacticsFragmentByID(xmlFormation.fragment_id);
			// A missing fragment entry counts as zero owned. With 3 owned and fragment_nums 10,
			// the text reads 3/10 in red with imgFalse.
			int count = frag == null ? 0 : frag.num;
			mFragmentTips.text = "進化所需材料:          " + count + "/" + xmlFormation.fragment_nums;
			mFragmentTips.MakePixelPerfect();
            mFragmentIcon.spriteName = xmlFrag.fargment_pic;
			if (count >= xmlFormation.fragment_nums)
			{
				mFragmentFlag.spriteName = "imgTrue";
				mFragmentTips.color = Color.green;
			}
			else
			{
				mFragmentFlag.spriteName = "imgFalse";
				mFragmentTips.color = Color.red;
			}

			// 开发条件检测
			TacticsValue targetFormationValue = mGlobalModel.GetTacticsByID(xmlFormation.open_limit);
			XmlFormation targetXmlFormation = XmlModel.Get<XmlFormation>(xmlFormation.open_limit);
			// The prerequisite formation (open_limit) shows red only when the player owns it and
			// its level is below that config's max_level. If it is not owned or has no config, the
			// flag is green.
			if (targetFormationValue != null && targetXmlFormation != null && targetFormationValue.level < targetXmlFormation.max_level)
			{
				mComposeFlag.spriteName = "imgFalse";
				mComposeTips.color = Color.red;
			}
			else
			{
				mComposeFlag.spriteName = "imgTrue";
				mComposeTips.color = Color.green;
			}
			if (targetXmlFormation != null)
			{
				mComposeTips.gameObject.SetActive(true);
				mComposeFlag.gameObject.SetActive(true);
				mComposeTips.text = targetXmlFormation.name + "啟用後可解鎖";
				// Moves the flag to the label's left edge at y 0. A label 200 wide shifts the flag
				// 100 to the left of the label's position.
				Vector3 localPosition = mComposeTips.transform.localPosition;
				localPosition.x -= mComposeTips.width / 2;
				localPosition.y = 0;
				mComposeFlag.transform.localPosition = localPosition;
			}
			else
			{
				mComposeTips.gameObject.SetActive(false);
				mComposeFlag.gameObject.SetActive(false);
			}

			mTipsLabel.text = "[ffff00]啟用後陣法等級上限提升至" + xmlFormation.lv_limit + "級";
			mTipsLabel.transform.localPosition = new Vector3(0, 100);
            mTips2Label.transform.localPosition = new Vector3(0, 60);
			// The compose panel appears only when this tactic is the model's next one to combine.
			// In that case the tip labels move up to 278 and 318 and the unlock tip is hidden.
			TacticsValue nextFomation = mModel.GetNextCombineTactics();
			if (nextFomation != null && xmlFormation.id == nextFomation.fid)
			{
				mCompose.SetActive(true);
				XmlFormation next = XmlModel.Get<XmlFormation>(nextFomation.fid);
				// A temporary fragment value carries item_id and compose_id. OnClickConfirmCompose
				// later reads them back for DoCompose.
				TacticsFragmentValue fragment = new TacticsFragmentValue();
				fragment.item_id = next.fragment_id;
				fragment.compose_id = next.id;
				mIconRender.spriteName = next.head_icon;
				mFragIconRender.Data = fragment;

				TacticsFragmentValue nextFrag = mGlobalModel.GetTacticsFragmentByID(next.fragment_id);
				int num = nextFrag != null ? nextFrag.num : 0;
				string colorStr = num >= next.fragment_nums ? "[00ff00]" : "[ff0000]";
				mNextFragment.text = colorStr + num + "/" + next.fragment_nums;
				// The button is enabled only when the owned fragments reach the required count,
				// for example 10/10 but not 9/10.
				mComposeButton.isEnabled = num >= next.fragment_nums;
				mTipsLabel.transform.localPosition = new Vector3(0, 278);
                mTips2Label.transform.localPosition = new Vector3(0, 318);
				mComposeTips.gameObject.SetActive(false);
			}
			else
			{
				mCompose.SetActive(false);
			}
		}
		else
		{
			// Combined tactics show the activate button only while they are not already on.
			mActiveButton.SetActive(tactics.is_on == 0);
			mComposeTips.gameObject.SetActive(false);
			mCompose.SetActive(false);
			mTipsLabel.text = "點選陣法可以檢視具體屬性";
			mTipsLabel.transform.localPosition = new Vector3(0, 100);
			mTips2Label.transform.localPosition = new Vector3(0, 60);

			List<TacticsAttributeValue> attributes = new List<TacticsAttributeValue>();
			Dictionary<int, float> current = TacticsHelper.CalculateAttribute(tactics);
			// When this is the active tactic, or none is active, every attribute gets change 0 or
			// 1 respectively.
			if (mModel.ActiveTactics == tactics || mModel.ActiveTactics == null)
			{
				foreach (KeyValuePair<int, float> item in current)
				{
					TacticsAttributeValue atr = new TacticsAttributeValue();
					atr.type = item.Key;
					atr.value = item.Value;
					atr.change = mModel.ActiveTactics != null ? 0 : 1;
					attributes.Add(atr);
				}
			}
			else
			{
				// Change is the difference of truncated values. For example, current 12.7 against
				// active 10.2 gives 12 - 10 = 2. An attribute found only in the current tactic
				// gets change 1.
				Dictionary<int, float> active = TacticsHelper.CalculateAttribute(mModel.ActiveTactics);
				foreach (KeyValuePair<int, float> item in current)
				{
					int change = 1;
					if (active.ContainsKey(item.Key))
					{
						int cur = (int)item.Value;
						int next = (int)active[item.Key];
						change = cur - next;
					}
					TacticsAttributeValue atr = new TacticsAttributeValue();
					atr.type = item.Key;
					atr.value = item.Value;
					atr.change = change;
					attributes.Add(atr);
				}
				foreach (KeyValuePair<int, float> item in active)
				{
					// An attribute held only by the active tactic is added with value 0 and change
					// -1.
					if (!current.ContainsKey(item.Key))
					{
						TacticsAttributeValue atr = new TacticsAttributeValue();
						atr.type = item.Key;
						atr.value = 0;
						atr.change = -1;
						attributes.Add(atr);
					}
				}
			}
			// Ascending by attribute type through AttributeComparer.
			attributes.Sort(mComparer);
		}
	}

	private void OnDestroy()
	{
		// Null after the first call, which makes repeated teardown harmless.
		if (mModel != null)
		{
			mModel.RemoveObserver("MoveToBody", OnMoveToBody);
			mModel.RemoveObserver("ComposeSucceed", OnComposeSucceed);
			mModel.RemoveObserver("ActiveSucceed", OnActiveSucceed);
			mModel = null;
		}
	}

	/// <summary>
	/// Scrolls the carousel so that the tactic's index is centred. With itemSize 400 and index 2, x
	/// becomes -800 and SpringPanel eases there at strength 10. A tactic not in mTactics leaves the
	/// view unmoved, and onFinished is never called.
	/// </summary>
	private void MoveToBody(object data, SpringPanel.OnFinished onFinished)
	{
		TacticsValue value = data as TacticsValue;
		int index = mTactics.IndexOf(value);
		if (index != -1)
		{
			Vector3 position = mScrollView.transform.localPosition;
			position.x = -mWrapContent.itemSize * index;
            SpringPanel sp = SpringPanel.Begin(mScrollView.gameObject, position, 10);
			sp.onFinished = onFinished;
        }
	}

	/// 移动到某个陣法体
	private void OnMoveToBody(object data)
	{
		// Data is set immediately rather than after the spring finishes.
		MoveToBody(data, null);
		Data = data;
	}

	private void OnInitBody(GameObject go, int wrapIndex, int realIndex)
	{
		// Maps any realIndex into range. For 5 tactics, realIndex 7 becomes 2 and realIndex -1
		// gives -1 % 5 = -1, which then becomes 4.
		int index = realIndex % mTactics.Count;
		if (index < 0)
		{
			index += mTactics.Count;
		}
		Logger.Log("OnInitBody==>" + index + ", wrapIndex=" + wrapIndex + ", realIndex=" + realIndex);
		UITacticsBodyRender render = go.GetComponent<UITacticsBodyRender>();
		render.Data = mTactics[index];
	}

	/// 滑动时触发
	private void OnCenterBody(GameObject go)
	{
		UITacticsBodyRender render = go.GetComponent<UITacticsBodyRender>();
		// On the first centre event the view jumps to the active tactic instead. If no tactic is
		// active, mIsFirst stays true, so the check repeats on later centre events.
		if (mIsFirst)
		{
			TacticsValue value = mModel.GetActiveTactics();
			if (value != null)
			{
				mIsFirst = false;
				OnMoveToBody(value);
				return ;
			}
		}
		Data = render.Data;
	}

	private void OnClickBody(string type, object data)
	{
		// Shared by the body renderers and the description view's items.
		TacticsPopup.Show(data as TacticsValue);
	}

	private void OnClickDescription()
	{
		AudioManager.PlayButtonSound();
		// Each click creates a new description instance under this view.
		GameObject obj = AssetManager.LoadAtModule("TacticsDescription", "Tactics");
		GameObject element = UnityEngine.Object.Instantiate(obj) as GameObject;
		element.transform.parent = transform;
		element.transform.localScale = Vector3.one;
		UITacticsDescription description = element.GetComponent<UITacticsDescription>();
		description.eventHandler = OnClickBody;
		description.Data = new ListCollection(mTactics);
	}

	private void OnClickCatalog()
	{
		AudioManager.PlayButtonSound();
		if (mCatalog == null)
		{
			GameObject obj = AssetManager.LoadAtModule("TacticsCatalog", "Tactics");
			GameObject element = UnityEngine.Object.Instantiate(obj) as GameObject;
			// The catalog is created once, inactive, under the catalog button. Each click
			// refreshes its list and calls Toggle.
			element.transform.parent = transform.Find("Top/BtnCatalog");
			element.transform.localScale = Vector3.one;
			element.transform.localPosition = Vector3.zero;
			element.SetActive(false);
			mCatalog = element.GetComponent<UITacticsCatalog>();
		}
		mCatalog.Data = new ListCollection(mTactics);
		mCatalog.Toggle();
	}

	private void OnClickCompose()
	{
		TacticsValue value = mData as TacticsValue;
		XmlFormation xmlFormation = XmlModel.Get<XmlFormation>(value.fid);
		if (value != null && xmlFormation != null)
		{
			mModel.DoCompose(xmlFormation.fragment_id, value.fid);
		}
	}

	private void OnClickActive()
	{
        AudioManager.GetInstance().PlaySound("start_fight");
		TacticsValue value = mData as TacticsValue;
		if (value != null)
		{
			// Activation is sent by tid. The view refreshes when ActiveSucceed arrives.
			mModel.DoActive(value.tid);
		}
	}

	private void OnComposeSucceed(object data)
	{
		// Switches on a tab toggle found under this view's parent before scrolling.
		UIToggle active = UnityHelper.Get<UIToggle>(transform.parent, "Menu/Tab/TabCheck");
		active.value = true;
		MoveToBody(data, delegate() {
			// 显示合成动画
			for (int i = 0; i < mRenders.Count; ++i)
			{
				// The match is by reference, so only renderers holding the exact composed object
				// play the animation, once the scroll has finished.
				if (mRenders[i].Data == data)
				{
					mRenders[i].Animate();
				}
			}
		});
		Data = data;
	}

	private void OnActiveSucceed(object data)
	{
		// Only an active view is invalidated. A hidden one is left as it is.
		if (gameObject.activeSelf)
		{
			InvalidNow();
		}
	}

	private void OnClickNeedFrag(string type, object data)
	{
		DirectPopup.Show(data);
	}

	private void OnClickConfirmCompose()
	{
		TacticsFragmentValue data = mFragIconRender.Data as TacticsFragmentValue;
        // Reads the fragment value that CommitData's compose branch assigned, so this depends on
        // that branch having run.
        mModel.DoCompose(data.item_id, data.compose_id);
    }

	public class AttributeComparer : IComparer<TacticsAttributeValue>
	{

		/// <summary>
		/// Sorts attributes in ascending order of their numeric type.
		/// </summary>
		public int Compare(TacticsAttributeValue valueA, TacticsAttributeValue valueB)
		{
			return valueA.type.CompareTo(valueB.type);
		}
	}
}
