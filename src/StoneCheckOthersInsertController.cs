/*
 * Shows the stones set into each lineup hero. Start adapts the layout to the screen height and
 * collects the stone slots along with their matching light, tip and level widgets. It then builds
 * one head per lineup hero and displays the first. ChangeHero takes that hero's stones from the
 * public StoneValue list, fills the slots by minor type, lights set members and lists the set
 * bonuses reached. It also fills the attribute labels from CalculateAttribute. Popup and model
 * events come back through OnTypeEvent and OnInsertSucceed, which reuse ChangeHero and the popup
 * helpers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 符石检查界面(镶嵌)
/// </summary>
public class StoneCheckOthersInsertController : UIScriptBehaviour
{
	/// <summary>
	/// Stones to display, matched to heroes by their suit field in GetStoneByHPos. It must be
	/// assigned before Start, which calls ChangeHero.
	/// </summary>
	public List<StoneValue> StoneValue;
	
	/// <summary>
	/// Hero形象
	/// </summary>
	private UITexture mHeroImage;
	
	/// <summary>
	/// Hero头像网格
	/// </summary>
	private UIGrid mHeadGrid;
	
	/// <summary>
	/// Hero头像
	/// </summary>
	private List<UIStoneHeroHeadRender> mHeroHead;
	
	/// <summary>
	/// Hero头像小图标预设
	/// </summary>
	private GameObject mHeadRender;
	
	/// <summary>
	/// 最后一次选中
	/// </summary>
	private UIStoneHeroHeadRender mSelectHead;
	
	/// <summary>
	/// 符石部位
	/// </summary>
	private UIStonePart[] mStoneParts;
	
	/// <summary>
	/// 符石特效
	/// </summary>
	private UISpriteAnimation[] mStoneLights; 
	
	/// <summary>
	/// 符石提示
	/// </summary>
	private UISprite[] mStoneTips;
	
	/// <summary>
	/// 符石等级
	/// </summary>
	private UILabel[] mStoneLevels;

	/// <summary>
	/// 套装属性
	/// </summary>
	private UILabel mSuitAttribute;
	
	/// <summary>
	/// 增量属性网格
	/// </summary>
	private UIGrid mAttributeGrid;
	
	/// <summary>
	/// 增量属性提示
	/// </summary>
	private UILabel mAttributeTips;
	
	/// <summary>
	/// 增量属性
	/// </summary>
	private List<UILabel> mAttributes;
	
	/// <summary>
	/// 增量属性预设
	/// </summary>
	private GameObject mAttributeRender;
	
	/// <summary>
	/// 符石列表
	/// </summary>
	private UIStoneListPopup mListPopup;
	
	/// <summary>
	/// 符石数据模型
	/// </summary>
	private StoneModel mModel;
    /// <summary>
    /// Supplies the lineup heroes for the head list; it is read only in Start.
    /// </summary>
    private CheckFormationModel mCheckFormationModel;
	
	protected override void Start ()
	{
        mCheckFormationModel = ModelManager.GetModel<CheckFormationModel>();


		// 调整界面
		GameObject top = UnityHelper.GetObject(transform , "Top");
		GameObject bottom = UnityHelper.GetObject(transform , "Bottom");
		
		// Screens taller than 960 move Top down in proportion: 176 extra units give y -100, 88
		// give -50. Screens more than 50 below 960 pin Top at y -20 and shrink the stone,
		// attribute and hero blocks to 0.8. Heights from 910 to 960 leave the layout as it is.
		float delta = Config.RealHeight - 960;
		if (delta > 0)
		{
			float ratio = delta / 176;
			Vector3 pos = top.transform.localPosition;
			pos.y = -100 * ratio;
			top.transform.localPosition = pos;
		}
		else if (delta < -50)
		{
			Vector3 pos = top.transform.localPosition;
			pos.y = -20;
			top.transform.localPosition = pos;

			// 小屏缩放
			GameObject stoneRoot = UnityHelper.GetObject(top, "Stone");
			GameObject attributeRoot = UnityHelper.GetObject(top, "Attribute");
			GameObject heroes = UnityHelper.GetObject(top, "Heroes");
			GameObject heroSprite = UnityHelper.GetObject(heroes, "Sprite");
			GameObject heroImage = UnityHelper.GetObject(heroes, "Image");
			UIPanel heroPanel = UnityHelper.Get<UIPanel>(heroes, "ScrollView");
			GameObject heroGrid = UnityHelper.GetObject(heroPanel, "Grid");

			Vector4 clip = heroPanel.baseClipRegion;
			// Multiplying the whole Vector4 scales both the clip centre and the clip size by 0.8,
			// to match the moved panel.
			clip *= 0.8f;
			heroPanel.baseClipRegion = clip;

			pos = heroPanel.transform.localPosition;
			pos *= 0.8f;
			heroPanel.transform.localPosition = pos;

			pos = stoneRoot.transform.localPosition;
			pos *= 0.8f;
			stoneRoot.transform.localPosition = pos;
			stoneRoot.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

			pos = attributeRoot.transform.localPosition;
			pos *= 0.8f;
			attributeRoot.transform.localPosition = pos;
			attributeRoot.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

			pos = heroes.transform.localPosition;
			pos *= 0.8f;
			heroes.transform.localPosition = pos;
			heroSprite.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

			pos = heroImage.transform.localPosition;
			pos *= 0.8f;
			heroImage.transform.localPosition = pos;
			heroImage.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

			heroGrid.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		}
		
		mHeroImage = UnityHelper.Get<UITexture>(top, "Heroes/Image");
		mHeadGrid = UnityHelper.Get<UIGrid>(top, "Heroes/ScrollView/Grid");
		mHeadRender = AssetManager.LoadAtModule("StoneHeroHeadRender", "Stone");
		mHeroHead = new List<UIStoneHeroHeadRender>();
		
		mSuitAttribute = UnityHelper.GetLabel(top, "Attribute/Value");
		
		mAttributeGrid = UnityHelper.Get<UIGrid>(bottom, "ScrollView/Grid");
		mAttributeTips = UnityHelper.GetLabel(bottom, "Tips");
		mAttributeRender = AssetManager.LoadAtModule("StoneAttributeRender", "Stone");
		mAttributes = new List<UILabel>();
		
		GameObject stone = UnityHelper.GetObject(top , "Stone/Parts");
		// Slots, lights and tips are collected with inactive children included and later share one
		// slot index. The children under Parts, Lights and Tips must therefore be in the same
		// order.
		mStoneParts = stone.GetComponentsInChildren<UIStonePart>(true);
		
		GameObject lights = UnityHelper.GetObject(top , "Stone/Lights");
		mStoneLights = lights.GetComponentsInChildren<UISpriteAnimation>(true);
		
		GameObject tips = UnityHelper.GetObject(top , "Stone/Tips");
		mStoneTips = tips.GetComponentsInChildren<UISprite>(true);
		
		GameObject levels = UnityHelper.GetObject(top , "Stone/Levels");
		mStoneLevels = new UILabel[6];
		// Labels Level1 to Level6 fill indices 0 to 5, matching the slot index minor_type - 1.
		for (int i = 1; i <= 6; i++)
		{
			mStoneLevels[i - 1] = UnityHelper.GetLabel(levels , "Level" + i);
		}

		for ( int i = 0; i < mStoneParts.Length; ++i )
		{
			UIEventListener.Get( mStoneParts[i].gameObject ).onClick = OnClickInsertStone;
		}
		
		mModel = ModelManager.GetModel<StoneModel>();
		mModel.AddObserver("InsertSucceed", OnInsertSucceed);
		mModel.AddObserver("IdentifySucceed", OnIdentifySucceed);




        // The first hero is selected and shown, so the lineup must hold at least one hero.
        // OnClickHeroHead keeps mSelectHead and each head's isSelected flag in step.
        List<HeroValue> list = mCheckFormationModel.GetLineupHeroesByList();
        

		for (int i = 0; i < list.Count; i ++)
		{
			GameObject go = NGUITools.AddChild(mHeadGrid.gameObject, mHeadRender);
			UIStoneHeroHeadRender render = go.GetComponent<UIStoneHeroHeadRender>();
			HeroCheckValue data = new HeroCheckValue();
			data.hero = list[i];
			data.isSelected = (i == 0);
			render.Data = data;
			mHeroHead.Add(render);
			
			UIEventListener.Get(go).onClick = OnClickHeroHead;
		}
		mHeadGrid.repositionNow = true;
		
		mSelectHead = mHeroHead[0];
		ChangeHero(list[0]);
		
		base.Start();
	}
	
	protected void OnDestroy()
	{
		if ( mModel != null )
		{
			// The names must match those given to AddObserver in Start; the null guard covers
			// destruction before Start.
			mModel.RemoveObserver("InsertSucceed", OnInsertSucceed);
			mModel.RemoveObserver("IdentifySucceed", OnIdentifySucceed);
			mModel = null;
		}
	}
	
	public List<StoneValue> GetStoneByHPos(int hpos)
	{
		List<StoneValue> list = new List<StoneValue>();
		// Keeps the entries whose suit field equals hpos, in list order, and returns an empty list
		// when none match.
		for (int i = 0; i < StoneValue.Count; i++)
		{
			if (StoneValue[i].suit == hpos)
			{
				list.Add(StoneValue[i]);
			}
		}

		return list;
	}
	
	private void ChangeHero(HeroValue hero)
	{
		List<StoneValue> list = GetStoneByHPos(hero.hpos);
		XmlHero xh = XmlModel.Get<XmlHero>(hero.hero_id);
		mHeroImage.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xh.body_img));
		
		// 设置符石
		for (int i = 0; i < mStoneParts.Length; i++)
		{
			// Every slot is reset to a nearly transparent icon with no stone. Later, alpha of
			// exactly 1 marks a filled slot for the tip loop.
			mStoneParts[i].icon.alpha = 0.005f;
			mStoneParts[i].value = null;
		}
		
		// 设置特效
		for (int i = 0; i < mStoneLights.Length; i++)
		{
			mStoneLights[i].gameObject.SetActive(false);
		}
		
		// 设置等级
		for (int i = 0; i < mStoneLevels.Length; i++)
		{
			mStoneLevels[i].gameObject.SetActive(false);
		}
		
		Dictionary<int, int> list2 = new Dictionary<int, int>();
		for (int i = 0; i < list.Count; i++)
		{
			XmlFushi xf = XmlModel.Get<XmlFushi>(list[i].item_id);
			if(xf == null)
			{
				continue;
			}
			
			// The sprite name uses the set id divided by ten, and a frame of minor_type plus six
			// times a grade. The grade is 5 at level 30 or above; otherwise it is the wash count,
			// capped at 5, minus 1. Set 23, minor type 4, three wash entries and level 10 give
			// "fushi_2_16"; at level 30 it is "fushi_2_34".
			int suit = Mathf.FloorToInt(xf.suit / 10f);
			int acc = list[i].wash_add.Length >= 5 ? 5 : list[i].wash_add.Length;
			int index = xf.minor_type - 1;
			// A stone whose minor type falls outside the slot range is skipped, so it adds no set
			// count, icon or level label here.
			if (index >= 0 && index < mStoneParts.Length)
			{
				mStoneParts[index].icon.alpha = 1;
				mStoneParts[index].icon.spriteName = string.Format ("fushi_{0}_{1}", suit, xf.minor_type + (list[i].level >= 30 ? 5 : acc - 1) * 6);
				mStoneParts[index].value = list[i];
				
				// Counts placed stones per full set id for the set-bonus pass below.
				if (list2.ContainsKey(xf.suit))
				{
					list2[xf.suit]++;
				}
				else 
				{
					list2.Add(xf.suit, 1);
				}
				
				mStoneLevels[index].text = "Lv." + list[i].level;
				mStoneLevels[index].gameObject.SetActive(true);
				
				UnityHelper.GetLabel(mStoneLevels[index], "Star").text = xf.star.ToString();
			}
		}
		
		string suitAttributeStr = string.Empty;
		foreach (var item in list2)
		{
			// A set needs at least two stones. Each '|' tier reads "count,type,value" and pairs
			// with the description at the same index. Every tier whose count is reached adds a
			// line, and max keeps the highest such count.
			if (item.Value < 2) continue;
			
			XmlFushiSet xfs = XmlModel.Get<XmlFushiSet>(item.Key);
			if (xfs == null)
			{
				continue;
			}
			
			string[] suits = xfs.suit.Split('|');
			string[] descs = xfs.suit_desc.Split('|');
			int max = 0;
			for (int i = 0; i < suits.Length; i++)
			{
				string[] entry = suits[i].Split(',');
				if (entry.Length < 3 || i >= descs.Length) continue;
				
				int num = int.Parse(entry[0]);
				if (num <= item.Value)
				{
					max = Mathf.Max(max, num);
					
					if (suitAttributeStr != string.Empty)
					{
						suitAttributeStr += "\n";
					}
					
					suitAttributeStr += "[ffffff]" + xfs.name + "(" + num + ") [ffea00]" + descs[i] + "[-]";
				}
			}
			
			// Lights matching slots in slot order, decrementing max per lit stone and stopping
			// when it reaches zero. Three stones of a set with tiers 2 and 4 light two slots. The
			// effect prefix depends on the set count: six or more gives effect1_, four or five
			// gives effect3_, otherwise effect2_.
			for (int i = 0; i < mStoneParts.Length; i++)
			{
				StoneValue sv = mStoneParts[i].value;
				if (sv == null) continue;
				
				XmlFushi xf = XmlModel.Get<XmlFushi>(sv.item_id);
				if (xf.suit == item.Key)
				{
					mStoneLights[i].gameObject.SetActive(true);
					if (item.Value >= 6)
					{
						mStoneLights[i].namePrefix = "effect1_";
					}
					else if (item.Value >= 4)
					{
						mStoneLights[i].namePrefix = "effect3_";
					}
					else
					{
						mStoneLights[i].namePrefix = "effect2_";
					}
					mStoneLights[i].ResetToBeginning();
					
					max--;
					if (max == 0) break;
				}
			}
		}
		
		mSuitAttribute.text = suitAttributeStr;
		
		// 符石提示
		for (int i = 0; i < mStoneTips.Length; i++)
		{
			// Only empty slots get a tip: "add" when the model holds any stone of type i + 1,
			// "add_c" when it holds none. Tips are indexed like slots, so there must not be more
			// tips than slots.
			if (mStoneParts[i].icon.alpha == 1) continue;
			
			ListCollection stones = mModel.GetStoneByType(i + 1);
			mStoneTips[i].spriteName = stones.Count > 0 ? "add" : "add_c";
		}
		
		// 增量属性
		Dictionary<int, float> attrs = CalculateAttribute(hero.hpos);
		int index2 = 0;
		foreach(var item in attrs)
		{
			// Attribute labels are pooled. A new one is created only when the dictionary has more
			// entries than labels, and leftovers are hidden after the loop.
			if (index2 >= mAttributes.Count)
			{
				GameObject go = NGUITools.AddChild(mAttributeGrid.gameObject, mAttributeRender);
				mAttributes.Add(go.GetComponent<UILabel>());
			}
			
			XmlNumericBaseCell xnbc = XmlModel.Get<XmlNumericBaseCell>(item.Key);
			if (xnbc == null) continue;
			
			// Types 2 and 3 show as percentages with one decimal, so 0.125 becomes "12.5%"; other
			// types are rounded to a whole number.
			string value = xnbc.num_type == 2 ? System.Math.Round(item.Value * 100, 1).ToString() + "%" :
				xnbc.num_type == 3 ? System.Math.Round(item.Value * 100, 1).ToString() + "%" :
					item.Value.ToString("0");
			
			string display = xnbc.display_st == string.Empty ? xnbc.display : xnbc.display_st;
			mAttributes[index2].text = display + ":[ffff00] +" + value;
			mAttributes[index2++].gameObject.SetActive(true);
		}
		// The empty hint shows only when GetStoneByHPos found no stones for this hero.
		mAttributeTips.gameObject.SetActive(list.Count == 0);
		mAttributeGrid.repositionNow = true;
		for (int i = index2; i < mAttributes.Count; i++)
		{
			mAttributes[i].gameObject.SetActive(false);
		}
	}

	
	private void AddAttribute(Dictionary<int, float> result, int type, float value)
	{
		if (result.ContainsKey(type))
		{
			result[type] += value;
		}
		else
		{
			result.Add(type, value);
		}
	}
	
	// 计算各种增加属性
	public Dictionary<int, float> CalculateAttribute(int hpos)
	{
		Dictionary<int, float> result = new Dictionary<int, float>();
		List<StoneValue> list = GetStoneByHPos(hpos);
		Dictionary<int, int> list2 = new Dictionary<int, int>();
		for (int i = 0; i < list.Count; i++)
		{
			TacticsAttributeValue[] ary = list[i].wash_add;
			for (int j = 0; j < ary.Length; j++)
			{
				// Each wash bonus is value divided by cu, and type 3 is divided by a further 1000.
				// A value of 300 with cu 10 and type 3 gives 0.03, shown as "3%".
				float num = ary[j].value / ary[j].cu;
				XmlNumericBaseCell xnbc = XmlModel.Get<XmlNumericBaseCell>(ary[j].type);
				
				AddAttribute(result, ary[j].type, xnbc.num_type == 2 ? num : xnbc.num_type == 3 ? num / 1000 : num);
			}

			// Unlike ChangeHero, this counts every stone, including ones whose minor type has no
			// slot.
			XmlFushi xf = XmlModel.Get<XmlFushi>(list[i].item_id);
			if (list2.ContainsKey(xf.suit))
			{
				list2[xf.suit]++;
			}
			else 
			{
				list2.Add(xf.suit, 1);
			}
		}
		
		foreach (var item in list2)
		{
			if (item.Value < 2) continue;
			
			XmlFushiSet xfs = XmlModel.Get<XmlFushiSet>(item.Key);
			if (xfs == null)
			{
				continue;
			}
			
			string[] suits = xfs.suit.Split('|');
			for (int i = 0; i < suits.Length; i++)
			{
				string[] entry = suits[i].Split(',');
				if (entry.Length < 3) continue;
				
				int num = int.Parse(entry[0]);
				// Every reached tier adds its bonus, so four stones of a set with tiers 2 and 4
				// get both. Values are divided by 1000 unless num_type is 1, so 50 of type 2
				// becomes 0.05 and displays as "5%".
				if (num <= item.Value)
				{
					int type = int.Parse(entry[1]);
					int value = int.Parse(entry[2]);
					
					XmlNumericBaseCell xnbc = XmlModel.Get<XmlNumericBaseCell>(type);
					AddAttribute(result, type, xnbc.num_type == 1 ? value : value / 1000f);
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// 显示符石选择
	/// </summary>
	private void ShowListPopup(ListCollection data)
	{
		GameObject popup = AssetManager.LoadAtModule("StoneListPopup", "Stone");
		GameObject go = NGUITools.AddChild(gameObject, popup);
		// The popup reports back through OnTypeEvent; mListPopup is kept so that CloseListPopup
		// can destroy it.
		mListPopup = go.GetComponent<UIStoneListPopup>();
		mListPopup.onTrigger = OnTypeEvent;
		mListPopup.type = UIStoneListPopup.Type.Stone1;
		mListPopup.Data = data;
	}
	
	/// <summary>
	/// 关闭符石选择
	/// </summary>
	private void CloseListPopup()
	{
		if (mListPopup != null)
		{
			UnityEngine.Object.Destroy(mListPopup.gameObject);
			mListPopup = null;
		}
	}
	
	
	private void OnClickHeroHead(GameObject go)
	{
		if (mSelectHead != null) 
		{
			// Clicking the head that is already selected does nothing. Otherwise the old head is
			// unmarked and redrawn before the new one is marked and its hero shown.
			if (mSelectHead.gameObject == go)
				return;
			
			HeroCheckValue values = mSelectHead.Data as HeroCheckValue;
			values.isSelected = false;
			mSelectHead.InvalidNow();
		}
		
		mSelectHead = go.GetComponent<UIStoneHeroHeadRender>();
		
		HeroCheckValue value = mSelectHead.Data as HeroCheckValue;
		value.isSelected = true;
		mSelectHead.InvalidNow();
		
		ChangeHero(value.hero);
	}

	
	/// <summary>
	/// 镶嵌符石成功
	/// </summary>
	/// <param name="data">镶嵌符石皮肤</param>
	private void OnInsertSucceed(System.Object data)
	{
		// Redraws the selected hero so the new stone appears, then closes the choice popup.
		HeroCheckValue hero = mSelectHead.Data as HeroCheckValue;
		ChangeHero(hero.hero);
		CloseListPopup();
	}
	
	/// <summary>
	/// 鉴定符石成功
	/// </summary>
	/// <param name="data">鉴定符石数据</param>
	private void OnIdentifySucceed(System.Object data)
	{
	}
	
	/// <summary>
	/// 查看符石属性
	/// </summary>
	/// <param name="go">触发本函数的对象.</param>
	private void OnClickInsertStone(GameObject go)
	{
		UIStonePart part = go.GetComponent<UIStonePart>();
		if (part == null) return;
		
		// Only a filled slot opens the stone popup; clicking an empty slot does nothing.
		if (part.value != null)
		{
			StonePopup.Show(part.value, true, null);
		}
	}
	
	/// <summary>
	/// type 类型事件分发处理
	/// </summary>
	private void OnTypeEvent(string type, object data)
	{
		// Dispatches string events from the stone list and refine popups; a name that matches no
		// branch is ignored.
		if ( type == "DoInsertStone" )
		{
			OnInsertStone(data);
		}
		else if (type == "DoRefine")
		{
			ASObject param = data as ASObject;
			mModel.DoRefineStone((string)param["lock"], (int)param["etid"]);
		}
		else if (type == "ShowRefine")
		{
			StoneValue stoneValue = data as StoneValue;
			// Passing OnTypeEvent sends the refine popup's events back through this method.
			StoneRefinePopup.Show(stoneValue, OnTypeEvent);
		}
		else if (type == "ShowForge")
		{
			// Turns on a sibling tab found under the parent's Menu node.
			UIToggle tab = UnityHelper.Get<UIToggle>(transform.parent, "Menu/TabForge");
			tab.value = true;
		}
		else if (type == "ShowListPopup")
		{
			StoneValue stoneValue = data as StoneValue;
			XmlFushi xf = XmlModel.Get<XmlFushi>(stoneValue.item_id);
			ShowListPopup(mModel.GetStoneByType(xf.minor_type));
		}
		else if (type == "ShowIdentifyStone")
		{
			StoneValue stoneValue = data as StoneValue;
			// A stone with is_can 0 only shows an alert. Otherwise it is stored on the model as
			// SelectStone before the identify tab is turned on.
			if (stoneValue.is_can == 0)
			{
				LabelAlert.Show("符石已達到鑑定的最大等級!", null);
				return;
			}
			mModel.SelectStone = stoneValue;
			
			UIToggle tab = UnityHelper.Get<UIToggle>(transform.parent, "Menu/TabIdentify");
			tab.value = true;
		}
		else if (type == "ClosePopup")
		{
			CloseListPopup();
		}
	}
	
	/// <summary>
	/// 执行镶嵌符石
	/// </summary>
	private void OnInsertStone(object data)
	{
		StoneValue stoneValue = data as StoneValue;
		HeroCheckValue value = mSelectHead.Data as HeroCheckValue;
		
		// Inserts into the hero whose head is selected, identified by hpos, using the stone's
		// etid.
		mModel.DoInsertStone(value.hero.hpos, stoneValue.etid);
	}
}
