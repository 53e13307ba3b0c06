/*
 * Item renderer whose constructor and CommitData are both empty.
 */
using UnityEngine;
public class UITreasurtHeadItemRenderer : UIItemRenderer
{
	public UITreasurtHeadItemRenderer ()
	{
		
	}	
	
	
	protected override void CommitData ()
	{
	}
}
