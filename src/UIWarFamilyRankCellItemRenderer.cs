/*
 * A family rank cell laid out like the battle reward row. Ranks 1 to 3 show a "rank_num_" sprite
 * at 0.4 scale, rank 4 shows 幸運 and later ranks show 參與 as text. The family name sits on the first
 * line with the server name in orange brackets below it.
 */
using UnityEngine;

public class UIWarFamilyRankCellItemRenderer :UIItemRenderer
{
    public UIWarFamilyRankCellItemRenderer() { 
    }

    protected override void Start()
    {
        mLblRank = UnityHelper.GetLabel(transform, "Rank");
        mSprRankTop = UnityHelper.GetSprite(transform, "RankTop");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblScore = UnityHelper.GetLabel(transform, "Score");

        base.Start();
    }

    protected override void CommitData()
    {
        FamilyVO familyVo = mData as FamilyVO;
        mLblRank.text = familyVo.index.ToString();
        // Index 4 gives "幸運" and index 9 gives "參與"; for indexes 1 to 3 the number is set but the
        // label is hidden.
        mLblRank.text = familyVo.index < 4 ? familyVo.index.ToString() : familyVo.index == 4 ? "幸運" : "參與";
        // Builds "Name", a line break, then the orange "[Server]".
        mLblName.text = familyVo.familyName + "\n" + string.Format(ColorConfig.OrangeString+"[{0}]", familyVo.serverName);
        mLblScore.text = familyVo.score.ToString();
        mLblRank.gameObject.SetActive(familyVo.index > 3);
        mSprRankTop.gameObject.SetActive(familyVo.index <= 3);
        mSprRankTop.spriteName = "rank_num_" + familyVo.index;
        // Unlike the reward row, the sprite keeps its current size and is only scaled to 0.4.
        mSprRankTop.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        base.CommitData();
    }

    private UILabel mLblRank;
    private UISprite mSprRankTop;
    private UILabel mLblName;
    private UILabel mLblScore;
}
