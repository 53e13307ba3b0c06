using UnityEngine;

/// <summary>
/// Fits a view made for the 640-unit design width into a narrower screen by scaling it down
/// evenly; on a screen at least that wide the view keeps scale 1. ReStart applies it again, e.g.
/// after the owner changed the scale.
/// </summary>
public class UIFullWidthAdjustor : MonoBehaviour
{
    private void Start()
    {
        ReStart();
    }

    public void ReStart()
    {
        float scale = Mathf.Min(1f, Config.RealWidth / Config.DesignWidth);
        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
