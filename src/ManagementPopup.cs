/*
 * Shows a popup menu with one button per ManageButtonValue, each cloned from a hidden template.
 * Open loads the prefab, creates it and sets mButtons, mTarget and mHandler at once, so they are
 * in place when Unity later calls Start, which builds the buttons. A click closes the popup, then
 * passes the button's ctype and the target to the handler.
 */
using System.Collections;
using UnityEngine;

namespace Phantom
{
    /// <summary>
    /// Guild management menu: one button per ManageButtonValue, cloned from the hidden
    /// "Popup/Grid/Button" template. A click closes the popup and hands the entry's ctype to the
    /// handler.
    /// </summary>
    public class ManagementPopup : MonoBehaviour
    {
        /// <summary>
        /// Set only by Open; Start reads mButtons without a null check, so the popup must be
        /// created through Open.
        /// </summary>
        private ArrayList mButtons;
        private object mTarget;
        private TypeEventHandler mHandler;

        void Start()
        {
            UILabel title = UnityHelper.GetLabel(transform, "Popup/Title");
            // The title gets the member's nickname only when the target is a
            // FamilyMemberInfoValue; with Show's null target it keeps its prefab text.
            FamilyMemberInfoValue member = mTarget as FamilyMemberInfoValue;
            if (title != null && member != null)
            {
                title.text = member.nickname;
            }
            UIGrid grid = UnityHelper.Get<UIGrid>(transform, "Popup/Grid");
            GameObject template = UnityHelper.GetObject(grid, "Button");
            template.SetActive(false);
            for (int i = 0; i < mButtons.Count; i++)
            {
                ManageButtonValue value = mButtons[i] as ManageButtonValue;
                GameObject btn = NGUITools.AddChild(grid.gameObject, template);
                btn.SetActive(true);
                btn.name = value.ctype;
                UnityHelper.GetLabel(btn, "Label").text = value.name;
                // value is declared inside the loop, so each delegate keeps its own entry's ctype.
                EventDelegate.Add(btn.GetComponent<UIButton>().onClick, delegate() { OnClickButton(value.ctype); });
            }
            grid.repositionNow = true;
            UIButton close = UnityHelper.GetButton(transform, "Popup/Close");
            EventDelegate.Add(close.onClick, Close);
        }

        private void OnClickButton(string ctype)
        {
            AudioManager.PlayButtonSound();
            // The popup is closed first, so the handler runs with this menu already removed.
            Close();
            if (mHandler != null)
            {
                mHandler(ctype, mTarget);
            }
        }

        private void Close()
        {
            PopupManager.RemovePopup(gameObject);
        }

        /// <summary>
        /// Opens a popup from view "ArmyGroup/&lt;prefab&gt;" listing buttons; target goes back to
        /// the handler with the chosen ctype.
        /// </summary>
        public static void Open(string prefab, ArrayList buttons, object target, TypeEventHandler handler)
        {
            GameObject asset = AssetManager.LoadAtModule(prefab, "ArmyGroup");
            if (asset == null)
            {
                // A missing prefab opens nothing, and the handler is never called.
                return;
            }
            GameObject go = Instantiate(asset) as GameObject;
            ManagementPopup popup = go.GetComponent<ManagementPopup>();
            popup.mButtons = buttons;
            popup.mTarget = target;
            popup.mHandler = handler;
            PopupManager.AddPopup(go, true, true, null, true);
        }

        public static void Show(ArrayList buttons, TypeEventHandler handler)
        {
            // Show passes a null target, so the handler receives null as its data.
            Open("ManagementPopup", buttons, null, handler);
        }
    }
}
