/*
 * Draws one help title. Clicking it reports the row's own UIToggle as "Select", which
 * HelpController.OnClickItem uses to close the title that was open before.
 */
using UnityEngine;

public class UIHelpItemRender : UIItemRenderer
{
    private UILabel mLbTitle;
    private UIGrid mGrid;
    private GameObject mButtonPrefab;

    protected override void Start()
    {
        mLbTitle = UnityHelper.GetLabel(transform,"lbTitle");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Tween");        

        // Assigning onClick replaces any handler already attached to the row's listener.
        UIEventListener.Get(gameObject).onClick = OnClickTitle;
        base.Start();
    }

    protected override void CommitData()
    {       

    }

    private void OnClickTitle(GameObject go)
    {
        if(eventHandler != null)
        {
            eventHandler.Invoke("Select", gameObject.GetComponent<UIToggle>());
        }
    }

    private void OnClickButton(GameObject go)
    {

    }

}
