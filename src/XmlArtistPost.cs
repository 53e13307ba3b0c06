/*
 * An id paired with thank_dec text, with no other state.
 */
using UnityEngine;

public class XmlArtistPost
{
	public int id;      //公告id
	public string thank_dec;
}
