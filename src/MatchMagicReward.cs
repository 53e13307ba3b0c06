using UnityEngine;

/// <summary>
/// Reward tip of the magic match: a panel the match screen shows over itself; "Close" or a tap on
/// the backdrop hides it again.
/// </summary>
public class MatchMagicReward : MonoBehaviour
{
    void Start()
    {
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go) { OnClose(); };
    }

    private void OnClose()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        gameObject.SetActive(false);
    }
}
