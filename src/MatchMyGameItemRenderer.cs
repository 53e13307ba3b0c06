/*
 * Renders one row of the player's match results. Start adds a full-size goods card with its name
 * label hidden and finds the level, name, round and result widgets. CommitData casts mData to
 * MatchMagicalMyGameVO and shows the hero card, hf_level, hf_nickname with an optional family
 * name, the round title from XmlDuelRule, and a win or lose sprite. The row button passes the
 * item's battle_key to ReportModel.DoReport.
 */
using UnityEngine;

public class MatchMyGameItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;//勇者卡牌
    private UILabel mLevel;
    private UILabel mName;
    private UILabel mRound;
    private UISprite mResults;
    private UIButton mButton;

    protected override void Start()
    {
        GameObject target = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = Object.Instantiate(target) as GameObject;
        go.transform.parent = gameObject.transform;
        // The card is placed at (-240, -80) at full scale, at the left edge of the row.
        go.transform.localPosition = new Vector3(-240, -80, 0);
        go.transform.localScale = Vector3.one;
        mItemRender = go.GetComponent<UIGoodsItemRenderer>();
        UILabel label = UnityHelper.GetLabel(mItemRender, "Name");
        label.gameObject.SetActive(false); 
        UnityEngine.Transform parent = UnityHelper.Get<UnityEngine.Transform>(transform, "Player");
        mLevel = UnityHelper.Get<UILabel>(parent,"LabelLevel");
        mName = UnityHelper.Get<UILabel>(parent,"Name");
        mRound = UnityHelper.Get<UILabel>(parent,"Match");
        mResults = UnityHelper.Get<UISprite>(transform, "Results");
        mButton = UnityHelper.Get<UIButton>(transform,"Button");
        EventDelegate.Add(mButton.onClick, OnClickButton);
        base.Start();
    }

    private void OnClickButton()
    {
        AudioManager.PlayButtonSound();
        ReportModel reportModel = ModelManager.GetModel<ReportModel>();
        // mData must be a MatchMagicalMyGameVO; the cast throws for any other type.
        MatchMagicalMyGameVO data = (MatchMagicalMyGameVO)mData;
        reportModel.DoReport(data.battle_key);
    }

    protected override void CommitData()
    {
        MatchMagicalMyGameVO data = (MatchMagicalMyGameVO)mData;
      
        //勇者卡牌
        ResourceValue rv = new ResourceValue();
        rv.id = data.hero_id;
        rv.ctype = "hero";
        mItemRender.Data = rv.ToValue();
        mLevel.text = data.hf_level.ToString();
        mLevel.MakePixelPerfect();
        //名字
        if (data.hf_fname != string.Empty)
        {
            mName.text = data.hf_nickname + " [ff6600][" + data.hf_fname + "]";
        }
        else
        {
            mName.text = data.hf_nickname;
        }
        mName.MakePixelPerfect();
        //比賽名稱
        mRound.text = XmlModel.Get<XmlDuelRule>(data.round).duel_round;
        mRound.MakePixelPerfect();
        //輸贏
        if (data.win == 1)
        {
            mResults.spriteName = "win";
        }
        else
        {
            mResults.spriteName = "lose";
        }
        mResults.MakePixelPerfect();
    }
}
