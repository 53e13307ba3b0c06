using UnityEngine;

/// <summary>
/// Tip shown for a treasure in the handbook: treasures are won by snatching, so "Go" opens the
/// SnatchTreasure module and "Close" hides the tip.
/// </summary>
public class ChartTreasureTipController : MonoBehaviour
{
    void Start()
    {
        EventDelegate.Add(UnityHelper.GetButton(transform, "Go").onClick, OnGo);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
    }

    private void OnGo()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
        ModuleManager.Show("SnatchTreasure");
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
