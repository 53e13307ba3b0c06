/*
 * Shows a popup for one genuine item with its name, level, attribute text, quality stars and a row
 * of buttons. Show instantiates it under the first UIRoot, stores the labels, strengthen flag,
 * handler and data, then calls InvalidNow. CommitData fills the view from the item's XmlZhenqi
 * row, picks a button mode and rebuilds the button row through CreatBtn. Each button renderer
 * reports back to OnClickButton, which passes the button's type and the item to the close handler
 * and destroys the popup, as the close button does. The static helpers turn a
 * "key:base,key:growth" attribute string into a per-level value.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenuineAlert : UIAutoCommitBehaviour
{
	/// <summary>
	/// Embedded item renderer created in Start and placed beside the text; CommitData hands it
	/// mData.
	/// </summary>
	private GenuineItemRenderer mGenuine;
	private GenuineValue mData;
	/// <summary>
	/// Button mode: YES builds the close and upgrade pair, NO builds the close button alone, and
	/// MORE builds those two plus one button per extra label.
	/// </summary>
	private string mFlags = "yes";
	private TypeEventHandler mCloseHandler;
	private string mLabelYes = "升級";
	private string mLabelNo = "關閉";
	/// <summary>
	/// Extra button labels separated by '|'; any non-empty value switches the alert to MORE mode.
	/// </summary>
	private string mLabelMore = string.Empty;
	public const string YES = "yes";
	public const string NO = "no";
	public const string MORE = "more";
	
	public UISprite uiBackground;
	public UIButton uiClose;
	public UILabel lblName;
	public UILabel lblType;
	public UILabel lblExp;
	public UILabel lblLevel;
	public UILabel lblExpTittle;
	public UIGrid pnlGrid;
	public UISprite[] star;	
	bool mIsStrengthen;
	UIGrid mGrid;
	/// <summary>
	/// Button objects made by CreatBtn, kept so the next commit can destroy them before it builds a
	/// new row.
	/// </summary>
	List<GameObject> mGameObj;
	/// <summary>
	/// Shared count of open alerts: raised in Start and lowered when the alert closes through
	/// either handler.
	/// </summary>
	static int mCount = 0;
	
	protected override void Start ()
	{
		GameObject GenuineBody = UnityHelper.GetObject(transform, "GenuineBody");
		GameObject prefab = AssetManager.LoadAtModule("GenuinesItemRenderer", "Genuine");
		GameObject gameObj = GameObject.Instantiate (prefab) as GameObject;
		
		UISprite box= UnityHelper.GetSprite(transform, "Box");
		// Stretches the box sprite to the screen height.
		box.height = (int)Config.RealHeight;
		
		gameObj.transform.parent = GenuineBody.transform;
		gameObj.transform.localPosition = new Vector3 (-50f, 47f, 0);
		gameObj.transform.localScale = Vector3.one;
		mGenuine = gameObj.GetComponent<GenuineItemRenderer> ();
		mGenuine.lblName.gameObject.SetActive(false);
		// A zero-size collider stops the embedded renderer from catching touches.
		mGenuine.GetComponent<BoxCollider> ().size = Vector2.zero;
		
		EventDelegate.Add (uiClose.onClick, OnClickClose);
		mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
		
		mCount ++;
		
		mGameObj = new List<GameObject>();
		
		UIButton selectQuestion = UnityHelper.GetButton(transform, "Question");
		EventDelegate.Add(selectQuestion.onClick, Question);
		
		base.Start();
	}


	
	private void OnClickClose()
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		if (mCloseHandler != null)
		{
			// The close button reports the fixed type "OnClickClose", while row buttons report
			// their own type string.
			mCloseHandler("OnClickClose", mData);
		}
		
		Destroy (gameObject);
		mCount --;

	}
	
	private void Question(){
		// Shows an Alert with the explain text of each XmlDropDec entry whose main_type is 12, one
		// alert per match.
		List<XmlDropDec> zhenqi = XmlModel.GetAll<XmlDropDec>();
		for(int i=0;i<zhenqi.Count;i++){
			if(zhenqi[i].main_type == 12){
				Alert.Show(zhenqi[i].explain, string.Empty, 1);
			}				
		}		
	}

	protected override void CommitData()
	{
		base.CommitData ();
		
		// mData must be set before the commit; its item_id picks the XmlZhenqi row that every
		// field below reads.
		XmlZhenqi xmlObj = XmlModel.Get<XmlZhenqi> (mData.item_id);
		
		lblName.text = xmlObj.name;
		lblName.color = ColorConfig.GetColor(xmlObj.quality);
		lblName.MakePixelPerfect ();
		
		lblLevel.text = "lv."+mData.level;
		lblLevel.MakePixelPerfect();
		
		lblExp.text = SetBaseAttrl(xmlObj.base_attrl, mData.level);
		lblExp.MakePixelPerfect ();
		
		lblType.text = xmlObj.minor_display + "型";
		lblExpTittle.text = xmlObj.minor_display + "：";
		
		// The mode starts from YES on each commit, and later checks override it in order:
		// minor_type 7 or a false strengthen flag gives NO, and a non-empty extra label string
		// gives MORE, which wins over both.
		mFlags = YES;
		
		switch(xmlObj.minor_type){
		case 6:
			lblType.text = "元素型";
			break;
		case 7:
			mFlags = NO;
			break;
		case 8:
			lblExpTittle.text = "用於兌換";
			break;
		}
		
		lblType.MakePixelPerfect ();
		lblExpTittle.MakePixelPerfect ();
		
		if (mIsStrengthen == false)
		{
			mFlags = NO;
		}
		
		if (mLabelMore != string.Empty)
		{
			mFlags = MORE;
		}
		
		
		mGenuine.Data = mData;
		
		// Hides all six star sprites, then shows the first quality of them, so quality 3 lights
		// stars 0 to 2.
		for(int i = 0; i < 6; i++)
		{
			star[i].gameObject.SetActive(false);
		}
		for(int j = 0; j < xmlObj.quality; j++)
		{
			star[j].gameObject.SetActive(true);
		}
		
		pnlGrid.repositionNow = true;
		
		
		/// 重置按鈕的佈局
		for(int i = 0; i < mGameObj.Count; i++)
		{
			Destroy(mGameObj[i].gameObject);
		}
		
		mGameObj.Clear();
		
		// Width 220 spaces the one- or two-button rows; MORE narrows it to 160 so the extra
		// buttons fit.
		mGrid.cellWidth = 220;
		if (mFlags == YES)
		{
			for(int i = 0; i < 2; i++)
			{
				CreatBtn(i);
			}
		}
		if (mFlags == NO)
		{
			CreatBtn(0);
		}
		
		if (mFlags == MORE)
		{
			// With lblMore "A|B" this makes four buttons: index 0 closes, 1 upgrades, and 2 and 3
			// carry A and B with the types more1 and more2.
			for(int i = 0; i < (2 + mLabelMore.Split ('|').Length); i++)
			{
				CreatBtn(i);
			}
			mGrid.cellWidth = 160;
		}
		
		mGrid.repositionNow = true;
		
	
		uiBackground.gameObject.SetActive (true);
		uiClose.gameObject.SetActive (true);
		mGenuine.gameObject.SetActive (true);
		
		
	}
	
	/// <summary>
	/// The index picks the button: 0 gets the close label and type no, 1 gets the upgrade label and
	/// type yes, and 2 or 3 gets the matching extra label and type more plus its 1-based position.
	/// </summary>
	private void CreatBtn(int i = 0)
	{
		GameObject prefab = AssetManager.LoadAtModule("GenuineAlertBtnItemRenderer", "Genuine");
		GameObject gameObj = GameObject.Instantiate (prefab) as GameObject;
		gameObj.transform.parent = mGrid.transform;
		gameObj.transform.localScale = Vector3.one;
		gameObj.transform.localPosition = Vector3.zero;
		GenuineAlertBtnItemRenderer item = gameObj.GetComponent<GenuineAlertBtnItemRenderer> ();

		ASObject tmp = new ASObject();
		
		if (i == 0)
		{
			tmp["name"] = mLabelNo;
			tmp["type"] = NO;
		}
		if (i == 1)
		{
			tmp["name"] = mLabelYes;
			tmp["type"] = YES;
		}
		if (i == 2)
		{
			tmp["name"] = mLabelMore.Split('|')[i - 2];
			tmp["type"] = MORE + (i - 2 + 1);
		}
		if (i == 3)
		{
			tmp["name"] = mLabelMore.Split('|')[i - 2];
			tmp["type"] = MORE + (i - 2 + 1);
		}
		item.Data = tmp;
		item.eventHandler = OnClickButton;

		
		mGameObj.Add(gameObj);
	}
	
	
	
	/// <summary>
	/// Passes the clicked button's type, together with the alert's item rather than the button's
	/// data, to the close handler, then destroys the alert.
	/// </summary>
	private void OnClickButton(string type, object data)
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		if (mCloseHandler != null)
		{
			mCloseHandler(type, mData);
		}
		
		Destroy (gameObject);
		mCount --;

	}
	
	/// <summary>
	/// Parses "key:base,key:growth" and returns the value at a level as display text. For base 100
	/// and growth 20 at level 3, basenum is 100+20*2=140; num_type 1 gives "+140", num_type 2 or 3
	/// gives "+14%", and any other type gives "+14". An empty string gives an empty string.
	/// </summary>
	public static string SetBaseAttrl(string str, int level)
	{
		if (str == string.Empty)
		{
			return string.Empty;
		}
		
		string[] attrls = str.Split(',');
		
		string[] minAttrl = attrls[0].Split(':');
		string[] maxAttrl = attrls[1].Split(':');
		
		XmlNumericBaseCell numericXml = XmlModel.Get<XmlNumericBaseCell>(minAttrl[0]);
		
		float basenum = float.Parse(minAttrl[1]) + float.Parse(maxAttrl[1])*(level - 1);
		
		return "+" + (numericXml.num_type == 1 ? basenum : basenum/10) + ((numericXml.num_type == 2 || numericXml.num_type == 3)  ? "%" : string.Empty);
	}

	/// <summary>
	/// Same sum as SetBaseAttrl, but parsed as integers and returned raw with no num_type scaling;
	/// an empty string gives 0.
	/// </summary>
	public static int SetBaseAttrlNum(string str, int level)
	{
		if (str == string.Empty)
		{
			return 0;
		}
		
		string[] attrls = str.Split(',');
		
		string[] minAttrl = attrls[0].Split(':');
		string[] maxAttrl = attrls[1].Split(':');
		
		int basenum = int.Parse(minAttrl[1]) + int.Parse(maxAttrl[1])*(level - 1);
		
		return basenum;
	}
	
	public GenuineValue Data
	{
		set
		{
			mData = value;
		}
	}
	
	public string Flags
	{
		set
		{
			mFlags = value;
		}
	}
	
	public TypeEventHandler CloseHandler
	{
		set
		{
			mCloseHandler = value;
		}
	}
	
	/// <summary>
	/// Returns null if the prefab fails to load; otherwise it writes the labels, flag, handler and
	/// data straight into the new instance's fields.
	/// </summary>
	public static GenuineAlert Show(GenuineValue value, TypeEventHandler closeHandler = null, string lblYes = "升級", string lblNo = "關閉", bool isStrengthen = true, string lblMore = "")
	{
		GameObject prefab = AssetManager.LoadAtModule("GenuineAlert", "Genuine");
		if (prefab == null)
		{
			return null;
		}
		
		GameObject gameObj = GameObject.Instantiate(prefab) as GameObject;
		gameObj.transform.parent = UIRoot.list[0].transform;
		gameObj.transform.localPosition = Vector3.zero;
		gameObj.transform.localRotation = Quaternion.identity;
		gameObj.transform.localScale = Vector3.one;
		
		GenuineAlert item = gameObj.GetComponent<GenuineAlert>();

		item.CloseHandler = closeHandler;
		item.mLabelYes = lblYes;
		item.mLabelNo = lblNo;
		item.mLabelMore = lblMore;
		item.mIsStrengthen = isStrengthen;
		
		item.Data = value;
		
		// Called last so the labels, flag and data are already in place when the view is
		// refreshed.
		item.InvalidNow ();
		
		
		return item;
	}
}
