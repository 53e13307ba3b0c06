using UnityEngine;

/// <summary>
/// Puts a module's origin at the top centre of the screen, offset.y lower and offset.x to the
/// right: module views are built downward from their origin. Reposition applies a new offset.
/// </summary>
public class UIModuleAnchor : MonoBehaviour
{
    public Vector2 offset;

    private void Start()
    {
        Reposition();
    }

    public void Reposition()
    {
        if (UIRoot.list.Count == 0)
        {
            return;
        }
        Transform root = UIRoot.list[0].transform;
        transform.position = root.TransformPoint(new Vector3(offset.x, Config.RealHeight / 2f - offset.y, 0f));
    }
}
