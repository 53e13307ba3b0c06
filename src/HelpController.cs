/*
 * Controls a help panel of toggle titles. A "Select" event closes the title that was open before
 * by sending it a click, then remembers the new title. A "Click" event that carries a string shows
 * that text in mLbText. InitView lays out the table and clicks the remembered title.
 */
using UnityEngine;

public class HelpController
{
    private UILabel mLbText;
    private UITable mTable;
    private UIToggle mLastTitle;
    private GameObject mPrefab;    

    protected void InitView()
    {
        CreateHelpItem();
        mTable.Reposition();
        UICamera.Notify(mLastTitle.gameObject,"OnClick",null);
    }

    private void CreateHelpItem()
    {
    }

    private void OnClickItem(string type,object data)
    {
        if(type == "Select")
        {
            // The previous title is only closed when it is still on and is a different toggle from
            // the one just selected.
            if(mLastTitle != null && mLastTitle.value && !data.Equals(mLastTitle))
            {
                UICamera.Notify(mLastTitle.gameObject, "OnClick", null);
            }
            mLastTitle = data as UIToggle;
        }
        else if(type == "Click")
        {
            ChangeSelect(data);

        }

    }

    protected virtual void ChangeSelect(object data)
    {
        if(data is string)
        {
            mLbText.text = data.ToString();
        }
    }
}
