/*
 * Fills one row of the automatic prison-battle results from a HellBattleAutoValue: the level
 * label, a win or loss line, and a gain of +3 or +0.
 */
using UnityEngine;

public class HellBattleAtuoItemRenderer : UIItemListItemRenderers
{
    private UILabel mLblName;
    private UILabel mLblBattle;
    private UILabel mLblNum;

	protected override void Start()
	{
        mLblName = UnityHelper.GetLabel(transform, "LabelName");
        mLblName.text = string.Empty;
        mLblName.MakePixelPerfect();

        mLblBattle = UnityHelper.GetLabel(transform, "LabelBattel");
        mLblBattle.text = string.Empty;
        mLblBattle.MakePixelPerfect();

        mLblNum = UnityHelper.GetLabel(transform, "Label/Sprite/Label");
        mLblNum.text = string.Empty;
        mLblNum.MakePixelPerfect();
		
		base.Start();
	}
	
	protected override void CommitData()
	{
        if (mData != null)
        {
            HellBattleAutoValue vo = (HellBattleAutoValue)mData;

            // The shown level number is hell_id minus 252500. For example, hell_id 252507 shows
            // level 7.
            mLblName.text = "[ffff00]第" + (vo.hell_id - 252500) + "關"; 
            mLblName.MakePixelPerfect();

            // Only win == 1 counts as a victory. Any other value shows the failure text and +0.
            if (vo.win == 1)
            {
                mLblBattle.text = "[00ff00]戰鬥勝利！";

                mLblNum.text = "[00ff00]+3";
            }
            else
            {
                mLblBattle.text = "[ff0000]戰鬥失敗！";

                mLblNum.text = "[ff0000]+0";
            }
            mLblBattle.MakePixelPerfect();
            mLblNum.MakePixelPerfect();
        }
	}
}
