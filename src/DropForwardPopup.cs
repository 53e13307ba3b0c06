/*
 * Shows a popup telling the player one currency is short and offering buttons that lead to ways of
 * earning it. Show builds one static instance from a prefab, stores the type code as Data, opens
 * it and calls InvalidNow. CommitData then fills in the description and switches on the buttons
 * for that type. Most buttons go through ShowModule, which applies a level gate from
 * XmlOpenConditions, hides several other popups, shows the module and closes this one.
 */
using UnityEngine;

public class DropForwardPopup : UIAutoCommitBehaviour
{
	// 銀幣
	public static int SLIVER = 1;
	// 將玉
	public static int HEROGHOST = 2;
	// 進階珠
	public static int UPBALL = 3;
	// 結晶
	public static int CRYSTAL = 4;

	private UIButton mBtnBack;
	private UILabel mLblDesc;
	private UIGrid mGrid;
	private UIButton mBtnCopper;
	private UIButton mBtnCornucopia;
	private UIButton mBtnHangUp;
	private UIButton mBtnDragon;
	private UIButton mBtnExplore;
	private UIButton mBtnSecretStore;
	private UIButton mBtnSpecialMonthCard;
	private UIButton mBtnAttributeGame;
	private ActivityModel mActivityModel;
	/// <summary>
	/// Open conditions keyed by module name. ShowModule expects XmlOpenConditions values and skips
	/// the level check for any name that has no entry.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, object> mConfig;

	protected override void Start()
	{
		UISprite bg = UnityHelper.GetSprite(transform, "Background");

		mLblDesc = UnityHelper.GetLabel(bg, "LabelDesc");
		mGrid = UnityHelper.Get<UIGrid>(bg, "Grid");
		mBtnBack = UnityHelper.GetButton(bg, "BtnBack");
		EventDelegate.Add(mBtnBack.onClick, OnClickBack);
		mBtnCopper = UnityHelper.GetButton(mGrid, "Copper");
		EventDelegate.Add(mBtnCopper.onClick, OnClickCopper);
		mBtnCornucopia = UnityHelper.GetButton(mGrid, "Cornucopia");
		EventDelegate.Add(mBtnCornucopia.onClick, OnClickCornucopia);
		mBtnHangUp = UnityHelper.GetButton(mGrid, "HangUp");
		EventDelegate.Add(mBtnHangUp.onClick, OnClickHangUp);
		mBtnDragon = UnityHelper.GetButton(mGrid, "Dragon");
		EventDelegate.Add(mBtnDragon.onClick, OnClickDragon);
		mBtnExplore = UnityHelper.GetButton(mGrid, "Explore");
		EventDelegate.Add(mBtnExplore.onClick, OnClickExplore);
		mBtnSecretStore = UnityHelper.GetButton(mGrid, "SecretStore");
		EventDelegate.Add(mBtnSecretStore.onClick, OnClickSecretStore);
		mBtnSpecialMonthCard = UnityHelper.GetButton(mGrid, "SpecialMonthCard");
		EventDelegate.Add(mBtnSpecialMonthCard.onClick, OnClickSpecialMonthCard);
		mBtnAttributeGame = UnityHelper.GetButton(mGrid, "AttributeGame");
		EventDelegate.Add(mBtnAttributeGame.onClick, OnClickAttributeGame);

		mConfig = ModelManager.GetModel<XmlModel>().GetXml("XmlOpenConditions");
	
		// base.Start comes after every lookup, so the label and buttons that CommitData writes to
		// are already assigned.
		base.Start();
	}

	private void OnDestroy()
	{
		mActivityModel = null;
	}

	/// <summary>
	/// 铜钱
	/// </summary>
	private void OnClickCopper()
	{
		AudioManager.PlayButtonSound();
		ShowModule("Copper");
	}

	/// <summary>
	/// 元宝
	/// </summary>
	private void OnClickCornucopia()
	{
		AudioManager.PlayButtonSound();
        var moreModel = ModelManager.GetModel<MoreActivityModel>();
        // defaultModule is set before ShowModule runs, so it stays changed even when the
        // MoreActivity level gate then blocks the move.
        moreModel.defaultModule = "Cornucopia";
		ShowModule("MoreActivity");
	}
	
	/// <summary>
	/// 挂机
	/// </summary>
	private void OnClickHangUp()
	{
		AudioManager.PlayButtonSound();
		// Hang Up skips ShowModule, so no level gate applies and the other popups are not hidden.
		ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowHandUp");
		Close();
	}
	
	/// <summary>
	/// 龍之寶藏
	/// </summary>
	private void OnClickDragon()
	{
		AudioManager.PlayButtonSound();
		ShowModule("Dragon");
	}
	
	/// <summary>
	/// 天机阁
	/// </summary>
	private void OnClickExplore()
	{
		AudioManager.PlayButtonSound();
		ShowModule("Explore");
	}
	
	/// <summary>
	/// 秘商集(神秘商店)
	/// </summary>
	private void OnClickSecretStore()
	{
		AudioManager.PlayButtonSound();
		ShowModule("SecretStore");
	}
	
	/// <summary>
	/// 特惠月卡
	/// </summary>
	private void OnClickSpecialMonthCard()
	{
		AudioManager.PlayButtonSound();
		var moreModel = ModelManager.GetModel<MoreActivityModel>();
		moreModel.defaultModule = "SpecialMonthCard";
		ShowModule("MoreActivity");
	}
	
	/// <summary>
	/// 计点数豪礼转换结晶
	/// </summary>
	private void OnClickAttributeGame()
	{
		AudioManager.PlayButtonSound();
		ShowModule("AttributeGame");
	}

	private void OnClickBack()
	{
		AudioManager.PlayButtonSound();
		
		// mInstance is only set by Show. When it is null, the object is just deactivated instead
		// of being removed through PopupManager.
		if(mInstance == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			Close();
		}
	}

	private void ShowModule(string module)
	{
		if(mConfig.ContainsKey(module))
		{
			XmlOpenConditions moduleConfig = mConfig[module] as XmlOpenConditions;

			// A player below the required level sees point_out and the popup stays open. With
			// open_point 20, level 15 is blocked, while level 20 passes because the test is
			// strictly greater.
			if(moduleConfig.open_point > GlobalModel.GetUser().level)
			{
				LabelAlert.Show(moduleConfig.point_out);
				return;
			}
		}

		HeroStrengthenPopup.Hide();
		HeroRelivePopup.Hide();
		EquipPromotePopup.Hide();
		TreasureRefinePopup.Hide();
		GenuineStrengController.Hide();

		ModuleManager.Show(module);
		Close();
	}

	private object mData;

	public object Data
	{
		set
		{
			mData = value;
		}
	}

	protected override void CommitData()
	{
		// mData must hold a boxed int, because the cast unboxes it. Buttons are only switched on,
		// never off. HangUp appears for both SLIVER and UPBALL. Null or an unknown code leaves the
		// label and buttons unchanged.
		if(mData != null)
		{
			int type = (int) mData;
			if(type == SLIVER)
			{
				mLblDesc.text = "銀幣不足，可以從以下途徑中獲得更多的銀幣";
				mBtnCopper.gameObject.SetActive(true);
				mBtnCornucopia.gameObject.SetActive(true);
				mBtnHangUp.gameObject.SetActive(true);
				return;
			}
			if(type == HEROGHOST)
			{
				mLblDesc.text = "將玉不足，可以從以下途徑中獲得更多的將玉";
				mBtnDragon.gameObject.SetActive(true);
				mBtnExplore.gameObject.SetActive(true);
				return;
			}
			if(type == UPBALL)
			{
				mLblDesc.text = "進階珠不足，可以從以下途徑中獲得更多的進階珠";
				mBtnSecretStore.gameObject.SetActive(true);
				mBtnSpecialMonthCard.gameObject.SetActive(true);
				mBtnHangUp.gameObject.SetActive(true);
				return;
			}
			if(type == CRYSTAL)
			{
				mLblDesc.text = "結晶不足，可以從以下途徑中獲得更多的結晶";
				mBtnAttributeGame.gameObject.SetActive(true);
				return;
			}
		}
	}

	// ------------------------------------------------------------
	// static
	// ------------------------------------------------------------
	static private DropForwardPopup mInstance;

	static public DropForwardPopup Show(int type)
	{
		GuideModel model = ModelManager.GetModel<GuideModel>();
		// Any non-zero guide step replaces the popup with a short alert, ends the guide and
		// returns null, so callers must allow a null result. An unknown type shows no alert but
		// still ends the guide.
		if(model.Step != 0)
		{
			if(type == SLIVER)
			{
				LabelAlert.Show("銀幣不足");
			}
			else if(type == HEROGHOST)
			{
				LabelAlert.Show("將玉不足");
			}
			else if(type == UPBALL)
			{
				LabelAlert.Show("進階珠不足");
			}
			else if(type == CRYSTAL)
			{
				LabelAlert.Show("結晶不足");
			}

			model.NotifyAnObserver("DestroyGuide");
			return null;
		}

		// An existing instance is returned as it is, without its Data being replaced, so a second
		// call with another type keeps the first type's text and buttons.
		if( mInstance == null )
		{
			GameObject prefab = AssetManager.LoadAtControls("DropForwardPopup");
			GameObject obj = Instantiate(prefab) as GameObject;
			mInstance = obj.GetComponent<DropForwardPopup>();

			mInstance.Data = type;
			mInstance.Open();
			mInstance.InvalidNow();
		}

		return mInstance;
	}

	public void Open()
	{
		PopupManager.AddPopup(gameObject, false, false);
	}
	
	public void Close()
	{
		PopupManager.RemovePopup(gameObject, true);
	}
}
