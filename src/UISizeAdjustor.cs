/*
 * Stretches the attached UIWidget to Config's real screen size plus sizeOffset and moves it to
 * positionOffset, at Start, in edit mode and from the "Execute" context menu.
 */
using UnityEngine;

 
[ExecuteInEditMode]
public class UISizeAdjustor : DisableBehaviour
{	
	public Vector3 positionOffset = Vector3.zero;

	public Vector3 sizeOffset = Vector3.zero;

	protected override void Start ()
	{		
		Resize ();

		base.Start ();
	}
	
    [ContextMenu("Execute")]
	public void Resize ()
	{				
		UIWidget widget = GetComponent<UIWidget> ();
		if ( widget != null ) 
		{						
			widget.width = ( int ) ( Config.RealWidth + sizeOffset.x );
			widget.height = ( int )( Config.RealHeight + sizeOffset.y );						
			transform.localPosition = positionOffset;
			return;
		}		
	}	
}
