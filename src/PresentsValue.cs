/*
 * Plain data holder that pairs an ActionResult with counts, texts and a ResourceValue reward list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentsValue
{
	public ActionResult actionResult;
	public string aname;
	public string time_str;
	public string desc;
	public int count;
	public int next_count;
	public List<ResourceValue> can_get_reward;
}
