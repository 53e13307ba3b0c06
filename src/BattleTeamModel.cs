/// <summary>
/// Team battles (guild boss teams, treasure-map teams). The server computes the fight and pushes
/// its battle_key; the team fight itself is fetched with 20,2 and shown by the "BattleTeam" module.
/// </summary>
public class BattleTeamModel : Model
{
    private SocketManager mSocketManager;

    private BattleTeamFightValue mFight;

    /// <summary>
    /// The last team fight fetched, which the "BattleTeam" module replays.
    /// </summary>
    public BattleTeamFightValue Fight
    {
        get { return mFight; }
    }

    public BattleTeamModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // The reply's data arrives as a BattleTeamFightValue; ArmyGroupModel also listens to 20,2.
        mSocketManager.RegisterProtocol(20, 2, typeof(BattleTeamFightValue));
        mSocketManager.RegisterCallback(20, 2, OnTeamFightCallback, true);
    }

    private void OnTeamFightCallback(ASObject response, ASObject request)
    {
        BattleTeamFightValue fight = response["data"] as BattleTeamFightValue;
        if (fight == null || !ActionResult.Check(fight.actionResult))
        {
            if (fight != null && fight.actionResult != null && fight.actionResult.status == 0)
            {
                LabelAlert.Show(fight.actionResult.msg);
            }
            return;
        }
        mFight = fight;
        // A replay (treasure map report) and a live dungeon fight are shown by the same module.
        ModuleManager.Show("BattleTeam");
    }

    /// <summary>
    /// Plays the guild-dungeon team fight named by the push's battle_key.
    /// </summary>
    public void StartDungeonBattle(string key)
    {
        DoGetTeamFight(key);
    }

    /// <summary>
    /// Replays a finished team fight (treasure map).
    /// </summary>
    public void StartReportBattle(string key)
    {
        DoGetTeamFight(key);
    }

    private void DoGetTeamFight(string key)
    {
        ASObject request = new ASObject();
        request["battle_key"] = key;
        mSocketManager.PushMessage(20, 2, request);
    }
}
