using UnityEngine;

/// <summary>
/// One row of the guild list (views "ArmyGroupItemRenderer" and "ArmyGroupListItemRenderer" of the
/// ArmyGroup module; ArmyGroupListWin). Data is a FamilyListValue. A guildless player's row holds an
/// Apply button that applies (have_apply 0) or cancels the application (have_apply 1); the
/// placeholder row the model appends after ten rows (family_id 999999, have_apply -1) shows only its
/// More button, which asks for the next page.
/// </summary>
public class UIArmyGroupItemRenderer : UIItemRenderer
{
    private UIButton mApplyBtn;
    private UILabel mApplyLabel;
    private GameObject mMore;

    protected override void Start()
    {
        mApplyBtn = UnityHelper.GetButton(transform, "Apply");
        if (mApplyBtn != null)
        {
            mApplyLabel = UnityHelper.GetLabel(mApplyBtn, "Label");
            EventDelegate.Add(mApplyBtn.onClick, OnApply);
        }
        mMore = UnityHelper.GetObject(transform, "More");
        EventDelegate.Add(mMore.GetComponent<UIButton>().onClick, OnMore);
        base.Start();
    }

    protected override void CommitData()
    {
        FamilyListValue value = mData as FamilyListValue;
        if (value == null)
        {
            return;
        }
        bool more = value.have_apply == -1;
        mMore.SetActive(more);
        UnityHelper.GetObject(transform, "Info").SetActive(!more);
        if (more)
        {
            return;
        }
        UnityHelper.GetLabel(transform, "Info/Index").text = value.index.ToString();
        UnityHelper.GetLabel(transform, "Info/Name").text = value.family_name + " Lv." + value.level;
        UnityHelper.GetLabel(transform, "Info/Member").text = value.cur_player + "/" + value.max_player;
        UnityHelper.GetLabel(transform, "Info/Owner").text = value.owner_name;
        UnityHelper.GetLabel(transform, "Info/Desc").text = value.outside_desc;
        if (mApplyLabel != null)
        {
            mApplyLabel.text = value.have_apply == 1 ? "取消申請" : "申請";
        }
    }

    private void OnApply()
    {
        AudioManager.PlayButtonSound();
        FamilyListValue value = mData as FamilyListValue;
        eventHandler(value.have_apply == 1 ? "Cance_apply_family" : "Apply_family", value.family_id);
    }

    private void OnMore()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Get_more_family", null);
    }
}
