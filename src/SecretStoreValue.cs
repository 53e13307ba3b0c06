/*
 * Like the refresh result, it holds an ActionResult and an entry list, plus several integer
 * counters and limits.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecretStoreValue
{
	public ActionResult actionResult;
	public List<SecretStoreItemValue> shopList;
	public int seyen;
	public int fnum;
	public int ctime;
	public int fcount;
	public int ngold;
	public int max;
}
