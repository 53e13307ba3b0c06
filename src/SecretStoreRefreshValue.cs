/*
 * Pairs an ActionResult with a SecretStoreItemValue list and a dfrom integer.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecretStoreRefreshValue
{
	public ActionResult actionResult;
	public List<SecretStoreItemValue> shopList;
	public int dfrom;
}
