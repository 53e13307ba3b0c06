/// <summary>
/// One line of the guild activity feed (view "FamilyDynamicItemRenderer" of the ArmyGroup module, listed by
/// ArmyDynamicWin): data is a FamilyHistoryInfoValue, its text shown in "Desc".
/// </summary>
public class UIFamilyDynamicItemRenderer : UIItemRenderer
{
    protected override void CommitData()
    {
        FamilyHistoryInfoValue value = mData as FamilyHistoryInfoValue;
        if (value != null)
        {
            UnityHelper.GetLabel(transform, "Desc").text = value.desc;
        }
    }
}
