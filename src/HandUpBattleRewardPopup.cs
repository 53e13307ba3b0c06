/*
 * Shows the reward summary after idle battling. Show builds a single instance from the HandUp
 * module under the given parent and stores the data and close handler. CommitData then fills the
 * silver, soul and experience labels and adds one goods item per reward to a grid. It accepts two
 * data shapes, a HandUpLeaveValue carrying a packed reward string and a List<ResourceValue>; any
 * other value leaves the view untouched. The Confirm button notifies the handler and removes the
 * popup.
 */
using System;
using System.Collections.Generic;
public class HandUpBattleRewardPopup : UIAutoCommitBehaviour
{
	private static HandUpBattleRewardPopup mInstance = null;

	private object mData;

	private TypeEventHandler mHandler;

	private UILabel mLblSilver;

	private UILabel mLblSoul;

	private UILabel mLblExp;

	private UIGrid mSpoilsGrid;

	private UnityEngine.GameObject mItemPrefab;

	protected override void Start()
	{
		this.mLblSilver = UnityHelper.GetLabel(base.transform, "Victory/Reward/Silver/Value");
		this.mLblSoul = UnityHelper.GetLabel(base.transform, "Victory/Reward/Soul/Value");
		this.mLblExp = UnityHelper.GetLabel(base.transform, "Victory/Reward/Exp/Value");
		this.mSpoilsGrid = UnityHelper.Get<UIGrid>(base.transform, "Victory/Spoils/ScrollView/Grid");
		EventDelegate.Add(UnityHelper.GetButton(base.transform, "Victory/Confirm").onClick, new EventDelegate.Callback(this.OnClickConfirm));
		base.Start();
	}

	private void OnClickConfirm()
	{
		if (this.mHandler != null)
		{
			// The handler receives an empty type string and no payload before the popup is
			// removed.
			this.mHandler(string.Empty, null);
		}
		PopupManager.RemovePopup(base.gameObject, true);
	}

	protected override void CommitData()
	{
		if (this.mData != null)
		{
			if (this.mData is HandUpLeaveValue)
			{
				HandUpLeaveValue handUpLeaveValue = this.mData as HandUpLeaveValue;
				this.mLblSilver.text = handUpLeaveValue.silver.ToString();
				this.mLblSoul.text = string.Empty;
				this.mLblExp.text = handUpLeaveValue.uexp.ToString();
				// CreateRewardItem clones this prefab, so each branch loads it before creating any
				// item.
				this.mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
				// Reward entries are "bid,id,num" separated by '|'. An empty string adds no items,
				// but the grid is still repositioned.
				if (handUpLeaveValue.reward != string.Empty)
				{
					string[] entries = handUpLeaveValue.reward.Split(new char[]
					{
						'|'
					});
					List<ResourceValue> list = new List<ResourceValue>();
					for (int i = 0; i < entries.Length; i++)
					{
						string[] fields = entries[i].Split(new char[]
						{
							','
						});
						int bid = int.Parse(fields[0]);
						int id = int.Parse(fields[1]);
						int count = int.Parse(fields[2]);
						// Entries are merged by id alone, keeping the first entry's bid. For
						// "1,5,2|1,5,3" the list holds one entry with id 5 and num 5.
						if (list.Count > 0)
						{
							for (int j = 0; j < list.Count; j++)
							{
								if (list[j].id == id)
								{
									list[j].num += count;
									break;
								}
								// Reached only when no earlier entry matched, so each new id is
								// appended once.
								if (j == list.Count - 1)
								{
									ResourceValue item = new ResourceValue
									{
										bid = bid,
										id = id,
										num = count
									};
									list.Add(item);
									break;
								}
							}
						}
						else
						{
							ResourceValue item2 = new ResourceValue
							{
								bid = bid,
								id = id,
								num = count
							};
							list.Add(item2);
						}
					}
					for (int k = 0; k < list.Count; k++)
					{
						UIGoodsItemRenderer uIGoodsItemRenderer = this.CreateRewardItem(this.mSpoilsGrid.transform);
						uIGoodsItemRenderer.Data = list[k].ToValueByBID();
					}
				}
				this.mSpoilsGrid.Reposition();
			}
			else if (this.mData is List<ResourceValue>)
			{
				List<ResourceValue> list2 = this.mData as List<ResourceValue>;
				// Labels default to "0" so a list without silver or experience still shows a
				// value; soul is never filled in this branch.
				this.mLblSilver.text = "0";
				this.mLblSoul.text = "0";
				this.mLblExp.text = "0";
				this.mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
				for (int l = 0; l < list2.Count; l++)
				{
					object obj = list2[l].ToValue();
					if (obj != null)
					{
						// Resources with bid 9 feed the labels instead of the grid. Id 99901 sets
						// silver, 99911 sets experience, and any other bid 9 id is dropped.
						if (list2[l].bid == 9)
						{
							if (list2[l].id == 99901)
							{
								this.mLblSilver.text = list2[l].num.ToString();
							}
							else if (list2[l].id == 99911)
							{
								this.mLblExp.text = list2[l].num.ToString();
							}
						}
						else
						{
							UIGoodsItemRenderer uIGoodsItemRenderer2 = this.CreateRewardItem(this.mSpoilsGrid.transform);
							uIGoodsItemRenderer2.Data = obj;
						}
					}
				}
				this.mSpoilsGrid.Reposition();
			}
		}
	}

	private UIGoodsItemRenderer CreateRewardItem(UnityEngine.Transform parent)
	{
		UnityEngine.GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.mItemPrefab);
		gameObject.transform.parent = parent;
		// Assigning parent keeps the world transform, so the local scale is reset to one to show
		// the item at prefab size.
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		return gameObject.GetComponent<UIGoodsItemRenderer>();
	}

	public static void Show(object data, TypeEventHandler closeHandler = null, UnityEngine.Transform parent = null)
	{
		// Data and handler are stored only when the instance is created; later calls re-commit
		// what was stored first.
		if (HandUpBattleRewardPopup.mInstance == null)
		{
			UnityEngine.GameObject original = AssetManager.LoadAtModule("HandUpBattleRewardPopup", "HandUp");
			UnityEngine.GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(original);
			gameObject.name = "HandUpBattleRewardPopup";
			gameObject.transform.parent = parent;
			gameObject.transform.localScale = UnityEngine.Vector3.one;
			// Starts the popup half a screen height below the parent's origin.
			gameObject.transform.localPosition = new UnityEngine.Vector3(0f, -Config.RealHeight / 2f);
			HandUpBattleRewardPopup.mInstance = gameObject.GetComponent<HandUpBattleRewardPopup>();
			HandUpBattleRewardPopup.mInstance.mData = data;
			HandUpBattleRewardPopup.mInstance.mHandler = closeHandler;
		}
		HandUpBattleRewardPopup.mInstance.InvalidNow();
	}
}
