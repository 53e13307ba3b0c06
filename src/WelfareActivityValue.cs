/*
 * Holds an ActionResult plus name, description, time text and a remainingTime integer.
 */
using UnityEngine;


public class WelfareActivityValue
{
	public ActionResult actionResult;
	public string time_str;
	public string aname;
	public string desc;
	public int remainingTime;
}
