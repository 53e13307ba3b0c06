/// <summary>
/// Red dot change of one guild navigation tab (type is the tab name, state 1 shows the dot).
/// </summary>
public class ArmyNavigationUpdateFlagValue
{
    public string type;
    public int state;
}
