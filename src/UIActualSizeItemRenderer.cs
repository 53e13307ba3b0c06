/*
 * Item renderer that also stores an actual width and height, read and set through plain
 * properties.
 */
using UnityEngine;

public class UIActualSizeItemRenderer : UIItemRenderer 
{
	protected int mActualWidth;
	protected int mActualHeight;
	
	public int ActualWidth
	{
		get { return mActualWidth; }
		set { mActualWidth = value; }
	}
	
	public int ActualHeight
	{
		get { return mActualHeight; }
		set { mActualHeight = value; }
	}
}
