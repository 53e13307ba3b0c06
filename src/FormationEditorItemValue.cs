/// <summary>
/// Holds a smallHero_resName string with hero_tid, level and hero_pos integers.
/// </summary>
public class FormationEditorItemValue
{
    public string smallHero_resName;
    public int hero_tid;
    public int level;
    public int hero_pos;
}
