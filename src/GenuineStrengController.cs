/*
 * Builds a popup that levels one genuine by consuming other genuines, and hosts a child view that
 * raises the genuine's quality instead. Show creates or reuses the single instance, then sets its
 * data, open type and close handler and calls InvalidNow. CommitData lists every backup genuine
 * except the target, and CreateExp turns the checked entries into a preview of gained experience,
 * levels, attribute bonus and progress-bar widths. OnClickStreng sends the checked etids to
 * GenuineModel, and its "UpEnergyLevelResult" notification replaces mData and refreshes the same
 * way. The quality view and two item renderers below draw the before and after items and the
 * material cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.UI;

public class GenuineStrengController : UIAutoCommitBehaviour
{
	/// <summary>
	/// Single shared popup instance; Show creates a new one only while this is null.
	/// </summary>
	private static GenuineStrengController mInstance = null;

	public UITexture background;
	public UIWidget container;

	public Transform genuineContent;

	private UIPanel mPnlGernuine;

	public UILabel lblName;
	public UILabel lblType;
	public UILabel lblExp;
	public UILabel lblLevel;
	public UILabel lblExpTittle;

	private UIButton mBtnClose;
	private UIButton mBtnCancel;
	private UIButton mBtnAuto;
	private UIButton mBtnStreng;

	public UIGrid pnlGrid;
	public UISprite[] star;
	public UIPanel expPnl;

	private UIListLayoutTiled mGernuineContent;
	private ListCollection mGenuineCollection;
	private GenuineModel mGenuineModel;

	private UILabel mLblExp;
	private UISprite mProgressBg;

	private UISprite mProgress;
	private UISprite mProgressMore;

	private GenuineValue mData;

	private string mStrStreng;

	private UILabel mAddLv;    //升级
	private UILabel mAddAttrl;

	private GenuineItemRenderer mGenuine;

	private List<GenuineValue> mGenuines;

	private GlobalModel mGlobalModel;

	private UISprite mEffects;
	private UISpriteAnimation mEffect;

	private CloseEventHandler mCloseHandler;

	/// <summary>
	/// Resting Y of the list panel, recorded in Start; after each level-up result SpringPanel
	/// scrolls the list back to it.
	/// </summary>
	private float mPosY;

	/// <summary>
	/// Levels the current selection would add, recomputed by CreateExp; OnCheckGenuine reads it to
	/// refuse new checks once the level limit would be reached.
	/// </summary>
	private int mLvNum;

	private UIToggle mToggleStrength;
	private UIToggle mToggleSuccinct;

	private GenuineSuccintController mGenuineSuccintController;

	/// <summary>
	/// Set by Show right after instantiation, so Start can read it; 2 opens on the quality tab
	/// instead of the level tab.
	/// </summary>
	private int mOpenType;

	/// <summary>
	/// Lays every section out from the screen height. With a height of 1280 the top bar sits at
	/// 590, the buttons at -590 and the list panel at 180, with a clip height of 690.
	/// </summary>
	protected override void Start()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		int height = (int)Config.RealHeight;
		background.transform.localPosition = Vector3.zero;

		Transform topTransform = UnityHelper.Get<Transform>(transform, "Top");
		topTransform.localPosition = new Vector3(0, height / 2 - 50, 0);

		Transform buttonTransform = UnityHelper.Get<Transform>(transform, "Button");
		buttonTransform.localPosition = new Vector3(0, -height / 2 + 50);

		Transform linePnlTransform = UnityHelper.Get<Transform>(transform, "LinePnl");
		linePnlTransform.localPosition = new Vector3(0, height / 2 - 455 - 28);
		UnityHelper.GetSprite(linePnlTransform, "Line2").transform.localPosition = new Vector3(0, 39 - (height - 460 - 100));

		Transform lineBottomTransform = UnityHelper.Get<Transform>(transform, "LineBottom");
		lineBottomTransform.localPosition = new Vector3(0, -height / 2 + 115);

		GameObject genuineBody = UnityHelper.GetObject(transform, "GenuineContent/GenuineBody");

		GameObject prefab = AssetManager.LoadAtModule("GenuinesItemRenderer", "Genuine");
		GameObject obj = Instantiate(prefab) as GameObject;
		obj.transform.parent = genuineBody.transform;
		obj.transform.localPosition = new Vector3(-50, 47, 0);
		obj.transform.localScale = Vector3.one;
		mGenuine = obj.GetComponent<GenuineItemRenderer>();
		mGenuine.lblName.gameObject.SetActive(false);
		// A zero-size collider keeps the preview of the target item from receiving clicks.
		mGenuine.GetComponent<BoxCollider>().size = Vector2.zero;

		genuineContent.localPosition = new Vector3(0, topTransform.localPosition.y - 130);

		mPnlGernuine = UnityHelper.Get<UIPanel>(transform, "GenuineList");
		Vector4 clipRegion = mPnlGernuine.baseClipRegion;
		// Clip height is the height left after the fixed header and footer sizes; setting y to
		// minus half of it makes the clip area hang downward from the panel origin.
		clipRegion.w = height - 460 - 100 - 30;
		clipRegion.y = -clipRegion.w / 2;
		mPnlGernuine.baseClipRegion = clipRegion;

		mPnlGernuine.transform.localPosition = new Vector3(0, height / 2 - 460);
		mPosY = mPnlGernuine.transform.localPosition.y;
		container.height = (int)clipRegion.w;

		UISprite bg = UnityHelper.GetSprite(transform, "Bg");
		bg.height = (int)clipRegion.w + 50;
		bg.transform.localPosition = mPnlGernuine.transform.localPosition;

		mGernuineContent = mPnlGernuine.GetComponentInChildren<UIListLayoutTiled>();
		mGernuineContent.ItemRenderer = AssetManager.LoadAtModule("GenuinesItemRenderer", "Genuine");
		
		// Every list item event goes to OnCheckGenuine, which only acts on "check".
		mGernuineContent.EventHandler = OnCheckGenuine;

		mLblExp = expPnl.GetComponentInChildren<UILabel>();
		mProgressBg = UnityHelper.GetSprite(transform, "GenuineContent/ExpPnl/ProgressBg");
		mProgress = UnityHelper.GetSprite(mProgressBg, "Progress");
		mProgressMore = UnityHelper.GetSprite(mProgressBg, "ProgressMore");

        mBtnClose = UnityHelper.GetButton(topTransform, "Back");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);
		mBtnStreng = UnityHelper.GetButton(buttonTransform, "BtnOk");
		EventDelegate.Add(mBtnStreng.onClick, OnClickStreng);
		mBtnCancel = UnityHelper.GetButton(buttonTransform, "BtnCancel");
		EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);
		mBtnAuto = UnityHelper.GetButton(buttonTransform, "BtnAuto");
		EventDelegate.Add(mBtnAuto.onClick, OnClickAuto);

		mGenuineModel = ModelManager.GetModel<GenuineModel>();
		mGenuineModel.AddObserver("UpEnergyLevelResult", OnUpEnergyLevelResult);

		mAddLv = UnityHelper.GetLabel(lblLevel, "Label");
		mAddLv.gameObject.SetActive(false);
		mAddAttrl = UnityHelper.GetLabel(lblExp, "Label");
		mAddAttrl.gameObject.SetActive(false);

		mGenuines = new List<GenuineValue>();
		mEffects = UnityHelper.GetSprite(genuineBody,"Sprite");
		mEffect = mEffects.GetComponent<UISpriteAnimation>();

		UISprite bg2 = UnityHelper.GetSprite(transform, "ListBg");
		bg2.height = (int)(clipRegion.w);
		bg2.transform.localPosition = new Vector3(0, height / 2 - 460);

		mGenuineCollection = new ListCollection();
		mToggleStrength = UnityHelper.Get<UIToggle>(transform, "Top/ToggleStreng");
		mToggleSuccinct = UnityHelper.Get<UIToggle>(transform, "Top/ToggleSuccinct");
		EventDelegate.Add(mToggleStrength.onChange, OnChangeToggle);
		EventDelegate.Add(mToggleSuccinct.onChange, OnChangeToggle);

		GameObject go = AssetManager.LoadAtModule("GenuineSuccinctView", "Genuine");
		// The quality view is created hidden and only shown by OnChangeToggle; any event from its
		// handler closes the whole popup.
		mGenuineSuccintController = NGUITools.AddChild(gameObject, go).GetComponent<GenuineSuccintController>();
		mGenuineSuccintController.transform.localPosition = Vector3.zero;
		mGenuineSuccintController.transform.localScale = Vector3.one;
		mGenuineSuccintController.gameObject.SetActive(false);
		mGenuineSuccintController.Handler = delegate (string type, System.Object data)
		{
			OnClickClose();
		};

		// Changing the toggles here fires their onChange delegates, so OnChangeToggle runs and
		// opens the quality view.
		if (mOpenType == 2)
		{
			mToggleStrength.value = false;
			mToggleSuccinct.value = true;
		}
		base.Start();
	}

	/// <summary>
	/// The guard skips cleanup when Start never ran; otherwise it detaches the model observer and
	/// any pending effect timer.
	/// </summary>
	void OnDestroy()
	{
		if (mGenuineModel != null)
		{
			mGenuineModel.RemoveObserver("UpEnergyLevelResult", OnUpEnergyLevelResult);
			mGenuineModel = null;
			UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
		}
	}

	/// <summary>
	/// Offers every backup genuine except the target to the star-picking window, whose result comes
	/// back through OnCheckGenuineAuto.
	/// </summary>
	private void OnClickAuto()
	{
		AudioManager.GetInstance().PlaySound("normal_button");

		ListCollection gens = new ListCollection();
		for (int i = 0; i < mGenuines.Count; i++)
		{
			if (mData.etid != mGenuines[i].etid)
			{
				gens.Add(mGenuines[i]);
			}
		}
		StarToSellWin.Show(gens, "按星級選擇", null,OnCheckGenuineAuto);

	}

	/// <summary>
	/// Pushes each returned genuine that is also in the displayed list back into the list renderer,
	/// then recomputes the preview. This method does not change any check flag itself, and the
	/// nested loop costs list size times result size.
	/// </summary>
	private void OnCheckGenuineAuto(object data)
	{
		ListCollection gens = (ListCollection)data;

		List<GenuineValue> tmpGens = new List<GenuineValue>();
		foreach (GenuineValue t in gens)
		{
			tmpGens.Add(t);
		}
		//遍历
		for (int i = mGenuineCollection.Count, j = 0; j < i; j++)
		{
			GenuineValue gen = (GenuineValue)mGenuineCollection[j];
			for (int k = 0; k < tmpGens.Count; k++)
			{
				if (tmpGens[k].etid == gen.etid)
				{
					mGernuineContent.DataProvider.UpdateItem(tmpGens[k]);
				}
			}
		}
		CreateExp();
	}

	private void OnClickCancel()
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		mStrStreng = string.Empty;
		// Resets every entry to the same unchecked state CommitData gives it, then refreshes the
		// preview so the gain shows zero.
		for (int i = mGenuineCollection.Count, j = 0; j < i; j++)
		{
			GenuineValue gen = (GenuineValue)mGenuineCollection[j];
			gen.check = false;
			gen.item_type = 1;
			mGernuineContent.DataProvider.UpdateItem(gen);
		}
		CreateExp();
	}

	public CloseEventHandler CloseHandler
	{
		set
		{
			mCloseHandler = value;
		}
	}

	/// <summary>
	/// Joins the etids of checked entries, each followed by a comma; checking 11 and 25 gives
	/// "11,25,". With nothing checked it shows an alert and sends no request.
	/// </summary>
	private void OnClickStreng()
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		mStrStreng = string.Empty;

		if (mGenuineCollection != null && mGenuineCollection.Count > 0)
		{
			for (int i = 0; i < mGenuineCollection.Count; i++)
			{
				if ((mGenuineCollection[i] as GenuineValue).check)
				{
					mStrStreng += (mGenuineCollection[i] as GenuineValue).etid + ",";
				}
			}
		}

		ASObject para = new ASObject();
		para["etid"] = mData.etid;
		para["istr"] = mStrStreng;

		if (mStrStreng == string.Empty)
		{
			Alert.Show("請選擇要消耗的真氣", string.Empty);
		}
		else
		{
			mGenuineModel.DoUpEnergyLevelRequest(para);
		}

	}

	/// <summary>
	/// With a close handler set, it reports 1 to that handler and removes the popup. Otherwise it
	/// clears the text, removes the popup, shows the "Genuine" module and sets the model's OpenType
	/// to 2.
	/// </summary>
	private void OnClickClose()
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		if (mCloseHandler != null)
		{
			uint data = 1;
			mCloseHandler(data);
			PopupManager.RemovePopup(gameObject);
			return;
		}
		mStrStreng = string.Empty;
		mLblExp.text = string.Empty;
		PopupManager.RemovePopup(gameObject);
		ModuleManager.Show("Genuine");
		mGenuineModel.OpenType = 2;
	}

	/// <summary>
	/// Toggles one entry's check flag. Checked entries can always be unchecked. An unchecked entry
	/// is checked only while the target level plus mLvNum is below level_limit: with limit 10,
	/// level 8 and two pending levels, the click leaves it unchecked.
	/// </summary>
	private void OnCheckGenuine(string type, System.Object data)
	{
		if (type == "check")
		{
			GenuineValue gen = (GenuineValue)data;
			int count = mGenuineCollection.Count;
			XmlZhenqi zhenqiData = XmlModel.Get<XmlZhenqi>(mData.item_id);
			// Once the target is already at its limit, clicks on unchecked entries are ignored
			// entirely.
			if (!gen.check && mData.level >= zhenqiData.level_limit)
			{
				return;
			}
			for (int i = 0; i < count; i++)
			{
				GenuineValue g = (GenuineValue)mGenuineCollection[i];
				if (gen.etid == g.etid)
				{
					if (!gen.check && (mData.level + mLvNum <zhenqiData.level_limit))
					{
						gen.check = true;
					}
					else
					{
						gen.check = false;
					}
					mGernuineContent.DataProvider.UpdateItem(gen);
				}
			}
			CreateExp();
		}
	}

	/// <summary>
	/// Rebuilds the preview from the checked entries. The target's levelup table is a '|'-separated
	/// list whose entries hold the needed experience in comma field 1, indexed by level; for
	/// "0,100|1,250|2,400" at level 1, lvExp is 250.
	/// </summary>
	private void CreateExp()
	{
		int exp = 0;
		int lvExp = 0;
		mLvNum = 0;
		int attlValue = 0;
		int proWidth = 0;
		int proMoreWidth = 0;

		XmlZhenqi zhenqiData = XmlModel.Get<XmlZhenqi>(mData.item_id);
		lvExp = int.Parse(XmlModel.Get<XmlZhenqiLevelup>(zhenqiData.levelup_id).upgrade_exp.Split('|')[mData.level].Split(',')[1]);

		// The preview block sits inside this loop, so mLvNum is recomputed after each entry and
		// later entries see the levels gained from earlier ones.
		for (int i = 0; i < mGenuineCollection.Count; i++)
		{
			GenuineValue val = (GenuineValue)mGenuineCollection[i];
			XmlZhenqi temp = XmlModel.Get<XmlZhenqi>(val.item_id);
			if (val.check)
			{
				int tmpExp = 0;
				// A fed genuine above level 1 also yields the upgrade costs of its own levels 0 to
				// level-1; level 3 on a table of 100, 250 and 400 adds 750.
				for (int j = 0; j < val.level; j++)
				{
					if (temp.levelup_id != 0 && val.level > 1)
					{
						tmpExp += int.Parse(XmlModel.Get<XmlZhenqiLevelup>(temp.levelup_id).upgrade_exp.Split('|')[j].Split(',')[1]);
					}
				}

				//经验值累加并取消选中满级真气
				if (mData.level + mLvNum >= zhenqiData.level_limit)
				{
					val.check = false;
					if (mGernuineContent.DataProvider.Contains(val))
					{
						mGernuineContent.DataProvider.UpdateItem(val);
					}
				}
				else
				{
					exp += XmlModel.Get<XmlZhenqi>(val.item_id).value_exp + tmpExp + val.exp;
				}
			}

			if (mData.level < XmlModel.Get<XmlZhenqi>(mData.item_id).level_limit)
			{
				mLblExp.text = (mData.exp + exp).ToString() + "/" + lvExp.ToString();
				// Surplus over the current level's cost. With 50 held, 300 added and costs of 250
				// then 400, the surplus is 100, so the first step gives one level and the second
				// step leaves -300, for a total of +1.
				int dataExp = mData.exp + exp - lvExp; //最终值

				string[] zhenqiExp = XmlModel.Get<XmlZhenqiLevelup>(zhenqiData.levelup_id).upgrade_exp.Split('|');
				for (int j = 0; j < zhenqiExp.Length; j++)
				{
					if (mData.level + j < zhenqiExp.Length)
					{

						if (j > 0)
						{
							dataExp -= int.Parse(zhenqiExp[mData.level + j].Split(',')[1]);
						}
						// The condition reduces to j >= mLvNum, so each step adds at most one
						// level and mLvNum never counts a step twice across repeated passes.
						if (dataExp >= 0 && mData.level + j >= mData.level + mLvNum)
						{
							mLvNum++;
						}
					}
				}

				// Widths scale by experience over lvExp using integer division, capped at the
				// background width; with width 300, 50 held and 350 projected against 250, the
				// bars are 60 and 300.
				proWidth = System.Math.Min(mProgressBg.width, (mProgressBg.width * mData.exp / lvExp));
				proMoreWidth = System.Math.Min(mProgressBg.width, (mProgressBg.width * (mData.exp + exp) / lvExp));
				mProgress.width = proWidth;
				mProgressMore.width = proMoreWidth;
			}
			else
			{
				mLblExp.text = "Max";
				mProgressMore.width = 0;
				mProgress.width = mProgressBg.width;
			}
		}
		
		// With an empty list the loop body never runs, so the same preview is drawn here with zero
		// added experience.
		if (mGenuineCollection.Count == 0)
		{
			if (mData.level < XmlModel.Get<XmlZhenqi>(mData.item_id).level_limit)
			{
				mLblExp.text = (mData.exp + exp).ToString() + "/" + lvExp.ToString();
				int dataExp = mData.exp + exp - lvExp; //最终值

				string[] zhenqiExp = XmlModel.Get<XmlZhenqiLevelup>(zhenqiData.levelup_id).upgrade_exp.Split('|');
				for (int j = 0; j < zhenqiExp.Length; j++)
				{
					if (mData.level + j < zhenqiExp.Length)
					{

						if (j > 0)
						{
							dataExp -= int.Parse(zhenqiExp[mData.level + j].Split(',')[1]);
						}
						if (dataExp >= 0 && mData.level + j >= mData.level + mLvNum)
						{
							mLvNum++;
						}
					}
				}

				proWidth = System.Math.Min(mProgressBg.width, (mProgressBg.width * mData.exp / lvExp));
				proMoreWidth = System.Math.Min(mProgressBg.width, (mProgressBg.width * (mData.exp + exp) / lvExp));
				mProgress.width = proWidth;
				mProgressMore.width = proMoreWidth;
			}
			else
			{
				mLblExp.text = "Max";
				mProgressMore.width = 0;
				mProgress.width = mProgressBg.width;
			}
		}

		// Bonus is the attribute at the projected level minus the attribute at the current level,
		// so it is 0 when no level is gained.
		attlValue = GenuineAlert.SetBaseAttrlNum(zhenqiData.base_attrl, mData.level + mLvNum) - GenuineAlert.SetBaseAttrlNum(zhenqiData.base_attrl, mData.level);
		mAddLv.text = "+" + mLvNum.ToString();
		mAddLv.MakePixelPerfect();
		mAddLv.transform.localPosition = new Vector3(lblLevel.width + 15, 0);
		mAddLv.gameObject.SetActive(mLvNum > 0 ? true : false);

		mAddAttrl.text = "+" + attlValue.ToString();
		mAddAttrl.MakePixelPerfect();
		mAddAttrl.transform.localPosition = new Vector3(lblExp.width + 15, 0);
		mAddAttrl.gameObject.SetActive(attlValue > 0 ? true : false);

		// Zero-width bars are hidden rather than drawn at zero width.
		if (proWidth == 0)
		{
			mProgress.gameObject.SetActive(false);
		}
		else
		{
			mProgress.gameObject.SetActive(true);
		}
		if (proMoreWidth == 0)
		{
			mProgressMore.gameObject.SetActive(false);
		}
		else
		{
			mProgressMore.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Does nothing until Data is set. Copies and sorts the backup genuines, then lists all except
	/// the target, each reset to unchecked; for one specific target item_id the list stays empty.
	/// </summary>
	protected override void CommitData()
	{
		if (mData != null)
		{
			XmlZhenqi zhenqiData = XmlModel.Get<XmlZhenqi>(mData.item_id);

			mGenuines.Clear();
			foreach (GenuineValue gen in mGlobalModel.GetBackupGenuines())
			{
				mGenuines.Add(gen);
			}
			mGenuines.Sort(GenuineStrengValueComparer.Instance);
			mGenuineCollection.Clear();
			for (int i = 0; i < mGenuines.Count; i++)
			{
				if (mData.etid != mGenuines[i].etid && mData.item_id != 71086)
				{
					mGenuines[i].item_type = 1;
					mGenuines[i].check = false;
					mGenuineCollection.Add(mGenuines[i]);
				}
			}

			mGernuineContent.DataProvider = mGenuineCollection;
			mGenuine.Data = mData;
			// Hides all six stars, then shows one per quality point, so star needs at least six
			// sprites and quality must not exceed six.
			for (int i = 0; i < 6; i++)
			{
				star[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < zhenqiData.quality; i++)
			{
				star[i].gameObject.SetActive(true);
			}
			pnlGrid.repositionNow = true;
			
			lblName.text = zhenqiData.name;
			lblName.color = ColorConfig.GetColor(zhenqiData.quality);
			lblName.MakePixelPerfect();
			lblLevel.text = "lv." + mData.level.ToString();
			lblLevel.MakePixelPerfect();
			lblExp.text = GenuineAlert.SetBaseAttrl(zhenqiData.base_attrl, mData.level);
			lblExp.MakePixelPerfect();
			lblType.text = zhenqiData.minor_display + "型";
			lblExpTittle.text = zhenqiData.minor_display + "：";
			// minor_type 6 replaces the type text and 8 replaces the title; any other type keeps
			// the minor_display texts.
			switch (zhenqiData.minor_type)
			{
				case 6:
					lblType.text = "元素型";
					break;
				case 8:
					lblExpTittle.text = "用於兌換";
					break;
				default:
					break;
			}
			lblType.MakePixelPerfect();
			lblExpTittle.MakePixelPerfect();

			CreateExp();
		}
	}

	public GenuineValue Data
	{
		set
		{
			mData = value;
		}
	}

	/// <summary>
	/// The first call shows the "Main" module, instantiates the prefab and registers it as a popup.
	/// Every call, the first included, then assigns data, open type and close handler, so passing
	/// null clears an earlier handler.
	/// </summary>
	public static void Show(GenuineValue value, CloseEventHandler closeHandler = null, int type = 1)
	{
		if (mInstance == null)
		{
			ModuleManager.Show("Main");
			GameObject prefab = AssetManager.LoadAtModule("GenuineStreng", "Genuine");
			GameObject obj = Instantiate(prefab) as GameObject;
			mInstance = obj.GetComponent<GenuineStrengController>();
			mInstance.Open();
		}
		mInstance.Data = value;
		mInstance.mOpenType = type;
		mInstance.InvalidNow();
		mInstance.CloseHandler = closeHandler;
	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.OnClickClose();
		}
	}

	public void Open()
	{
		PopupManager.AddPopup(gameObject);
	}

	/// <summary>
	/// A result with "up" equal to 1 plays the level-up effect; every result replaces the target
	/// with the returned genuine and springs the list back to its resting position.
	/// </summary>
	private void OnUpEnergyLevelResult(System.Object data)
	{
		ASObject e = (ASObject)data;
		int up = (int)e["up"];
		if (up == 1)
		{
			mEffects.gameObject.SetActive(true);
			mEffect.Play();

			// Effect duration comes from the frame rate: 30 frames per second gives 2.2 seconds.
			// The handler is removed before it is added, so repeated results keep only one pending
			// timer.
			float time = (mEffect.framesPerSecond * 0.1f) - 0.8f;
			UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
			UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, time);
		}
		UpdataGenuine((GenuineValue)e["result"]);
		SpringPanel.Begin(mPnlGernuine.gameObject, new Vector3(0, mPosY), 8f);
	}

	/// <summary>
	/// Hides and rewinds the effect and unregisters itself, but only while the animation still
	/// reports that it is playing.
	/// </summary>
	private void OnEffectFinish()
	{
		if (mEffect.isPlaying)
		{
			mEffects.gameObject.SetActive(false);
			mEffect.ResetToBeginning();
			UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
		}
	}

	/// <summary>
	/// Replaces the target and calls InvalidNow for a refresh, the same way Show does.
	/// </summary>
	public void UpdataGenuine(GenuineValue val)
	{
		mData = val;
		InvalidNow();
	}

	/// <summary>
	/// The level tab hides the quality view. The quality tab opens it only when quality_up is
	/// positive; otherwise it shows an alert and switches back to the level tab.
	/// </summary>
	private void OnChangeToggle()
	{
		if (mToggleStrength.value)
		{
			if (mGenuineSuccintController != null)
			{
				mGenuineSuccintController.gameObject.SetActive(false);
			}
		}
		else if (mToggleSuccinct.value)
		{
			XmlZhenqi data = XmlModel.Get<XmlZhenqi>(mData.item_id);
			if (data.quality_up > 0)
			{
				if (mGenuineSuccintController != null)
				{
					mGenuineSuccintController.gameObject.SetActive(true);
					mGenuineSuccintController.Data = mData;
				}
			}
			else
			{
				LabelAlert.Show("該真氣無法進階");
				mToggleStrength.value = true;
				mToggleSuccinct.value = false;
			}
		}
	}
}

/// <summary>
/// Shows the current genuine beside its next-quality form, the material and silver cost and the
/// level condition, and requests the quality upgrade on confirm.
/// </summary>
public class GenuineSuccintController : UIAutoCommitBehaviour
{
	private GameObject mGoBottom;
	private GameObject mGoCenter;

	private UIGenuineSuccintItemRenderer mNowItem;
	private UIGenuineSuccintItemRenderer mNewItem;

	private UIGenuineSuccintMaterialItemRenderer mItemMaterial;

	private UILabel mLblNowSliver;
	private UILabel mLblNeedSliver;
	private UILabel mLblNowSliverTitle;
	private UILabel mLblNeedSliverTitle;
	private UILabel mLblCondition;



	private GenuineValue mData;
	/// <summary>
	/// Set at the end of Start; until then the Data setter only stores the value, and Start applies
	/// it.
	/// </summary>
	private bool mIsInit = false;

	private GenuineModel mModel;
	private GlobalModel mGlobalModel;

	/// <summary>
	/// Receives "OnClickCancel" and "OnClickView"; the level popup uses it to close itself.
	/// </summary>
	private TypeEventHandler mHandler;

	private int mNeedSilver;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<GenuineModel>();
		mModel.AddObserver("OnUpEnergyQulitySucceed", OnUpEnergyQulitySucceed);
		mGlobalModel = ModelManager.GetModel<GlobalModel>();

		mGoBottom = UnityHelper.GetObject(transform, "Bottom");
		mGoCenter = UnityHelper.GetObject(transform, "Center");
		mNowItem = UnityHelper.Get<UIGenuineSuccintItemRenderer>(transform, "Top/NowGenuine");
		mNewItem = UnityHelper.Get<UIGenuineSuccintItemRenderer>(transform, "Top/NewGenuine");
		mItemMaterial = UnityHelper.Get<UIGenuineSuccintMaterialItemRenderer>(mGoCenter, "Item");
		mLblNowSliver = UnityHelper.GetLabel(mGoCenter, "SliverHas");
		mLblNeedSliver = UnityHelper.GetLabel(mGoCenter, "SliverNeed");
		mLblNowSliverTitle= UnityHelper.GetLabel(mLblNowSliver, "Label");
		mLblNeedSliverTitle = UnityHelper.GetLabel(mLblNeedSliver, "Label");
		mLblNowSliverTitle.text = "擁有: ";
		mLblNeedSliverTitle.text = "需要: ";
		mLblCondition = UnityHelper.GetLabel(mGoCenter, "Condition");

		EventDelegate.Add(UnityHelper.GetButton(mGoBottom, "Confirm").onClick, OnClickConfirm);
		EventDelegate.Add(UnityHelper.GetButton(mGoBottom, "Cancel").onClick, OnClickCancel);

		GameObject go = UnityHelper.GetObject(transform, "Top");
		SubUserInfoController.Show(go.transform, 60, 383, SubUserInfoType.Normal);

		mIsInit = true;
		if (mData != null)
		{
			CommitData();
		}
		base.Start();
	}

	void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("OnUpEnergyQulitySucceed", OnUpEnergyQulitySucceed);
		}
	}

	/// <summary>
	/// The preview of the upgraded item reuses the current level with item_id set to quality_up.
	/// Each '|'-separated cost entry has three comma fields; one specific id in field 1 marks the
	/// material item, and any other entry is a silver cost taken from field 2. When several silver
	/// entries exist, the last one sets mNeedSilver.
	/// </summary>
	protected override void CommitData()
	{
		mNowItem.Data = mData;
		XmlZhenqi zhenqiData = XmlModel.Get<XmlZhenqi>(mData.item_id);

		GenuineValue newData = new GenuineValue();
		newData.item_id = zhenqiData.quality_up;
		newData.level = mData.level;
		mNewItem.Data = newData;

		string[] cost = zhenqiData.quality_cost.Split('|');
		for (int i = 0; i < cost.Length; i++)
		{
			string[] itemCost = cost[i].Split(',');
			if(int.Parse(itemCost[1]) == 12133)
			{
				ResourceNumValue itemMaterialData = new ResourceNumValue();

				ResourceValue itemData = new ResourceValue();
				itemData.ctype = "item_consume";
				itemData.bid = int.Parse(itemCost[0]);
				itemData.id = int.Parse(itemCost[1]);
				itemData.num = int.Parse(itemCost[2]);
				itemMaterialData.info = itemData;
				itemMaterialData.num = mGlobalModel.GetDirectByID(12133) == null ? 0 : mGlobalModel.GetDirectByID(12133).num;
				mItemMaterial.Data = itemMaterialData;
            }
			else
			{
				mLblNowSliver.text = (mGlobalModel.User.silver >= int.Parse(itemCost[2]) ? ColorConfig.GreenString : ColorConfig.RedString) + mGlobalModel.User.silver.ToString();
				mLblNeedSliver.text = itemCost[2];
				mNeedSilver = int.Parse(itemCost[2]);
			}
		}

		// The condition text turns green once the level reaches quality_lv.
		mLblCondition.text = (mData.level >= zhenqiData.quality_lv ? ColorConfig.GreenString : ColorConfig.RedString) + "需要真氣等級達到" + zhenqiData.quality_lv + "級";


		base.CommitData();
	}

	/// <summary>
	/// Swaps the stored genuine by removing it by etid, re-adding it and updating it with the
	/// returned value. If the genuine is on a hero (hpos above 0), that hero's attribute cache is
	/// cleared, and the result alert's view event is forwarded to the handler.
	/// </summary>
	private void OnUpEnergyQulitySucceed(System.Object data)
	{
		GenuineValue value = data as GenuineValue;
		mGlobalModel.RemoveGenuine(mData.etid);
		mGlobalModel.AddGenuine(mData);
		mGlobalModel.UpdateGenuine(value);
		if (value.hpos > 0)
		{
			HeroValue hero = mGlobalModel.GetHeroByHPos(value.hpos);
			if (hero != null)
			{
				HeroHelper.InvalidateAttributeCache(hero.htid);
			}
		}

		value.shop = 1;
		GenuineAlert.Show(value, delegate(string eventType, System.Object eventData)
		{
			if (mHandler != null)
			{
				mHandler("OnClickView", eventData);
			}
		}, "關閉", "關閉", false, "");
	}

	/// <summary>
	/// Compares only silver against mNeedSilver before sending the request; a shortage opens the
	/// silver item alert instead.
	/// </summary>
	private void OnClickConfirm()
	{
		if (mNeedSilver > GlobalModel.GetUser().silver)
		{
			ItemAlert.Show(ItemAlert.SILVER);
			return;
		}
		mModel.DoUpEnergyQuality(mData.etid);
	}

	private void OnClickCancel()
	{
		if (mHandler != null)
		{
			mHandler("OnClickCancel", null);
		}
	}

	/// <summary>
	/// Before Start this only stores the value; after Start each assignment redraws at once.
	/// </summary>
	public GenuineValue Data
	{
		get
		{
			return mData;
		}
		set
		{
			mData = value;
			if (mIsInit)
			{
				CommitData();
			}
		}
	}

	public TypeEventHandler Handler
	{
		get
		{
			return mHandler;
		}
		set
		{
			mHandler = value;
		}
	}
}

public class UIGenuineSuccintItemRenderer : UIItemRenderer
{
	private GenuineItemRenderer mItem;
	private UISprite[] mSprStars;
	private UILabel mLblAttribute;

	protected override void Start()
	{
		mItem = UnityHelper.Get<GenuineItemRenderer>(transform, "GenuinesItemRenderer");
		mSprStars = UnityHelper.GetObject(transform, "Panel").GetComponentsInChildren<UISprite>();
		mLblAttribute = UnityHelper.GetLabel(transform, "Attribute");
		base.Start();
	}

	/// <summary>
	/// Sets shop to 1 on the passed genuine itself before showing it, then shows one star per
	/// quality point out of six.
	/// </summary>
	protected override void CommitData()
	{
		GenuineValue data = mData as GenuineValue;
		data.shop = 1;
		mItem.Data = data;
		XmlZhenqi zhenqiData = XmlModel.Get<XmlZhenqi>(data.item_id);
		mLblAttribute.text = ColorConfig.YellowString + zhenqiData.minor_display+"：[-]" + SetBaseAttrl(zhenqiData.base_attrl, data.level);
		for (int i = 0; i < 6; i++)
		{
			mSprStars[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < zhenqiData.quality; i++)
		{
			mSprStars[i].gameObject.SetActive(true);
		}
		base.CommitData();
	}


	/// <summary>
	/// Parses "name:base,name:step" and returns base plus step times (level - 1) with a plus sign;
	/// "a:100,b:20" at level 3 gives "+140", and an empty string gives an empty result.
	/// </summary>
	public static string SetBaseAttrl(string str, int level)
	{
		if (str == string.Empty)
		{
			return string.Empty;
		}
		string[] baseStr = str.Split(',');
		string[] totalAttlr = baseStr[0].Split(':');
		string[] increase = baseStr[1].Split(':');

		int val = int.Parse(totalAttlr[1]) + int.Parse(increase[1]) * (level - 1);
		return "+" + val;
	}
}

public class UIGenuineSuccintMaterialItemRenderer : UIItemRenderer
{
	private UIGoodsItemRenderer mItem;
	private UILabel mLblNum;

	/// <summary>
	/// Builds a goods item inside this renderer, centres its name below it and hides its own count
	/// by alpha, so this renderer's label shows the count instead.
	/// </summary>
	protected override void Start()
	{
		GameObject itemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject obj = Instantiate(itemRenderer) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;

		mItem = obj.GetComponent<UIGoodsItemRenderer>();
		mItem.eventHandler = eventHandler;
		UILabel name = UnityHelper.GetLabel(mItem, "Name");
		name.gameObject.SetActive(true);
		name.pivot = UIWidget.Pivot.Center;
		name.gameObject.transform.localPosition = new Vector3(0, -60f);
		UILabel numberCount = UnityHelper.GetLabel(mItem, "Number");
		numberCount.alpha = 0;

		mLblNum = UnityHelper.GetLabel(transform, "Number");

		base.Start();
	}

	protected override void CommitData()
	{
		ResourceNumValue data = mData as ResourceNumValue;
		mItem.Data = data.info.ToValue();
		// Shows held over needed, green once held meets or exceeds the requirement and red
		// otherwise.
		mLblNum.text = data.num >= data.info.num ? ColorConfig.GreenString + data.num + "/" + data.info.num : ColorConfig.RedString + data.num + "/" + data.info.num;
		base.CommitData();
	}
}
