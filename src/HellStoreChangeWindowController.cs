/*
 * A quantity dialog for one exchange entry. CommitData derives the maximum count from the held
 * amount of item 12093 and the entry's cost string, caps it by the remaining times when a limit
 * applies, and names the item by its type code. Buttons step the count by 1 or 10, and input
 * changes are clamped by OnChange. Confirm writes the count into the entry, raises
 * Exchange_item_num and hides the dialog.
 */
using UnityEngine;

public class HellStoreChangeWindowController : UIAutoCommitBehaviour
{
	private UILabel mNumber;
	private UILabel mName;
	private UIInput	mInput;
	private int		mMax;
	private int		mBuyCount;
	private	XmlHellExchange mData;
	
	public	TypeEventHandler	eventHandler;
	
	protected override void Start()
	{
		mNumber = UnityHelper.GetLabel(transform, "Form/Number");
		mName = UnityHelper.GetLabel(transform, "Form/Name");
		mInput = UnityHelper.Get<UIInput>(transform, "Form/Input");
		
		UIButton mReduceBtn = UnityHelper.GetButton(transform, "Form/Reduce");
		UIButton mReduce10Btn = UnityHelper.GetButton(transform, "Form/Reduce10");
		UIButton mIncreaseBtn = UnityHelper.GetButton(transform, "Form/Increase");
		UIButton mIncrease10Btn = UnityHelper.GetButton(transform, "Form/Increase10");
		UIButton mConfirmBtn = UnityHelper.GetButton(transform, "Confirm");
		UIButton mCancelBtn = UnityHelper.GetButton(transform, "Cancel");
		UIButton mCloseBtn = UnityHelper.GetButton(transform, "Close");
		
		EventDelegate.Add(mInput.onChange, OnChange);
		EventDelegate.Add(mReduceBtn.onClick, OnReduce);
		EventDelegate.Add(mReduce10Btn.onClick, OnReduce10);
		EventDelegate.Add(mIncreaseBtn.onClick, OnIncrease);
		EventDelegate.Add(mIncrease10Btn.onClick, OnIncrease10);
		EventDelegate.Add(mConfirmBtn.onClick, OnConfirm);
		EventDelegate.Add(mCancelBtn.onClick, OnCancel);
		EventDelegate.Add(mCloseBtn.onClick, OnClose);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData!=null)
		{
			XmlHellExchange mTmpData=mData;
			
			// An empty exchage_things ends the commit before mMax, the count or the name is set.
			if(mTmpData.exchage_things==string.Empty)return;
			DirectValue mJingyu= ModelManager.GetModel<GlobalModel>().GetDirectByID(12093);
			string[] mCost=mTmpData.exchange_cost.Split(',');
			// The third field of exchange_cost is the unit price; holding 95 at a price of 10
			// gives mMax 9 by integer division. No holding record gives 0.
			mMax=mJingyu!=null?mJingyu.num/int.Parse(mCost[2]):0;
			if(mTmpData.vo!=null)
			{
				// When either a total or a daily limit is set, mMax becomes the smaller of the
				// remaining vo.times and the affordable count.
				if(mTmpData.times>0||mTmpData.times_day>0)
				{
					mMax=mTmpData.vo.times<=mMax?mTmpData.vo.times:mMax;
				}
			}
			
			string[] mItemVal=mTmpData.exchage_things.Split(',');
			mNumber.text = "共可購買 [ffff00]" + mMax + "[-] 個";
			// The count resets to 1 on every commit.
			mInput.value = "1";
			// The first field of exchage_things picks the table to name the item from, and the
			// second is its id. Type 8 shows the hero that the fragment composes, and types 5, 10,
			// 11 and 12 leave the previous name in place.
			switch(int.Parse(mItemVal[0]))
			{
			case 1:
				XmlItemArm itemArm=XmlModel.Get<XmlItemArm>(mItemVal[1]);
				mName.text=itemArm.name;
				break;
			case 2:
				XmlItemFragment itemfragment=XmlModel.Get<XmlItemFragment>(mItemVal[1]);
				mName.text=itemfragment.name;
				break;
			case 3:
				XmlItemTreasure itemTreasure=XmlModel.Get<XmlItemTreasure>(mItemVal[1]);
				mName.text=itemTreasure.name;
				break;
			case 4:
				XmlItemTreasureFragment itemTreasureFragment=XmlModel.Get<XmlItemTreasureFragment>(mItemVal[1]);
				mName.text=itemTreasureFragment.name;
				break;
			case 5:
				break;
			case 6:
				XmlItemDirect itemDirect=XmlModel.Get<XmlItemDirect>(mItemVal[1]);
				mName.text=itemDirect.name;
				break;
			case 7:
				XmlHero hero=XmlModel.Get<XmlHero>(mItemVal[1]);
				mName.text=hero.name;
				break;
			case 8:
				XmlHerosDebris herosDebris=XmlModel.Get<XmlHerosDebris>(mItemVal[1]);
				XmlHero herdro=XmlModel.Get<XmlHero>(herosDebris.compose_hero_id);
				mName.text=herdro.name;
				break;
			case 9:
				XmlResourceBaseCell itemResource=XmlModel.Get<XmlResourceBaseCell>(mItemVal[1]);
				mName.text=itemResource.name;
				break;
			case 10:
				break;
			case 11:
				break;
			case 12:
				break;
			}
		}

	}
	
	/// <summary>
	/// The property is write-only; assigning it stores the entry and requests a redraw through
	/// InvalidNow.
	/// </summary>
	public	XmlHellExchange	Data
	{
		set
		{
			mData=value;
			InvalidNow();
		}
	}
	
	private void OnChange()
	{
		int count = 0;
		int.TryParse(mInput.value, out count);
		
		// Non-numeric text parses to 0 and ends as 1, and 50 with mMax 9 becomes 9. Because the
		// lower bound is applied last, the result is 1 even when mMax is 0.
		mInput.value = Mathf.Max(Mathf.Min(count, mMax), 1).ToString();
	}

	private void OnReduce()
	{
		int value = int.Parse(mInput.value);
		value--;
		mInput.value = value.ToString();
	}
	
	private void OnReduce10()
	{
		int value = int.Parse(mInput.value);
		value-=10;
		mInput.value = value.ToString();
	}
	
	private void OnIncrease()
	{
		int value = int.Parse(mInput.value);
		value++;
		mInput.value = value.ToString();
	}
	
	private void OnIncrease10()
	{
		int value = int.Parse(mInput.value);
		value+=10;
		mInput.value = value.ToString();
	}
	
	private void OnConfirm()
	{
		int result = int.Parse(mInput.value);
		
		// The count is written into the shared exchange entry itself before that entry goes to the
		// handler.
		mData.num=result;
		eventHandler("Exchange_item_num",mData);
		OnClose();
	}

	private void OnCancel()
	{
		OnClose();
	}
	
	private void OnClose()
	{
		// Closing only deactivates the object, so it can be shown again with new Data.
		gameObject.SetActive(false);
	}
}
