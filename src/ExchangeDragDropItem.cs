using UnityEngine;

/// <summary>
/// Drag-and-drop of a cell that can swap places with another cell: dropped on a cell holding the
/// same component, the two cells trade positions, otherwise it goes back where it was. The owner
/// turns it off while swapping is not allowed.
/// </summary>
public class ExchangeDragDropItem : UIDragDropItem
{
    private Vector3 mStartPosition;

    protected override void OnDragDropStart()
    {
        mStartPosition = transform.localPosition;
        base.OnDragDropStart();
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        ExchangeDragDropItem other = surface != null ? surface.GetComponent<ExchangeDragDropItem>() : null;
        if (other != null && other != this)
        {
            transform.localPosition = other.transform.localPosition;
            other.transform.localPosition = mStartPosition;
        }
        else
        {
            transform.localPosition = mStartPosition;
        }
    }
}
