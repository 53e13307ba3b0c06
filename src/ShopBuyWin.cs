/*
 * Runs the quantity dialog for buying one shop item. Assigning Data stores the item and sets a
 * dirty flag, and the next Update calls CommitData. CommitData looks up the item's shop entry,
 * shows its name, the total price and how many of the goods the user already owns. The plus/minus
 * buttons and typed input change the quantity in mInput, and ChangeGoldNum then recomputes the
 * price and lowers the quantity to what the user's gold covers. Confirming raises
 * "Confirm_buy_goods" through eventHandler with the shop id and quantity.
 */
using UnityEngine;

public class ShopBuyWin : MonoBehaviour
{
	public TypeEventHandler eventHandler;
	private UIButton mCloseBtn;
	
	private UILabel mHasNum;
	private UISprite mCanvas;
	private UILabel mCenterLabel;
	
	private UIInput mInput;
	private UIButton mMinusBtn;
	private UIButton mAddBtn;
	private UIButton mMinusTenBtn;
	private UIButton mAddTenBtn;
	
	private UILabel mGoldNum;
	
	private UIButton mYesBtn;
	private UIButton mNoBtn;
	/// <summary>
	/// Set by CommitData; OnInput and ChangeGoldNum read it, so they need Data to have been
	/// committed first.
	/// </summary>
	private XmlItemShop mItemShop;
	private UILabel mInfoLabel;
	void Start()
	{	
		mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
		mCanvas = UnityHelper.GetSprite(transform,"Canvas");
		mHasNum = UnityHelper.GetLabel(mCanvas,"HasNum");
		mCenterLabel = UnityHelper.GetLabel(mCanvas, "CenterLabel");
		
		Transform inputMenu = UnityHelper.Get<Transform>(mCanvas, "InputMenu");
		mInput = UnityHelper.Get<UIInput>(inputMenu,"Input");
		mInput.value = "1";
		mMinusBtn = UnityHelper.GetButton(inputMenu,"MinusBtn");
		mAddBtn = UnityHelper.GetButton(inputMenu,"AddBtn");
		mMinusTenBtn = UnityHelper.GetButton(inputMenu, "MinusTenBtn");
		mAddTenBtn = UnityHelper.GetButton(inputMenu, "AddTenBtn");
		
		mGoldNum = UnityHelper.GetLabel(mCanvas, "GoldNum");
		
		mYesBtn = UnityHelper.GetButton(transform, "YesBtn");
		mNoBtn = UnityHelper.GetButton(transform, "NoBtn");
		mInfoLabel = UnityHelper.GetLabel(mCanvas, "InfoLabel");
		mInfoLabel.text = "此商品元寶價格會隨著購買次數遞增";
		mInfoLabel.gameObject.SetActive(false);
		
		EventDelegate.Add(mCloseBtn.onClick, new EventDelegate.Callback(OnClose));
		EventDelegate.Add(mMinusBtn.onClick, new EventDelegate.Callback(OnMinus));
		EventDelegate.Add(mAddBtn.onClick, new EventDelegate.Callback(OnAdd));
		EventDelegate.Add(mMinusTenBtn.onClick, new EventDelegate.Callback(OnMinusTen));
		EventDelegate.Add(mAddTenBtn.onClick, new EventDelegate.Callback(OnAddTen));
		EventDelegate.Add(mYesBtn.onClick, new EventDelegate.Callback(OnYes));
		EventDelegate.Add(mNoBtn.onClick, new EventDelegate.Callback(OnNo));
		EventDelegate.Add(mInput.onChange, new EventDelegate.Callback(OnInput));
	}
	private bool mInvalidData;
	/// <summary>
	/// The commit is deferred to Update, so Data can be assigned before activation and the widgets
	/// bound in Start exist by the time CommitData uses them.
	/// </summary>
	void Update()
	{
		if (mInvalidData)
		{
			mInvalidData = false;
			CommitData();
		}
	}
	void CommitData()
	{
		if (mData != null)
		{
			
			ShopGoodsValue value = mData as ShopGoodsValue;
			mItemShop = XmlModel.Get<XmlItemShop>(value.shopid);
			// need_cost_change is "flag,step,cap": a flag of 1 means each further purchase costs
			// step more, capped at cap per unit.
			string[] gold_list = mItemShop.need_cost_change.Split(',');
			if (int.Parse(gold_list[0]) == 1)
			{
				int change_gold = 0;
				// Prices units from the purchases already made (proc_count) onward. Example:
				// gold_cost 10, step 5, cap 30, proc_count 2, quantity 3 gives 20 + 25 + 30 = 75.
				for (int i = value.proc_count ; i < int.Parse(mInput.value) + value.proc_count ; i++)
				{
					int temp_gold = mItemShop.gold_cost + i * int.Parse(gold_list[1]);
					change_gold += temp_gold > int.Parse(gold_list[2]) ? int.Parse(gold_list[2]) : temp_gold;
					
				}
				mGoldNum.text = change_gold.ToString();
				mInfoLabel.gameObject.SetActive(true);
			}else{
				mGoldNum.text = (mItemShop.gold_cost * int.Parse(mInput.value)).ToString();
				mInfoLabel.gameObject.SetActive(false);
			}
			mCenterLabel.text = mItemShop.name;
			GlobalModel model = ModelManager.GetModel<GlobalModel>();
			// goods_show is "type,id"; owned count comes from the direct item's num or from
			// counting heroes with that id, and any other type shows 0.
			string[] goods_list = mItemShop.goods_show.Split(',');
			int has_num = 0;
			switch (int.Parse(goods_list[0]))
			{
			case (int)XmlItemShop.GoodsType.ItemGoods:
				if (model.GetDirectByID(int.Parse(goods_list[1])) != null)
				{
					has_num = model.GetDirectByID(int.Parse(goods_list[1])).num;
				}
				break;
			case (int)XmlItemShop.GoodsType.Hero:
				for (int i = 0; i < model.Heroes.Count; i++)
				{
					if (model.Heroes[i].hero_id == int.Parse(goods_list[1]))
					{
						has_num++;
					}
				}
				break;
			}
			mHasNum.text = "共擁有[ffff00] " + has_num + "[-] 個";
		}
	}
	private object mData;
	public object Data
	{
		set
		{
			mData = value;
			mInvalidData = true;
		}
	}
	void OnClose()
	{
		mInput.value = "1";
		gameObject.SetActive(false);
	}
	void OnMinus()
	{
		// A value of 0 or below is reset to "0", so this button never goes negative.
		if (int.Parse(mInput.value) > 0)
		{
			mInput.value = (int.Parse(mInput.value) - 1).ToString();
		}
		else
		{
			mInput.value = "0";
		}
		ChangeGoldNum();
	}
	void OnAdd()
	{
		mInput.value = (int.Parse(mInput.value) + 1).ToString();
		ChangeGoldNum();
	}
	
	void OnMinusTen()
	{
		// Any result of 0 or less becomes "0", e.g. 7 or 10 both drop to 0.
		if (int.Parse(mInput.value) - 10 > 0)
		{
			mInput.value = (int.Parse(mInput.value) - 10).ToString();
		}
		else
		{
			mInput.value = "0";
		}
		ChangeGoldNum();
	}
	void OnAddTen()
	{
		mInput.value = (int.Parse(mInput.value) + 10).ToString();
		ChangeGoldNum();
	}
	void OnYes()
	{
		AudioManager.PlayButtonSound();
		ShopGoodsValue value = mData as ShopGoodsValue;
		ASObject asObj = new ASObject();
		asObj["shopid"] = value.shopid;
		asObj["num"] = int.Parse(mInput.value);
		eventHandler("Confirm_buy_goods",asObj);
		OnClose();
	}
	void OnNo()
	{
		AudioManager.PlayButtonSound();
		OnClose();
	}
	void OnInput()
	{
		int value = 0;
		// Unparsable text leaves value at 0, and negatives are raised to 0.
		int.TryParse(mInput.value, out value);
		value = Mathf.Max(value, 0);
		// Items with a daily limit are capped at the remaining buys in bproc, others at 99.
		if (mItemShop.times_limit_every > 0)
		{
			ShopGoodsValue data_value = mData as ShopGoodsValue;
			value = Mathf.Min(value, data_value.bproc);
			mInput.value = value.ToString();
		}else{
			value = Mathf.Min(value, 99);
			mInput.value = value.ToString();
		}
		ChangeGoldNum();
	}
	void ChangeGoldNum()
	{
		ShopGoodsValue value = mData as ShopGoodsValue;
		string[] gold_list = mItemShop.need_cost_change.Split(',');
		if (int.Parse(gold_list[0]) == 1)
		{
			int change_gold = 0;
			// The loop bound reads mInput.value on each pass, so lowering it inside the loop also
			// ends the loop.
			for (int i = value.proc_count ; i < int.Parse(mInput.value) + value.proc_count ; i++)
			{
				int temp_gold = mItemShop.gold_cost + i * int.Parse(gold_list[1]);
				change_gold += temp_gold > int.Parse(gold_list[2]) ? int.Parse(gold_list[2]) : temp_gold;
				// Uses >=, so the player stops on the unit that reaches the balance. The quantity
				// is then set to the units counted before it, and that unit's price is taken back
				// out of the total.
				if (change_gold >= GlobalModel.GetUser().gold)
				{
					mInput.value = (i - value.proc_count).ToString();
					change_gold -= temp_gold > int.Parse(gold_list[2]) ? int.Parse(gold_list[2]) : temp_gold;
					break;
				}
			}
			mGoldNum.text = change_gold.ToString();
		}else{
			int change_gold = 0;
			for (int i = value.proc_count ; i < int.Parse(mInput.value) + value.proc_count ; i++)
			{
				change_gold += mItemShop.gold_cost;
				// Once the running total passes the user's gold, the quantity is set to the units
				// before this one. Example: gold 50, cost 20, quantity 5: the total reaches 60 at
				// the third unit, the quantity becomes 2 and the loop ends.
				if (change_gold > GlobalModel.GetUser().gold)
				{
					mInput.value = (i-value.proc_count).ToString();
				}
			}
			mGoldNum.text = change_gold.ToString();
			// Continuing that example, the label first shows 60 and is then overwritten with 2 *
			// 20 = 40.
			if (mItemShop.gold_cost * int.Parse(mInput.value) < GlobalModel.GetUser().gold)
			{
				mGoldNum.text = (mItemShop.gold_cost * int.Parse(mInput.value)).ToString();
			}
		}
		
	}
}
