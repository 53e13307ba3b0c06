/// <summary>
/// Partner panel of another player's formation; its "Close" button raises "ON_CLOSE_PARTNER"
/// through onTrigger so the popup goes back to the lineup.
/// </summary>
public class UICheckFormationPartnerController : UIScriptBehaviour
{
    protected override void Start()
    {
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
        base.Start();
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (onTrigger != null)
        {
            onTrigger("ON_CLOSE_PARTNER", null);
        }
    }
}
