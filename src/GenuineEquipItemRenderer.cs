/*
 * Builds one row of the genuine bag by borrowing the bag treasure prefab. Start strips that
 * prefab's renderer and some children, reuses its labels and buttons, and adds a genuine item bar;
 * the row stays hidden until CommitData fills it. CommitData chooses between an exchange button
 * and the strengthen pair from the item's shop marker, then hides the strengthen pair for
 * minor_type 7 or back 1. The buttons either open GenuineStrengController in mode 1 or 2, or send
 * an exchange request to GenuineModel.
 */
using UnityEngine;


public class GenuineEquipItemRenderer : UIItemRenderer
{
	private GenuineItemRenderer mItemRender;
	private UILabel mName;
	private UISprite mLevel;
	private UILabel mAttribute;
	private UILabel mQuality;
	private UISprite mQualification;
	private UILabel mSetupTips;
	private UIButton mButtonStrengthen;
	private UIButton mButtonSuccint;
	private UIButton mButtonRefine;

	protected override void Start ()
	{
		GameObject prefab = AssetManager.LoadAtModule("BagTreasureRenderer", "Bag");
		GameObject tmpGameObj = GameObject.Instantiate(prefab) as GameObject;
		
		tmpGameObj.transform.parent = gameObject.transform;
		tmpGameObj.transform.localPosition = Vector3.zero;
		tmpGameObj.transform.localScale = Vector3.one;
		// Removes the prefab's own renderer so only this class drives the borrowed row.
		Destroy(tmpGameObj.GetComponent<UIBagTreasureRenderer>());
		

		Transform tmpGameObjSprite = UnityHelper.Get<Transform>(tmpGameObj, "Item");
		Destroy(tmpGameObjSprite.gameObject);
		Destroy(UnityHelper.Get<Transform>(tmpGameObj, "Type").gameObject);
		mName = UnityHelper.Get<UILabel>(tmpGameObj, "Name");


		mLevel = UnityHelper.Get<UISprite>(tmpGameObj, "Level");
		Destroy(mLevel.gameObject);
		
		mAttribute = UnityHelper.Get<UILabel>(tmpGameObj, "Attribute/Base");
		mQuality = UnityHelper.Get<UILabel>(tmpGameObj, "Quality/Label");
		mQualification = UnityHelper.GetSprite (tmpGameObj, "Qualification/Sprite");
		mSetupTips = UnityHelper.Get<UILabel>(tmpGameObj, "SetupTips");
		mButtonStrengthen = UnityHelper.Get<UIButton>(tmpGameObj, "ButtonStrengthen");
		// Places the strengthen button at y = 5 - 64 = -59, above the advance button at -113.
		mButtonStrengthen.transform.localPosition = new Vector3(mButtonStrengthen.transform.localPosition.x, 5f - 64f);
		mButtonStrengthen.gameObject.SetActive(false);
		mButtonSuccint = UnityHelper.Get<UIButton>(tmpGameObj, "ButtonSuccint");
		mButtonSuccint.transform.localPosition = new Vector3(mButtonSuccint.transform.localPosition.x, -113f);
		mButtonSuccint.gameObject.SetActive(false);
		mButtonRefine = UnityHelper.Get<UIButton>(tmpGameObj, "ButtonRefine");
		mButtonRefine.transform.localPosition = new Vector3(mButtonRefine.transform.localPosition.x, -92f);
		// The refine button is reused as the exchange button, and OnClickSuc handles it.
		mButtonRefine.GetComponentInChildren<UILabel> ().text = "兌換";
		mButtonRefine.gameObject.SetActive(false);
		
		// 真气条
		GameObject geneObj = AssetManager.LoadAtModule("GenuinesItemRenderer", "Genuine");
		GameObject gameObj = GameObject.Instantiate (geneObj) as GameObject;
		gameObj.transform.parent = gameObject.transform;
		gameObj.transform.localPosition = new Vector3 (-295f, -30);
		gameObj.transform.localScale = Vector3.one;

		UILabel nameLabel = UnityHelper.GetLabel (gameObj, "Label");
		nameLabel.gameObject.SetActive(false);
		
		mItemRender = gameObj.GetComponent<GenuineItemRenderer> ();


		EventDelegate.Add (mButtonStrengthen.onClick, OnClickStreng);
		EventDelegate.Add (mButtonRefine.onClick, OnClickSuc);
		EventDelegate.Add (mButtonSuccint.onClick, OnClickSuccint);
		
		// Hidden until CommitData has data to show.
		gameObject.SetActive(false);
		base.Start ();
	}

	private void OnClickSuc()
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		ASObject tmp = new ASObject();
		
		GenuineValue data = (GenuineValue)mData;
		tmp["item_id"] = data.item_id;
		GenuineModel gModel = ModelManager.GetModel<GenuineModel> ();
		
		
		// Sends an exchange request with only the item_id.
		gModel.DoChangeEnergyRequest (tmp);
	}


	private void OnClickStreng()
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		GenuineValue itemTmp = (GenuineValue)mData;
		// Strengthening opens in mode 1 only while the level is below the row's level_limit; at
		// the cap a message is shown instead.
		if(itemTmp.level < XmlModel.Get<XmlZhenqi>(itemTmp.item_id).level_limit){
			GenuineStrengController.Show ((GenuineValue)mData, null, 1);
		}else{
			LabelAlert.Show ("該真氣等級已經最高", null);
		}
	}

	private void OnClickSuccint()
	{
		AudioManager.GetInstance().PlaySound("normal_button");
		GenuineValue itemTmp = (GenuineValue)mData;
		// Advancing opens in mode 2 only when quality_up is above 0.
		if(XmlModel.Get<XmlZhenqi>(itemTmp.item_id).quality_up > 0){
			GenuineStrengController.Show ((GenuineValue)mData, null, 2);
		}else{
			LabelAlert.Show ("該真氣無法進階", null);
		}
	}
	
	protected override void CommitData()
	{
		if (mData != null) 
		{
			GenuineValue data = (GenuineValue)mData;
			if(data != null){
				XmlZhenqi xmlObj = XmlModel.Get<XmlZhenqi>(data.item_id);

				
				mName.color = ColorConfig.GetColor(xmlObj.quality);
				mName.text = xmlObj.name;

				mQuality.text = xmlObj.quality.ToString();

				mQualification.spriteName = "qualification_" + xmlObj.qualifications;
				mQualification.MakePixelPerfect();
	
				// Shop items, marked with a non-zero shop, show the exchange cost and the exchange
				// button; other items show the strengthen and advance buttons.
				if(data.shop != 0){
					mAttribute.text = xmlObj.minor_display + GenuineAlert.SetBaseAttrl(xmlObj.base_attrl, data.level)
						+ "\n需要碎片：" + xmlObj.exchange_cost;
					mButtonRefine.gameObject.SetActive(true);
				}else{
					mAttribute.text = xmlObj.minor_display + GenuineAlert.SetBaseAttrl(xmlObj.base_attrl, data.level);
					mButtonStrengthen.gameObject.SetActive(true);
					mButtonSuccint.gameObject.SetActive(true);
				}



				// 裝備屬性
				if (data.hpos > 0)
				{
					GlobalModel userModel = ModelManager.GetModel<GlobalModel>();
					
					HeroValue hero = userModel.GetHeroByHPos(data.hpos);
					
					if (hero != null)
					{
						// With no hero at that position, the label keeps its previous text but is
						// still shown.
						mSetupTips.text = "@" + hero.hero_name;
					}
					
					mSetupTips.gameObject.SetActive(true);
				}
				else
				{
					mSetupTips.gameObject.SetActive(false);
				}


				// These checks come after the shop branch so they override it: minor_type 7, or
				// back 1, hides the strengthen and advance buttons.
				if(xmlObj.minor_type == 7){
					mButtonStrengthen.gameObject.SetActive(false);
					mButtonSuccint.gameObject.SetActive(false);
				}			
				
				// Sets item_type to 0 on the shared item object before passing it to the bar.
				data.item_type = 0;
				mItemRender.Data = data;


				gameObject.SetActive(true);

				if(data.back == 1){
					mButtonStrengthen.gameObject.SetActive(false);
					mButtonSuccint.gameObject.SetActive(false);
				}
			}

		}
	}
	
	

}
