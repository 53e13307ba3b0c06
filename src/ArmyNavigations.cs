using UnityEngine;

namespace Phantom
{
    /// <summary>
    /// Guild navigation bar. Its buttons (Manage, Member, Pattern, Chat, Dynamic, Cangku = the warehouse, Return) raise
    /// their own name through eventHandler; OnShow makes one guild window visible, and each button
    /// holds a "Flag" child that OnUpdateFlag turns on or off.
    /// </summary>
    public class ArmyNavigations : UIItemRenderer
    {
        private static readonly string[] BUTTONS = { "Manage", "Member", "Pattern", "Chat", "Dynamic", "Cangku", "Return" };

        protected override void Start()
        {
            for (int i = 0; i < BUTTONS.Length; i++)
            {
                UIButton btn = UnityHelper.GetButton(transform, "Buttons/" + BUTTONS[i]);
                if (btn == null)
                {
                    continue;
                }
                string type = BUTTONS[i];
                EventDelegate.Add(btn.onClick, delegate() { OnClickButton(type); });
            }
            base.Start();
        }

        private void OnClickButton(string type)
        {
            AudioManager.PlayButtonSound();
            if (eventHandler != null)
            {
                eventHandler(type, null);
            }
        }

        /// <summary>
        /// Shows a guild window; the controller hides the others before calling this.
        /// </summary>
        public void OnShow(Component win)
        {
            win.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the member window on a tab: 1 the member list, 2 the applications.
        /// </summary>
        public void OnShow(ArmyMemberWin win, int tab)
        {
            win.gameObject.SetActive(true);
            win.ShowTab(tab);
        }

        /// <summary>
        /// Loads a module (an activity such as "GroupWar") under parent and returns it, so the caller
        /// can destroy it when another window opens. Null when the module has no view.
        /// </summary>
        public GameObject OnShow(string moduleName, Transform parent)
        {
            GameObject module = AssetManager.LoadModule(moduleName);
            if (module != null)
            {
                module.transform.parent = parent;
                module.transform.localPosition = Vector3.zero;
                module.transform.localScale = Vector3.one;
            }
            return module;
        }

        /// <summary>
        /// Shows the flag of the button named by value.type while value.state is 1.
        /// </summary>
        public void OnUpdateFlag(ArmyNavigationUpdateFlagValue value)
        {
            GameObject flag = UnityHelper.GetObject(transform, "Buttons/" + value.type + "/Flag");
            if (flag != null)
            {
                flag.SetActive(value.state == 1);
            }
        }
    }
}
