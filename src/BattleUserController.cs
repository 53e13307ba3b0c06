/*
 * Shows both sides' nicknames and formatted abilities from a BattleRewardValue. Setting Data
 * stores it and calls InvalidNow so that CommitData refreshes the labels and flags.
 */
using UnityEngine;

public class BattleUserController : UIAutoCommitBehaviour
{
    private UILabel mLeftNickname;
    private UILabel mLeftAbility;
    private GameObject mLeftFlag;
    private UILabel mRightNickname;
    private UILabel mRightAbility;
    private GameObject mRightFlag;

    private BattleRewardValue mData;

    protected override void Start()
    {
        mLeftNickname = UnityHelper.GetLabel(transform, "Left/Nickname");
        mLeftAbility = UnityHelper.GetLabel(transform, "Left/Ability");
        mLeftFlag = UnityHelper.GetObject(transform, "Left/Sprite");
        mRightNickname = UnityHelper.GetLabel(transform, "Right/Nickname");
        mRightAbility = UnityHelper.GetLabel(transform, "Right/Ability");
        mRightFlag = UnityHelper.GetObject(transform, "Right/Sprite");

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mLeftNickname.text = mData.leftName;
            mLeftAbility.text = StringHelper.FormatNumber(mData.leftAbility);
            // Each flag shows when that side's name equals firstName; both can show if both names
            // match it, and neither shows if none do.
            mLeftFlag.SetActive(mData.leftName == mData.firstName);
            mRightNickname.text = mData.rightName;
            mRightAbility.text = StringHelper.FormatNumber(mData.rightAbility);
            mRightFlag.SetActive(mData.rightName == mData.firstName);
        }
    }

    public BattleRewardValue Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }
}
