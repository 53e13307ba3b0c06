/*
 * Pairs an ActionResult with SnatchTreasureItemValue entries, plus the times and num integers.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnatchTreasureValue
{
	public ActionResult actionResult;
	public List<SnatchTreasureItemValue> fragment;
	public int times;
	public int num;
};
