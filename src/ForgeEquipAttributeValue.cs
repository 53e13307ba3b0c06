/// <summary>
/// A pair of "type,value" forge attribute strings; rightAttribute may be null.
/// </summary>
public class ForgeEquipAttributeValue{
    public string leftAttribute;
    public string rightAttribute;
}
