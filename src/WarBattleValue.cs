/// <summary>
/// Single battle response; battle_key is handed to ReportModel to play the report.
/// </summary>
public class WarBattleValue {
    public ActionResult actionResult;
    public BattleInfoVO info;
}

public class BattleInfoVO {
    public string battle_key;
    public int win_flag;
}
