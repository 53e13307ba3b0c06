/*
 * A family ranking row; each CommitData writes the rank index, the family name in brackets, the
 * score and the server name into four labels.
 */
using UnityEngine;
using ProtoBuf;

public class UIWarFamilyBattleSelectRankItemRenderer : UIItemRenderer
{
    public UIWarFamilyBattleSelectRankItemRenderer() {
    }

    protected override void Start()
    {
        mLblRank = UnityHelper.GetLabel(transform, "Rank");
        mLblFamily = UnityHelper.GetLabel(transform, "Family");
        mLblServer = UnityHelper.GetLabel(transform, "Server");
        mLblScore = UnityHelper.GetLabel(transform, "Score");

        base.Start();
    }

    protected override void CommitData()
    {
        FamilyVO data = mData as FamilyVO;
        mLblRank.text = data.index.ToString();
        // A family name "Name" is shown as "[Name]".
        mLblFamily.text = string.Format("[{0}]", data.familyName);
        mLblScore.text = data.score.ToString();
        mLblServer.text = data.serverName;

        base.CommitData();
    }

    private UILabel mLblRank;
    private UILabel mLblFamily;
    private UILabel mLblServer;
    private UILabel mLblScore;
}
