/*
 * Wraps a StoneValue together with an isSelected flag.
 */
using UnityEngine;

public class StoneCheckValue
{
    public StoneValue stone;
    public bool isSelected;
}
