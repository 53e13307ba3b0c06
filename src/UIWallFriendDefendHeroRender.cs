/*
 * A list row for an ally's hero stationed on the wall. Start finds the head sprites, name and
 * soldier count labels and the describe, defend and cancel-defend buttons by child path, then
 * wires each button's click to its handler. The describe and defend handlers play the button sound
 * first. The defend handler builds its request parameters only when the row has data.
 */
using UnityEngine;
using ProtoBuf;

public class UIWallFriendDefendHeroRender : UIItemRenderer
{
    /// <summary>
    /// 武将头像
    /// </summary>
    private UISprite mHeadBG;
    /// <summary>
    /// 武将头像
    /// </summary>
    private UISprite mHeadIcon;
    /// <summary>
    /// 姓名
    /// </summary>
    private UILabel mName;
    /// <summary>
    /// 士兵数量
    /// </summary>
    private UILabel mSoilderNum;
    /// <summary>
    /// Button whose click goes to OnCheckFriendDesc.
    /// </summary>
    private UIButton mFriendDesc;
    /// <summary>
    /// Button whose click goes to OnSetFriendDefend; its caption label is cached separately below.
    /// </summary>
    private UIButton mFriendDefend;
    private UILabel mFriendDefendLabel;
    /// <summary>
    /// Button whose click goes to OnSetFriendCancelDefend.
    /// </summary>
    private UIButton mFriendCancelDefend;
    private UILabel mFriendCancelDefendLabel;
    /// <summary>
    /// 武将选中
    /// </summary>
    private GameObject mSelected;
    private GameObject mGoOut;

    protected override void Start()
    {
        mHeadBG = UnityHelper.GetSprite(transform, "Head");
        mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mSoilderNum = UnityHelper.GetLabel(transform, "SoilderNum");
        mFriendDesc = UnityHelper.GetButton(transform, "FriendDesc");
        mFriendDefend = UnityHelper.GetButton(transform, "FriendDefend");
        mFriendDefendLabel = UnityHelper.GetLabel(transform, "FriendDefend/Label");
        mFriendCancelDefend = UnityHelper.GetButton(transform, "FriendCancelDefend");
        mFriendCancelDefendLabel = UnityHelper.GetLabel(transform, "FriendCancelDefend/Label");
        // The buttons must be found first; a missing child path would leave the field null and
        // accessing onClick would throw here.
        EventDelegate.Add(mFriendDesc.onClick, OnCheckFriendDesc);
        EventDelegate.Add(mFriendDefend.onClick, OnSetFriendDefend);
        EventDelegate.Add(mFriendCancelDefend.onClick, OnSetFriendCancelDefend);

        base.Start();
    }

    /// <summary>
    /// 查看盟友
    /// </summary>
    private void OnCheckFriendDesc()
    {
        AudioManager.PlayButtonSound();
    }
    /// <summary>
    /// 设置邀请武将驻防
    /// </summary>
    private void OnSetFriendDefend()
    {
        AudioManager.PlayButtonSound();
        // With no data assigned to the row, no parameters are built.
        if (mData != null) 
        {
            ASObject param=new ASObject();
            // The "used" flag is stored as the string "1", not as a number.
            param["used"] = "1";
        }

    }
    /// <summary>
    /// 设置邀请武将撤防
    /// </summary>
    private void OnSetFriendCancelDefend()
    {

    }

    protected override void CommitData()
    {

    }
}
