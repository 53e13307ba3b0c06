/*
 * Plain fields describing one store entry, with two boolean flags.
 */
using UnityEngine;

public class SecretStoreItemValue
{
	public int bid;
	public string ctype;
	public int id;
	public int sid;
	public int num;
	public int has;
	public bool isPartner;
	public bool isOnline;
}
