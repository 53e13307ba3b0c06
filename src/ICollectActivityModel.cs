using System.Collections.Generic;

/// <summary>
/// What the collection handbook canvases call on CollectActivityModel.
/// </summary>
public interface ICollectActivityModel
{
    int SelectedHandbookType { get; }
    int SelectedHandbookId { get; }
    List<CollectHandbookOpenItemValue> GetCollectHandbookOpenItemValueByType(int type);
    ListCollection GetListHandbookCellByType(int handbookId);
    ListCollection GetListAchievementByType(int type, int handbookId);
    void DoHandbookActivating(ASObject obj);
}
