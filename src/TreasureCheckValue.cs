/*
 * Wraps a TreasureValue together with an isSelected flag.
 */
using UnityEngine;

public class TreasureCheckValue
{
    public TreasureValue treasure;
    public bool isSelected;
}
