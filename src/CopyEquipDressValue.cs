/// <summary>
/// Carries EquipDressValue data in EquipItemValue form: copy reads etid, item_id, major_type, level
/// and hpos in, and GetEquipDressValue writes them out to a new object.
/// </summary>
public class CopyEquipDressValue : EquipItemValue
{
    public int major_type;
    public int level;
    public int hpos;

    public void copy(object value)
    {
        EquipDressValue dress = value as EquipDressValue;
        // A null argument, or one that is not an EquipDressValue, leaves all fields unchanged.
        if (dress != null)
        {
            base.etid = dress.etid;
            base.item_id = dress.item_id;
            this.major_type = dress.major_type;
            this.level = dress.level;
            this.hpos = dress.hpos;
        }
    }

    public EquipDressValue GetEquipDressValue()
    {
        EquipDressValue dress = new EquipDressValue();
        dress.etid = base.etid;
        dress.item_id = base.item_id;
        dress.major_type = this.major_type;
        dress.level = this.level;
        dress.hpos = this.hpos;
        return dress;
    }
}
