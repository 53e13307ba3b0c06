/*
 * Shows spoils, soul and silver counts in two modes. While no BattleRewardValue is set, AddSpoils,
 * AddSoul and AddSilver add into public counters and refresh their labels. Once Data is set,
 * CommitData shows the final totals and the Add methods do nothing.
 */
using UnityEngine;

public class BattleRewardController : UIAutoCommitBehaviour
{
    private UILabel mSpoils;
    private UILabel mSoul;
    private UILabel mSilver;
	public UILabel round;

    private BattleRewardValue mData;
	public int mSpoilsNum;
	public int mSoulNum;
	public int mSilverNum;

    protected override void Start()
    {
        mSpoils = UnityHelper.GetLabel(transform, "Spoils/Label");
        mSoul = UnityHelper.GetLabel(transform, "Soul/Label");
        mSilver = UnityHelper.GetLabel(transform, "Silver/Label");

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The spoils label changes only when a rewards list exists; otherwise it keeps its
            // previous text.
            if (mData.rewards != null)
                mSpoils.text = mData.rewards.Count.ToString();
            mSoul.text = mData.soul.ToString();
            mSilver.text = mData.silver.ToString();
        }
    }

	public void SetRound(int value)
	{
		// e.g. SetRound(5) shows "回合:   5/30"; the 30 is fixed text.
		round.text = "回合:   " + value + "/30";
	}

	public void AddSpoils(int value)
	{
		// Live increments stop once final data is set, so they cannot overwrite the committed
		// totals.
		if (mData != null)
			return;

		mSpoilsNum += value;
		mSpoils.text = mSpoilsNum.ToString();
	}

	public void AddSoul(int value)
	{
		if (mData != null)
			return;
		mSoulNum += value;
		mSoul.text = mSoulNum.ToString();
	}
	
	public void AddSilver(int value)
	{
		if (mData != null)
			return;
		mSilverNum += value;
		mSilver.text = mSilverNum.ToString();
	}

	/// <summary>
	/// These getters return world-space positions of the labels, not local ones.
	/// </summary>
	public Vector3 GetSpoilsPos()
	{
		return mSpoils.transform.position;
	}
	public Vector3 GetSoulPos()
	{
		return mSoul.transform.position;
	}
	
	public Vector3 GetSilverPos()
	{
		return mSilver.transform.position;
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
