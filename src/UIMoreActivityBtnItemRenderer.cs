/*
 * Draws one activity button from a MoreActivityBtnValue: its icon, a red dot when status is 1,
 * and, when select is 1, a box with the icon shrunk from 95 to 90. A click marks the value
 * selected, clears its status and raises Click_activity_button.
 */
using UnityEngine;

public class UIMoreActivityBtnItemRenderer : UIItemRenderer
{
    private UISprite mActivityIcon;
    private UILabel mActivityName;
    private UISprite mActivityBox;
    private UISprite mRedDot;

    protected override void Start()
    {
        mActivityIcon = UnityHelper.GetSprite(transform, "ActivityIcon");
        mActivityName = UnityHelper.GetLabel(transform, "ActivityName");
        mActivityBox = UnityHelper.GetSprite(transform, "ActivityBox");
        mRedDot = UnityHelper.GetSprite(transform, "RedDot");
		mActivityName.text = string.Empty;

        base.Start();
    }

    private void OnClick()
    {
        MoreActivityBtnValue value = mData as MoreActivityBtnValue;
        // The red dot and box change only when CommitData runs again.
        value.select = 1;
        value.status = 0;
        eventHandler.Invoke("Click_activity_button", value);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            MoreActivityBtnValue value = mData as MoreActivityBtnValue;
            mActivityIcon.spriteName = value.activityIcon;
            mRedDot.gameObject.SetActive(value.status==1);
            if (value.select == 1)
            {
                mActivityBox.gameObject.SetActive(true);
                mActivityIcon.width = 90;
                mActivityIcon.height = 90;

            }
            else {
                mActivityBox.gameObject.SetActive(false);
                mActivityIcon.width = 95;
                mActivityIcon.height = 95;
            }
        }
    }
}
