/// <summary>
/// Replays a battle report by its battle_key (fighting, tournament and dojo records).
/// </summary>
public class ReportModel : Model
{
    public void DoReport(string battleKey)
    {
        ModelManager.GetModel<BattleModel>().StartReportBattle(battleKey);
    }
}
