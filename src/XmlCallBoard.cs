/*
 * Plain record: seri and arrange integers plus picture, title, reward and content strings.
 */
using UnityEngine;

public class XmlCallBoard
{
	public int seri; 
	public int arrange;   
	public string board_picture;   
	public string board_title; 
	public string board_reward;   
	public string board_content;   
}
