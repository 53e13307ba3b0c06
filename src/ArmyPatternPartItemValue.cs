namespace AssetBundles
{
    /// <summary>
    /// One selectable part of the guild pattern designer.
    /// </summary>
    public class ArmyPatternPartItemValue
    {
        public XmlPattern pattern;
        public bool isSelected;
    }
}
