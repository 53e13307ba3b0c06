using UnityEngine;

/// <summary>
/// One row of the leaderboard popup (RankController, view "Dungeon/RankItemRenderer"): rank, name, level and
/// progress of a FubenOrderListVO (dungeon stars) or a TowerOrderVO (tower floors).
/// </summary>
public class UIRankItemRenderer : UIItemRenderer
{
	private UILabel mOrder;
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mProgress;

	protected override void Start()
	{
		mOrder = UnityHelper.GetLabel(transform, "Order");
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level");
		mProgress = UnityHelper.GetLabel(transform, "Progress");
		base.Start();
	}

	protected override void CommitData()
	{
		if (mData is FubenOrderListVO)
		{
			FubenOrderListVO vo = (FubenOrderListVO)mData;
			Show(vo.order, vo.name, vo.level, vo.star + "星");
		}
		else if (mData is TowerOrderVO)
		{
			TowerOrderVO vo = (TowerOrderVO)mData;
			Show(vo.order, vo.nickname, vo.level, vo.floor + "層");
		}
	}

	private void Show(int order, string name, int level, string progress)
	{
		mOrder.text = order.ToString();
		mName.text = name;
		mLevel.text = "Lv." + level;
		mProgress.text = progress;
	}
}
