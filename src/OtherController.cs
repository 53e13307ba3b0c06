/*
 * Wires every UIButton under Center/Navigation to one handler. The handler treats the clicked
 * button's object name as a module name, so renaming a button changes what it opens; "Login"
 * returns to login instead.
 */
using UnityEngine;

public class OtherController : Controller
{
    protected override void Start()
    {
        GameObject navigation = UnityHelper.GetObject(transform, "Center/Navigation");
        UIButton[] btns = navigation.GetComponentsInChildren<UIButton>();

        for (int i = 0; i < btns.Length; i++)
        {
            EventDelegate.Add(btns[i].onClick, OnClickNavigation);
        }

        UIButton btnClose = UnityHelper.GetButton(transform, "Center/Close");
        EventDelegate.Add(btnClose.onClick, OnClose);
    }

    private void OnClickNavigation()
    {
        string module = UIButton.current.name;

        if (module == "Login")
        {
            GameManager.GetInstance().RetrunLogin();
        }
        else
        {
            ModuleManager.Show(module);
        }
    }

    private void OnClose()
    {
        // Hides this module's own object.
        ModuleManager.Hide(gameObject, true);
    }
}
