/*
 * Displays the next stage gift of the idle-battle box and lets the player claim it. Show creates
 * one instance and registers it with PopupManager. On every call it stores the handler, the claim
 * flag and the box id, then re-commits. CommitData reads the next gift record and lists its
 * rewards as goods items, or shows an all-claimed message when no further gift exists. Claiming
 * notifies the handler and closes the popup.
 */
using System;
public class HandUpBoxRewardPopup : UIAutoCommitBehaviour
{
	private static HandUpBoxRewardPopup mInstance = null;

	private TypeEventHandler mHandler;

	private bool mIsCanGet;

	private int mHgBox;

	private UILabel mLblTips;

	private UIButton mBtnGetReward;

	private UIListContent mListContent;

	private ListCollection mListCollection;

	protected override void Start()
	{
		UnityHelper.GetLabel(base.transform, "Background/Title").text = "關卡獎勵";
		UnityHelper.GetLabel(base.transform, "Bottom/GetReward/Label").text = "領取獎勵";
		this.mLblTips = UnityHelper.GetLabel(base.transform, "Tips");
		this.mBtnGetReward = UnityHelper.GetButton(base.transform, "Bottom/GetReward");
		EventDelegate.Add(this.mBtnGetReward.onClick, new EventDelegate.Callback(this.OnClickGetReward));
		EventDelegate.Add(UnityHelper.GetButton(base.transform, "Background/Close").onClick, new EventDelegate.Callback(this.OnClickConfirm));
		this.mListContent = UnityHelper.Get<UIListContent>(base.transform, "ScrollView/ListContent");
		this.mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
		base.Start();
	}

	private void OnClickConfirm()
	{
		PopupManager.RemovePopup(base.gameObject, true);
	}

	private void OnClickGetReward()
	{
		if (this.mHandler != null)
		{
			// Sends type "OnClickMopup" with 5 as the payload before closing.
			this.mHandler("OnClickMopup", 5);
		}
		PopupManager.RemovePopup(base.gameObject, true);
	}

	protected override void CommitData()
	{
		if (this.mListCollection == null)
		{
			this.mListCollection = new ListCollection();
		}
		this.mListCollection.Clear();
		if (this.mHgBox == 0)
		{
			// Zero means no box is set yet, so it falls back to the base id 661000.
			this.mHgBox = 661000;
		}
		// The next gift's record sits 5 above the box id. For box 661000, record 661005 is read
		// and the tip shows stage 5.
		XmlGuajiGift xmlGuajiGift = XmlModel.Get<XmlGuajiGift>(this.mHgBox + 5);
		if (xmlGuajiGift != null && xmlGuajiGift.next_gift != 0)
		{
			this.mLblTips.text = string.Format("第{0}關獎勵", xmlGuajiGift.id - 661000);
			// Gift strings are "bid,id,num" entries separated by '|', and ToValueByBID turns each
			// into a typed value.
			string[] array = xmlGuajiGift.gift.Split(new char[]
			{
				'|'
			});
			if (array.Length > 0)
			{
				for (int i = 0; i < array.Length; i++)
				{
					string[] array2 = array[i].Split(new char[]
					{
						','
					});
					ResourceValue resourceValue = new ResourceValue();
					resourceValue.bid = int.Parse(array2[0]);
					resourceValue.id = int.Parse(array2[1]);
					resourceValue.num = int.Parse(array2[2]);
					this.mListCollection.Add(resourceValue.ToValueByBID());
				}
			}
			this.mListContent.DataProvider = this.mListCollection;
		}
		else
		{
			this.mLblTips.text = "已領取所有關卡獎勵";
		}
		// The claim button follows the caller's flag even when all gifts are claimed.
		this.mBtnGetReward.isEnabled = this.mIsCanGet;
	}

	public static void Show(int hgBox, bool isCanGet, TypeEventHandler handler)
	{
		if (HandUpBoxRewardPopup.mInstance == null)
		{
			UnityEngine.GameObject original = AssetManager.LoadAtModule("HandUpBoxRewardPopup", "HandUp");
			UnityEngine.GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(original);
			PopupManager.AddPopup(gameObject, true, true, null);
			HandUpBoxRewardPopup.mInstance = gameObject.GetComponent<HandUpBoxRewardPopup>();
		}
		HandUpBoxRewardPopup.mInstance.mHandler = handler;
		HandUpBoxRewardPopup.mInstance.mIsCanGet = isCanGet;
		HandUpBoxRewardPopup.mInstance.mHgBox = hgBox;
		HandUpBoxRewardPopup.mInstance.InvalidNow();
	}
}
