/*
 * Plain record: an id plus name, info, add_attribute and icon strings.
 */
using UnityEngine;

public class XmlAttributegameAltar
{
	public int id;
	public string name;
	public string info;
	public string add_attribute;
	public string icon;
}
