/// <summary>
/// What the linkage screen calls on LinkageModel.
/// </summary>
public interface ILinkageModel
{
    void AddObserver(string type, NotificationObserver observer);
    void RemoveObserver(string type, NotificationObserver observer);
    void DoInitialize();
    void DoSetup(int id, int pos);
    void DoStrengthen(int id);
    ListCollection GetBackupLinkages();
    ListCollection GetStrengthenLinkages();
    LinkageCellValue GetLinkageCell(int pos);
}
