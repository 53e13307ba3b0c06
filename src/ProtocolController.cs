/*
 * Hooks the Bottom/Button click to notify the login model with "ContinueGame", then destroy this
 * screen.
 */
using UnityEngine;

public class ProtocolController : MonoBehaviour
{
    private LoginModel mModel;

    void Start()
    {
        mModel = ModelManager.GetModel<LoginModel>();

        UIButton btn = UnityHelper.GetButton(transform, "Bottom/Button");
        EventDelegate.Add(btn.onClick, OnContinue);
    }

    private void OnContinue()
    {
        mModel.NotifyAnObserver("ContinueGame", null);
        // Destroying the object removes the button, so it fires once.
        Object.Destroy(gameObject);
    }
}
