/*
 * Renders one invitation list item and reports the player's answer. Start looks up the item frame,
 * icon, stars and labels and hooks up the two buttons. CommitData resolves the invite's wealth_id
 * to an XmlWealth, then that entry's map to an XmlItemDirect, which supplies the icon, the
 * quality-based frames, the name colour and the star count. Confirm and Cancel pass their name and
 * the current data to eventHandler when one is set.
 */
using UnityEngine;

public class UICityInviteRender : UIItemRenderer
{
    private UISprite mBorder;
    private UISprite mColor;
    private UISprite mIcon;
    private UISprite[] mStars;
    private UILabel mNickname;
    private UILabel mItemName;

    protected override void Start()
    {
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        GameObject stars = UnityHelper.GetObject(transform, "Stars");
        // The true flag includes inactive stars; this matters because CommitData deactivates some
        // of them, and a later item may need them again.
        mStars = stars.GetComponentsInChildren<UISprite>(true);
        mNickname = UnityHelper.GetLabel(transform, "Nickname");
        mItemName = UnityHelper.GetLabel(transform, "ItemName");
        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
        UIButton cancel = UnityHelper.GetButton(transform, "Cancel");
        EventDelegate.Add(confirm.onClick, new EventDelegate.Callback(OnClickConfirm));
        EventDelegate.Add(cancel.onClick, new EventDelegate.Callback(OnClickCancel));
        base.Start();
    }

    protected override void CommitData()
    {
        CityInviteValue data = mData as CityInviteValue;

        if (data != null)
        {
            XmlWealth wealth = XmlModel.Get<XmlWealth>(data.wealth_id);
            XmlItemDirect direct = XmlModel.Get<XmlItemDirect>(wealth.map);
            mIcon.spriteName = direct.head_icon;
            mColor.spriteName = "frame_color_" + direct.quality;
            mBorder.spriteName = "item_frame_" + direct.quality;
            mNickname.text = "[00ffff]" + data.nickname + "[-] [ffff00]邀請您加入";
            mItemName.text = direct.name;
            mItemName.color = ColorConfig.GetColor(direct.quality);

            // Quality sets how many stars are visible; for example, quality 3 shows the first
            // three.
            for (int i = 0; i < mStars.Length; ++i)
            {
                mStars[i].gameObject.SetActive(i < direct.quality);
            }
        }
    }

    private void OnClickConfirm()
    {
        if (eventHandler != null)
        {
            eventHandler("Confirm", mData);
        }
    }

    private void OnClickCancel()
    {
        if (eventHandler != null)
        {
            eventHandler("Cancel", mData);
        }
    }
}
