/*
 * Holds an integer id and a content string, and nothing more.
 */
using UnityEngine;

public class XmlBroadcast
{ 
	public int id;      //序号     
	public string content; //广播内容   
}
