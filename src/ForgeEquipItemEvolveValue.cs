/*
 * Holds one item's evolve state: its ids, level and experience, the shown stat bonuses, a random
 * value and a list of award entries.
 */
using System.Collections.Generic;

public class ForgeEquipItemEvolveValue {
    public int etid;
    public int item_id;
    public int evolve_lv;
    public int evolve_exp;
    public ForgeEquipEvolveAddValue evolve_show;
    public int random;
    public List<ForgeEquipReturnMaterialItemValue> award;
}
