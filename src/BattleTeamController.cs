using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module "BattleTeam": replays the team fight that BattleTeamModel fetched (20,2). Each player's hero
/// card walks to the lane of its channel, attackers below and defenders above; round by round the two
/// fighters meet in the middle, the loser falls and the winner counts a streak. Then the result and the
/// report of the rounds (UIBattleTeamReport) show; Close goes back to the city.
/// </summary>
public class BattleTeamController : Controller
{
    private Transform mField;

    private UISprite mResult;

    private GameObject mReportButton;

    private Dictionary<string, UIBattleTeamHeroRender> mCards = new Dictionary<string, UIBattleTeamHeroRender>();

    private BattleTeamFightValue mFight;

    protected override void Start()
    {
        mField = UnityHelper.GetObject(transform, "Field").transform;
        mResult = UnityHelper.GetSprite(transform, "Result");
        mReportButton = UnityHelper.GetObject(transform, "Report");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Report").onClick, OnClickReport);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClickClose);

        mFight = ModelManager.GetModel<BattleTeamModel>().Fight;
        CreateCards(mFight.teamInfo.akinfo, BattleDirection.LeftRight);
        CreateCards(mFight.teamInfo.dfinfo, BattleDirection.Enemy);
        StartCoroutine(PlayRounds());
    }

    private void CreateCards(BattleTeamUserValue[] users, BattleDirection direction)
    {
        GameObject prefab = Load("BattleTeamHeroRender");
        foreach (BattleTeamUserValue user in users)
        {
            UIBattleTeamHeroRender card = NGUITools.AddChild(mField.gameObject, prefab).GetComponent<UIBattleTeamHeroRender>();
            card.Nickname = user.nickName;
            card.Cname = user.cname;
            card.Direction = direction;
            // Channels count from 1, lanes from 0.
            card.Channel = user.channel - 1;
            card.Data = new BattleCardValue { hero_id = user.heroid };
            card.SetWinStreak(direction == BattleDirection.LeftRight);
            card.MoveToChannel(card.Channel);
            mCards[user.userid] = card;
        }
    }

    private IEnumerator PlayRounds()
    {
        yield return new WaitForSeconds(0.5f);
        foreach (BattleTeamRoundValue round in mFight.teamInfo.battleRoundInfo)
        {
            UIBattleTeamHeroRender attacker = mCards[round.userinfo[0].userid];
            UIBattleTeamHeroRender defender = mCards[round.userinfo[1].userid];
            attacker.MoveToCenter(null);
            defender.MoveToCenter(null);
            yield return new WaitForSeconds(0.5f);
            // winSide 1 is the attacker's side, as the report rows read it.
            UIBattleTeamHeroRender winner = round.winSide == 1 ? attacker : defender;
            (winner == attacker ? defender : attacker).MoveToDead();
            winner.Streak();
            winner.MoveToOriginal();
            yield return new WaitForSeconds(0.5f);
        }
        mResult.gameObject.SetActive(true);
        mResult.spriteName = mFight.teamInfo.win == 1 ? "win" : "lose";
        mReportButton.SetActive(true);
        OnClickReport();
    }

    private void OnClickReport()
    {
        GameObject report = NGUITools.AddChild(gameObject, Load("BattleTeamReport"));
        report.GetComponent<UIBattleTeamReport>().Data = new ListCollection(mFight.teamInfo.battleRoundInfo);
    }

    private void OnClickClose()
    {
        ModuleManager.Show("Main");
    }
}
