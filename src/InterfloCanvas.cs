using System.Collections;
using UnityEngine;

/// <summary>
/// Actions on one friend: Data is an ArrayList of ManageButtonValue, each a button cloned from the
/// hidden "Grid/Button" template whose click hides the menu and raises the entry's ctype; "Returns"
/// only hides it. Name shows whom the actions are for.
/// </summary>
public class InterfloCanvas : UIItemRenderer
{
    private UILabel mName;
    private UIGrid mGrid;
    private GameObject mTemplate;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        mTemplate = UnityHelper.GetObject(mGrid, "Button");
        mTemplate.SetActive(false);
        base.Start();
    }

    public string Name
    {
        set
        {
            if (mName == null)
            {
                mName = UnityHelper.GetLabel(transform, "Name");
            }
            mName.text = value;
        }
    }

    protected override void CommitData()
    {
        ArrayList buttons = mData as ArrayList;
        if (buttons == null)
        {
            return;
        }
        for (int i = 0; i < buttons.Count; i++)
        {
            ManageButtonValue value = buttons[i] as ManageButtonValue;
            GameObject btn = NGUITools.AddChild(mGrid.gameObject, mTemplate);
            btn.SetActive(true);
            btn.name = value.ctype;
            UnityHelper.GetLabel(btn, "Label").text = value.name;
            EventDelegate.Add(btn.GetComponent<UIButton>().onClick, delegate() { OnClickButton(value.ctype); });
        }
        mGrid.repositionNow = true;
    }

    private void OnClickButton(string ctype)
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
        if (ctype != "Returns" && eventHandler != null)
        {
            eventHandler(ctype, null);
        }
    }
}
