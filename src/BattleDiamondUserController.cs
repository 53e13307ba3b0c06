/*
 * Shows the two sides of a battle. Each side gets a server-prefixed nickname, a flag beside
 * whichever name equals firstName, and that side's reward count and type sprite. Start resolves
 * the widgets, and setting Data stores the value and calls InvalidNow to request CommitData.
 */
using UnityEngine;

/// <summary>
/// 巔峰競技雙方用戶信息
/// </summary>
public class BattleDiamondUserController : UIAutoCommitBehaviour
{
	//左邊昵稱
	private UILabel mLeftNickname;
	//左邊戰力
	private UILabel mLeftAbility;
	//左邊勝利類型
	private UISprite mLeftType;
	//左邊戰力標記
	private GameObject mLeftFlag;
	//右邊昵稱
	private UILabel mRightNickname;
	//右邊戰力
	private UILabel mRightAbility;
	//右邊類型
	private UISprite mRightType;
	//右邊戰力標記
	private GameObject mRightFlag;
	//數據
	private BattleRewardValue mData;
	
	protected override void Start()
	{
		mLeftNickname = UnityHelper.GetLabel(transform, "Left/Nickname");
		mLeftAbility = UnityHelper.GetLabel(transform, "Left/Ability");
		mLeftType = UnityHelper.GetSprite(transform, "Left/Type");
		mLeftFlag = UnityHelper.GetObject(transform, "Left/Sprite");
		mRightNickname = UnityHelper.GetLabel(transform, "Right/Nickname");
		mRightAbility = UnityHelper.GetLabel(transform, "Right/Ability");
		mRightType = UnityHelper.GetSprite(transform, "Right/Type");
		mRightFlag = UnityHelper.GetObject(transform, "Right/Sprite");
		// CommitData dereferences these widgets, so they are resolved before base.Start is called.
		base.Start();
	}
	
	//提交數據
	protected override void CommitData()
	{
		if (mData != null) {
			// For example, server id 12 and name "Hero" give "S12-Hero".
			mLeftNickname.text = "S" + mData.leftServerid + "-" + mData.leftName;
			// A flag shows on each side whose name equals firstName. If both names match, both
			// flags show; if neither does, none shows.
			mLeftFlag.SetActive(mData.leftName == mData.firstName);
			
			mRightNickname.text = "S" + mData.rightServerid + "-" + mData.rightName;
			mRightFlag.SetActive(mData.rightName == mData.firstName);
			
			// A null reward on either side leaves that side's ability label and type sprite
			// unchanged.
			if (mData.leftReward != null) {
				mLeftAbility.text = mData.leftReward.num.ToString ();
				mLeftType.spriteName = mData.leftReward.ctype;
			}
			
			if (mData.rightReward != null) {
				mRightAbility.text = mData.rightReward.num.ToString();
				mRightType.spriteName = mData.rightReward.ctype;
			}
		}
	}
	
	/// <summary>
	/// 設置戰鬥的結果數據
	/// </summary>
	public BattleRewardValue Data
	{
		// Data is write-only; it stores the value and calls InvalidNow.
		set {
			mData = value;
			InvalidNow();
		}
	}
}
