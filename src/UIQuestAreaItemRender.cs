/*
 * Represents a quest area, finding its button, name label, locker and highlight sprite by child
 * path, and routes button clicks to OnClickItem.
 */
using ASGame;
using UnityEngine;
public class UIQuestAreaItemRender : UIItemRenderer
{
    UIButton mBtn;
    UILabel mLblName;
    UISprite mSelectLight;
    GameObject mLocker;
    UILabel mLockerLabel;
    protected override void Start()
    {
        mBtn = UnityHelper.GetButton(transform, "Button");
        // This path is resolved under the button, and the locker label's path under the locker.
        mLblName = UnityHelper.GetLabel(mBtn, "LabelName");
        mLocker = UnityHelper.GetObject(transform, "Locker");
        mLockerLabel = UnityHelper.GetLabel(mLocker, "Label");
        UIEventListener.Get(mBtn.gameObject).onClick = OnClickItem;
        mSelectLight = UnityHelper.GetSprite(transform, "Button/Sprite");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
        }
    }

    private void OnClickItem(GameObject go)
    {
    }
}
