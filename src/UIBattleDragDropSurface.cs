/*
 * Marks an empty drop slot whose position and depth a dropped hero card takes over.
 */
using UnityEngine;

public class UIBattleDragDropSurface : MonoBehaviour
{
	public GameObject itemRenderer = null;
	
	public int position;
	
	public int depth;
	
	public UIBattleDragDropSurface()
	{
		
	}
	


}
