using UnityEngine;

/// <summary>
/// Sets the height of the widget beside it to the height of its content: the active children
/// of target (of this object when target is not set). resizeNow resizes at the end of the frame.
/// </summary>
public class UIAutoSize : MonoBehaviour
{
    public Transform target;

    public bool resizeNow;

    private void LateUpdate()
    {
        if (resizeNow)
        {
            resizeNow = false;
            Resize();
        }
    }

    public void Resize()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget == null)
        {
            return;
        }

        Transform content = target != null ? target : transform;
        bool found = false;
        Bounds bounds = new Bounds();
        for (int i = 0; i < content.childCount; i++)
        {
            Transform child = content.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, child);
            if (b.size == Vector3.zero)
            {
                continue;
            }
            if (found)
            {
                bounds.Encapsulate(b);
            }
            else
            {
                bounds = b;
                found = true;
            }
        }

        if (found)
        {
            widget.height = Mathf.RoundToInt(bounds.size.y);
        }
    }
}
