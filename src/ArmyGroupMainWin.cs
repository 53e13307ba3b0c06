/*
 * Shows the player's own group home page: name, level, members, contribution, score, announcement,
 * crest pattern and battle badge. Start places the panel by screen height and collects five
 * building buttons named 200001 to 200005 in order. It wires their events and the upgrade window,
 * and subscribes to the model's announcement success notice. CommitData fills the labels from a
 * FamilySelfValue and gives each teachInfo entry to the button at the same index. Building, list
 * and announcement requests go to the owner through eventHandler. An announcement edit changes the
 * label only after the model reports "Update_inner_desc_succ".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyGroupMainWin : UIItemRenderer
{
	private UILabel mPostLabel;

	private UIButton mModifyBtn;

	private List<UIArmyBuildItemRenderer> mBuildBtns;

	private UILabel mArmyInfo;

	private UILabel mDedicationLabel;

	private UILabel mMemberNum;

	private UILabel mDedicationNum;

	private UILabel mBuildNum;

	private UpgradeBuildWin mUpgradeWin;

	private UIButton mOtherFamily;

	private GameObject mFamilyBattleLogo;

	private GameObject mInfoCanvas;

	private UILabel mLogoLabel;

	private UISprite mLogoSprite;

	private EventHandler mCloseHandler;

	private ArmyGroupModel mModel;

	private UIPatternItemRenderer mPatternItemRenderer;

	private string mRecordDesc;

	protected override void Start()
	{
		UIPanel mPanel = UnityHelper.Get<UIPanel>(base.transform, "Panel");
		// Panel offsets by real height: 960 or less gives y 125; above 1080 and below 1125 gives
		// -90; 1125 or more gives -178; from 960 up to 1080 stays at 0.
		if (Config.RealHeight > 960f)
		{
			mPanel.transform.localPosition = new Vector3(0f, 0f);
			if (Config.RealHeight > 1080f && Config.RealHeight < 1125f)
			{
				mPanel.transform.localPosition = new Vector3(0f, -90f);
			}
			else if (Config.RealHeight >= 1125f)
			{
				mPanel.transform.localPosition = new Vector3(0f, -178f);
			}
		}
		else
		{
			mPanel.transform.localPosition = new Vector3(0f, 125f);
		}
		this.mPostLabel = UnityHelper.GetLabel(base.transform, "Other/Post/PostInfo");
		this.mModifyBtn = UnityHelper.GetButton(base.transform, "Other/Post/ModifyBtn");
		this.mBuildBtns = new List<UIArmyBuildItemRenderer>();
		this.mBuildBtns.Add(UnityHelper.Get<UIArmyBuildItemRenderer>(mPanel, "ArmyGroupHall"));
		this.mBuildBtns.Add(UnityHelper.Get<UIArmyBuildItemRenderer>(mPanel, "Welfare"));
		this.mBuildBtns.Add(UnityHelper.Get<UIArmyBuildItemRenderer>(mPanel, "MilitaryHall"));
		this.mBuildBtns.Add(UnityHelper.Get<UIArmyBuildItemRenderer>(mPanel, "ArmyShop"));
		this.mBuildBtns.Add(UnityHelper.Get<UIArmyBuildItemRenderer>(mPanel, "ArmyActivity"));
		this.mArmyInfo = UnityHelper.GetLabel(base.transform, "Other/InfoCanvas/ArmyInfo");
		this.mDedicationLabel = UnityHelper.GetLabel(base.transform, "Other/InfoCanvas/DedicationLabel");
		this.mDedicationNum = UnityHelper.GetLabel(base.transform, "Other/InfoCanvas/DedicationNum");
		this.mInfoCanvas = UnityHelper.GetObject(base.transform, "Other/InfoCanvas");
		this.mMemberNum = UnityHelper.GetLabel(base.transform, "Other/InfoCanvas/MemberNum");
		this.mBuildNum = UnityHelper.GetLabel(base.transform, "Other/InfoCanvas/BuildNum");
		this.mUpgradeWin = UnityHelper.Get<UpgradeBuildWin>(base.transform, "UpgradeBuildWin");
		this.mOtherFamily = UnityHelper.GetButton(base.transform, "Other/InfoCanvas/OtherFamily");
		this.mFamilyBattleLogo = UnityHelper.GetObject(base.transform, "Other/InfoCanvas/FamilyBattleLogo");
		UIEventListener.Get(this.mFamilyBattleLogo.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickLogo);
		this.mLogoLabel = UnityHelper.GetLabel(this.mFamilyBattleLogo, "LogoLabel");
		this.mLogoSprite = UnityHelper.GetSprite(this.mFamilyBattleLogo, "LogoSprite");
		// Names run from 200001 for ArmyGroupHall to 200005 for ArmyActivity. OpenBuildID and
		// UpDataBtn find buttons by these names.
		for (int i = 1; i <= this.mBuildBtns.Count; i++)
		{
			this.mBuildBtns[i - 1].name = (200000 + i).ToString();
			this.mBuildBtns[i - 1].eventHandler = new TypeEventHandler(this.OnBuildEventHandler);
		}
		this.mModel = ModelManager.GetModel<ArmyGroupModel>();
		this.mModel.AddObserver("Update_inner_desc_succ", new NotificationObserver(this.onChangeInnerDesc));
		EventDelegate.Add(this.mModifyBtn.onClick, new EventDelegate.Callback(this.OnModify));
		EventDelegate.Add(this.mOtherFamily.onClick, new EventDelegate.Callback(this.OnOtherFamily));
		this.mUpgradeWin.CloseHandler = new EventHandler(this.onUpgradeBuild);
		// The crest pattern renderer is built at runtime under the info canvas at 0.6 scale, with
		// depth 37.
		GameObject original = AssetManager.LoadAtModule("PatternItemRenderer", "Controls");
		GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
		gameObject.transform.parent = this.mInfoCanvas.transform;
		gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		gameObject.transform.localPosition = new Vector3(-265f, -6f, 0f);
		this.mPatternItemRenderer = gameObject.GetComponent<UIPatternItemRenderer>();
		this.mPatternItemRenderer.Depth = 37;
		this.mLogoLabel.transform.localPosition = new Vector3(-23f, 0f, 0f);
		// This is the first visibility state only; CommitData sets it again from huid when data
		// arrives.
		this.mFamilyBattleLogo.SetActive(GlobalModel.GetUser().fsiege == 1);
		// With Config.Pattern set, the name and contribution labels start 85 units further right
		// than without it.
		if (Config.Pattern)
		{
			this.mArmyInfo.transform.localPosition = new Vector3(-215f, -1f, 0f);
			this.mDedicationLabel.transform.localPosition = new Vector3(-215f, -30f, 0f);
			this.mDedicationNum.transform.localPosition = new Vector3(-100f, -30f, 0f);
		}
		else
		{
			this.mArmyInfo.transform.localPosition = new Vector3(-300f, -1f, 0f);
			this.mDedicationLabel.transform.localPosition = new Vector3(-300f, -30f, 0f);
			this.mDedicationNum.transform.localPosition = new Vector3(-190f, -30f, 0f);
		}
		base.Start();
	}

	private void OnDestroy()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("Update_inner_desc_succ", new NotificationObserver(this.onChangeInnerDesc));
		}
	}

	protected override void CommitData()
	{
		if (this.mData != null)
		{
			// Only members whose family_place is neither 0 nor 3 can edit the announcement. The
			// label narrows from 565 to 475 to leave room for the button.
			if (GlobalModel.GetUser().family_place != 3 && GlobalModel.GetUser().family_place != 0)
			{
				this.mModifyBtn.gameObject.SetActive(true);
				this.mPostLabel.width = 475;
			}
			else
			{
				this.mModifyBtn.gameObject.SetActive(false);
				this.mPostLabel.width = 565;
			}
			FamilySelfValue familySelfValue = this.mData as FamilySelfValue;
			this.mPostLabel.text = familySelfValue.familyInfo.inner_desc;
			this.mArmyInfo.text = familySelfValue.familyInfo.family_name + " Lv." + familySelfValue.familyInfo.level;
			this.mMemberNum.text = string.Concat(new object[]
			{
				familySelfValue.familyInfo.cur_player,
				"/",
				familySelfValue.familyInfo.max_player
			});
			this.mDedicationNum.text = familySelfValue.pcon.ToString();
			this.mBuildNum.text = familySelfValue.familyInfo.allscore.ToString();
			// The loop runs over teachInfo.Count, so entry i goes to the i-th button in Start's
			// order.
			for (int i = 0; i < familySelfValue.teachInfo.Count; i++)
			{
				if (this.mBuildBtns[i] != null)
				{
					// Building 200005 is forced to status 1 when either dragon or dball is 1. This
					// changes the shared teachInfo entry before it reaches the button.
					if (familySelfValue.teachInfo[i].tid == 200005 && (familySelfValue.dragon == 1 || familySelfValue.dball == 1))
					{
						familySelfValue.teachInfo[i].status = 1;
					}
					this.mBuildBtns[i].Data = familySelfValue.teachInfo[i];
				}
			}
			this.mPatternItemRenderer.Data = familySelfValue.familyInfo.pattern;
			// The badge is shown only when huid is non-empty and resolves to an XmlGVGZuHui entry.
			// It is hidden otherwise.
			if (familySelfValue.familyInfo.huid != string.Empty)
			{
				XmlGVGZuHui xmlGVGZuHui = XmlModel.Get<XmlGVGZuHui>(familySelfValue.familyInfo.huid);
				if (xmlGVGZuHui != null)
				{
					this.mFamilyBattleLogo.gameObject.SetActive(true);
					this.mLogoSprite.spriteName = xmlGVGZuHui.logo_pic;
					this.mLogoLabel.text = "登天戰[FF7F00]" + xmlGVGZuHui.name + "[-] :";
				}
				else
				{
					this.mFamilyBattleLogo.gameObject.SetActive(false);
				}
			}
			else
			{
				this.mFamilyBattleLogo.gameObject.SetActive(false);
			}
		}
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

	private void OnModify()
	{
		AudioManager.PlayButtonSound();
		ModifyManifestoPopup.Show(new ModifyMainifestoValue
		{
			text = this.mPostLabel.text,
			title = "幫派公告",
			type = 1
		}, new EventHandler(this.onModInnerDesc));
	}

	/// <summary>
	/// Type 1 identifies the group announcement set in OnModify. The new text waits in mRecordDesc
	/// until onChangeInnerDesc applies it on the model's success notice.
	/// </summary>
	private void onModInnerDesc(object data)
	{
		ModifyMainifestoValue modifyMainifestoValue = data as ModifyMainifestoValue;
		if (modifyMainifestoValue.type == 1)
		{
			this.mRecordDesc = modifyMainifestoValue.text;
			this.eventHandler("Update_inner_desc", modifyMainifestoValue);
		}
	}

	/// <summary>
	/// Called as the upgrade window's close handler; its data is cast to int and sent to the model
	/// as the building to level up.
	/// </summary>
	private void onUpgradeBuild(object data)
	{
		this.mModel.OnFamilyBuildUplevel((int)data);
	}

	private void onChangeInnerDesc(object data)
	{
		this.mPostLabel.text = this.mRecordDesc;
	}

	/// <summary>
	/// "Open_building_win" is forwarded with the building's tid as the event type. It falls back to
	/// "200005" when data is not a FamilyTeachInfoValue. "Upgrade_building" passes the data to the
	/// upgrade window and shows it.
	/// </summary>
	private void OnBuildEventHandler(string type, object data)
	{
		FamilyTeachInfoValue familyTeachInfoValue = data as FamilyTeachInfoValue;
		switch (type)
		{
		case "Open_building_win":
			if (familyTeachInfoValue != null)
			{
				this.eventHandler(familyTeachInfoValue.tid.ToString(), data);
			}
			else
			{
				this.eventHandler("200005", data);
			}
			break;
		case "Upgrade_building":
			this.mUpgradeWin.Data = data;
			this.mUpgradeWin.gameObject.SetActive(true);
			break;
		}
	}

	private void OnOtherFamily()
	{
		AudioManager.PlayButtonSound();
		this.eventHandler("Open_family_list", null);
	}

	/// <summary>
	/// Matches buildId against the button names from Start, so 200003 opens MilitaryHall. The event
	/// uses the tid from the button's current Data.
	/// </summary>
	public void OpenBuildID(int buildId)
	{
		for (int i = 1; i <= this.mBuildBtns.Count; i++)
		{
			if (this.mBuildBtns[i - 1].name == buildId.ToString())
			{
				FamilyTeachInfoValue familyTeachInfoValue = this.mBuildBtns[i - 1].Data as FamilyTeachInfoValue;
				this.eventHandler(familyTeachInfoValue.tid.ToString(), familyTeachInfoValue);
			}
		}
	}

	/// <summary>
	/// Clears the flag on each button whose name equals name.
	/// </summary>
	public void UpDataBtn(string name)
	{
		for (int i = 0; i < this.mBuildBtns.Count; i++)
		{
			if (this.mBuildBtns[i].name == name)
			{
				this.mBuildBtns[i].SetFlag(false, 0);
			}
		}
	}

	private void OnClickLogo(GameObject go)
	{
		Alert.Show("幫派登天戰中成功佔領首都、城市或補給點的幫派，可獲頒發對應社徽", string.Empty, 1u, null, null);
	}
}
