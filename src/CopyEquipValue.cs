/// <summary>
/// Carries an EquipValue's data on top of EquipItemValue: copy reads fields in from an EquipValue,
/// and GetEquipValue builds a new EquipValue from them. Both directions cover the same fourteen
/// fields. EquipValue's major_type, onSuit_Count and isWash have no counterpart here and are not
/// carried, so after a copy followed by GetEquipValue those three read as 0 on the result.
/// </summary>
public class CopyEquipValue : EquipItemValue
{
    public int level;
    public int hero_id;
    public int hpos;
    public int sellPrice;
    public bool isNew;
    public int evolve_lv;
    public AttributeAddValue property_add;
    public AttributeAddValue wash_data;
    public ForgeEquipEvolveAddValue evolve_show;
    public int refine;
    public int refine_exp;

    public void copy(object value)
    {
        EquipValue equip = value as EquipValue;
        // A null argument, or one that is not an EquipValue, leaves every field as it was.
        if (equip != null)
        {
            base.etid = equip.etid;
            base.item_id = equip.item_id;
            this.level = equip.level;
            this.hero_id = equip.hero_id;
            this.hpos = equip.hpos;
            base.num = equip.num;
            this.sellPrice = equip.sellPrice;
            this.property_add = equip.property_add;
            this.wash_data = equip.wash_data;
            this.isNew = equip.isNew;
            this.evolve_lv = equip.evolve_lv;
            this.evolve_show = equip.evolve_show;
            this.refine = equip.refine;
            this.refine_exp = equip.refine_exp;
        }
    }

    /// <summary>
    /// Each call returns a fresh EquipValue, so changing its int and bool fields does not touch
    /// this object.
    /// </summary>
    public EquipValue GetEquipValue()
    {
        EquipValue equip = new EquipValue();
        equip.etid = base.etid;
        equip.item_id = base.item_id;
        equip.level = this.level;
        equip.hero_id = this.hero_id;
        equip.hpos = this.hpos;
        equip.num = base.num;
        equip.sellPrice = this.sellPrice;
        equip.property_add = this.property_add;
        equip.wash_data = this.wash_data;
        equip.isNew = this.isNew;
        equip.evolve_lv = this.evolve_lv;
        equip.evolve_show = this.evolve_show;
        equip.refine = this.refine;
        equip.refine_exp = this.refine_exp;
        return equip;
    }
}
