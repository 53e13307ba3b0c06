/*
 * Lets a battle hero card be dropped onto another card, swapping depth and position with it, or
 * onto an empty slot surface, taking that slot's depth and position. A drop anywhere else tweens
 * the card back to where the drag began. Both successful drops report the result to handler in an
 * ASObject with keys pos1 and pos2.
 */
using UnityEngine;

public class UIBattleDragDropHeroRender : UIDragDropItem
{
	public int position;
	
	public Vector3 savePosition;
	
	public EventHandler handler;
	
	public UIBattleDragDropHeroRender()
	{
		
	}
	
	protected override void OnDragDropStart() 
	{
		UIBattleHalfBodyRender render = GetComponent<UIBattleHalfBodyRender>();
		render.BeTopDepth();
		// Kept so that this card, or the card it swaps with, can tween to the spot where the drag
		// started.
		savePosition = transform.localPosition;
		base.OnDragDropStart();
	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{
		UIBattleHalfBodyRender render = GetComponent<UIBattleHalfBodyRender>();
		render.ResetDepth();

		if (mCollider != null)
		{
			mCollider.enabled = true;
		}
		
		UIBattleDragDropHeroRender dragItem2 = surface.GetComponent<UIBattleDragDropHeroRender>();
		if (dragItem2 != null)
		{
			UIBattleHalfBodyRender render2 = dragItem2.GetComponent<UIBattleHalfBodyRender>();
			int depth = render2.Depth;
			int position2 = dragItem2.position;
			render2.Depth = render.Depth;
			render.Depth = depth;
			dragItem2.position = position;
			position = position2;
			TweenPosition.Begin(render2.gameObject, 0.2f, savePosition);
			TweenPosition.Begin(gameObject, 0.2f, render2.transform.localPosition);
		
			if (handler != null) 
			{
				ASObject data = new ASObject();
				// In both branches pos1 is this card's new position and pos2 its previous one; for
				// example, cards at 1 and 3 swapping send pos1 3 and pos2 1.
				data["pos1"] = position;
				data["pos2"] = dragItem2.position;
				handler(data);
			}
			return;
		}
		
		UIBattleDragDropSurface surfaceHandler = surface.GetComponent<UIBattleDragDropSurface>();
		if (surfaceHandler != null)
		{
			int position1 = position;
			render.Depth = surfaceHandler.depth;
			position = surfaceHandler.position;
			TweenPosition.Begin(gameObject, 0.2f, surfaceHandler.transform.localPosition);
		
			if (handler != null) 
			{
				ASObject data = new ASObject();
				data["pos1"] = position;
				data["pos2"] = position1;
				handler(data);
			}
			return;
		}
		

		TweenPosition.Begin(gameObject, 0.2f, savePosition);
	}

	

}
