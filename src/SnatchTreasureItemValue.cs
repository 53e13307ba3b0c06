/*
 * Holds a treaid with its TreasureFragmentValue list and an isSelected flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnatchTreasureItemValue
{
	public int treaid;
	public int tpye;
	public List<TreasureFragmentValue> frag;

    public bool isSelected;
}
