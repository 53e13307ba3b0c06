/*
 * Data shapes for cup info; get equal to 1 marks a collected reward.
 */
using UnityEngine;
using System.Collections.Generic;

public class CupPlayInfoVO
{
	public ActionResult actionResult;
	public List<CupPlayValue> reward;
}

public class CupPlayValue : ResourceValue
{
	public int get;
}
