/*
 * Mutable record for one treasure stone item that can be overwritten in place from another
 * instance.
 */
using UnityEngine;

public class TreasureStoneValue
{
    public int etid;
    public int item_id;
    public int major_type;
    public int num;
    public int hpos;
    public int position;

    /// <summary>
    /// Copies all six fields from value; a null value throws.
    /// </summary>
    public void UpdateValue(TreasureStoneValue value)
    {
        etid = value.etid;
        item_id = value.item_id;
        major_type = value.major_type;
        num = value.num;
        hpos = value.hpos;
        position = value.position;
    }

}
