/*
 * Shows the reward summary for a tower mop-up. Show creates a single popup and stores its data and
 * handler. CommitData adds silver rewards to the silver total and lays out all other rewards as
 * item renderers in a grid. Confirm calls the handler and removes the popup.
 */
using UnityEngine;

public class TowerRewardPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// Show checks this field, so only one popup is created while it is set.
	/// </summary>
	private static TowerRewardPopup mInstance = null;
	
	private object mData;
	private TypeEventHandler mHandler;
	
	private UILabel mLblSilver;
	private UILabel mLblSoul;
	private UILabel mLblExp;
	private UIGrid mSpoilsGrid;
	
	private GameObject mItemPrefab;
	
	protected override void Start()
	{
		this.mLblSilver = UnityHelper.GetLabel(transform, "Background/Victory/Reward/Silver/Value");
		this.mLblSoul = UnityHelper.GetLabel(transform, "Background/Victory/Reward/Soul/Value");
		this.mLblExp = UnityHelper.GetLabel(transform, "Background/Victory/Reward/Exp/Value");
		this.mSpoilsGrid = UnityHelper.Get<UIGrid>(transform, "Background/Victory/Spoils/ScrollView/Grid");
		
		EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Victory/Confirm").onClick, OnClickConfirm);

		base.Start();
	}
	
	private void OnClickConfirm()
	{
		if (mHandler != null)
		{
			mHandler(string.Empty, null);
		}
        // The handler runs before the popup is removed.
        PopupManager.RemovePopup(gameObject);
	}
	
	protected override void CommitData()
	{
		// Only TowerMopupRewardData is rendered; any other data leaves the labels untouched.
		if (mData != null && mData is TowerMopupRewardData)
		{
			TowerMopupRewardData data = mData as TowerMopupRewardData;
			int silver = data.silver;
			int soul = data.hero_soul;
			mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
			
			for (int i = 0; i < data.reward.Count; i++)
			{
				object value = data.reward[i].ToValue();
				
				// Entries whose ToValue is null are skipped.
				if (value != null)
				{
					// 获得银币
					if (data.reward[i].bid == 9)
					{
						// Silver rewards (bid 9, id 99901) are added to the total instead of shown
						// as items, so 500 silver plus a 200 reward displays 700. Other bid 9
						// rewards are not shown.
						if (data.reward[i].id == 99901)
						{
							silver += data.reward[i].num;
						}					
					}else		                          
					{
						UIGoodsItemRenderer item = CreateRewardItem(mSpoilsGrid.transform);
						item.Data = value;
					}
				}
			}
			
			this.mLblSilver.text = silver.ToString();
			this.mLblSoul.text = soul.ToString();
			this.mSpoilsGrid.Reposition();
		}
	}
	
	private UIGoodsItemRenderer CreateRewardItem(Transform parent)
	{
		GameObject go = Instantiate(mItemPrefab) as GameObject;
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		return go.GetComponent<UIGoodsItemRenderer>();
	}
	
	public static void Show(object data, TypeEventHandler closeHandler = null, Transform parent = null)
	{
		// A new popup is built only when none exists. Otherwise, the data and closeHandler given
		// here are not applied, and only a refresh is requested.
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("TowerRewardPopup","LockDemonTower");
			GameObject go = Instantiate(prefab) as GameObject;
			go.name = "TowerRewardPopup";
			go.transform.parent = parent;
			go.transform.localScale = Vector3.one;
			// Places the popup half of Config.RealHeight below the parent's origin.
			go.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
			mInstance = go.GetComponent<TowerRewardPopup>();
			mInstance.mData = data;
			mInstance.mHandler = closeHandler;
		}

		mInstance.InvalidNow();
	}
}
