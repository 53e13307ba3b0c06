/*
 * Turns an ArenaReportItemValue into one sentence of battle report text. The sentence depends on
 * whether the player was the attacker and which side won, and it quotes the opponent's name and
 * any rank change.
 */
using UnityEngine;

/// <summary>
/// 武道會戰報列表項目
/// </summary>
public class UIHeroRankBattleReportItemRender : UIItemRenderer 
{
	private UILabel mLblContent;
	
	protected override void Start()
	{
		mLblContent = UnityHelper.GetLabel(transform,"Content");
		base.Start();
	}

	protected override void CommitData()
	{
		if (mData == null || !(mData is ArenaReportItemValue))
		{
			return;
		}		
		
		ArenaReportItemValue data = mData as ArenaReportItemValue;
		
		// When iself is 1 the opponent is the df side and the player's rank comes from the ak
		// orders. A winSide of 1 reads as the attacker winning.
		if(data.iself == 1)
		{
			if(data.winSide == 1)
			{
				if (data.akOrderNow == data.akOrderOriginal)
				{
					mLblContent.text = string.Format("你在跨服競技場中輕鬆擊敗了玩家{0}，你的跨服競技場排名沒有發生變化",ColorConfig.OrangeString + data.dfNickname + "[-]");
				}
				else
				{
					mLblContent.text = string.Format("你在跨服競技場中輕鬆擊敗了玩家{0}，你的跨服競技場排名升至{1}(最新排名)",ColorConfig.OrangeString + data.dfNickname + "[-]",ColorConfig.GreenString + data.akOrderNow + "[-]");
				}
			}
			else
			{
				mLblContent.text = string.Format("你在跨服競技場中挑戰玩家{0}，但被玩家{1}輕鬆擊敗了。",ColorConfig.OrangeString + data.dfNickname + "[-]",ColorConfig.OrangeString + data.dfNickname + "[-]");
			}
		}
		else
		{
			// Here the player is the df side. A changed rank is shown in red as a drop, while an
			// unchanged one gets the no-change wording.
			if(data.winSide == 1)
			{
				if (data.dfOrderNow == data.dfOrderOriginal)
				{
					mLblContent.text = string.Format("玩家{0}在跨服競技場中輕鬆擊敗了你，你的跨服競技場排名沒有發生變化",ColorConfig.OrangeString + data.akNickname + "[-]");
				}
				else
				{
					mLblContent.text = string.Format("玩家{0}在跨服競技場中輕鬆擊敗了你，你的跨服競技場排名降至{1}(最新排名)",ColorConfig.OrangeString + data.akNickname + "[-]",ColorConfig.RedString + data.dfOrderNow + "[-]");
				}
			}
			else
			{
				mLblContent.text = string.Format("玩家{0}在跨服競技場中挑戰你，但被你輕鬆擊敗了。",ColorConfig.OrangeString + data.akNickname + "[-]");
			}
		}
	}
}
