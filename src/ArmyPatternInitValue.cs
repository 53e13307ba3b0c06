namespace AssetBundles
{
    /// <summary>
    /// Guild pattern reply; pattern is "part1,part2,part3,part4" (XmlPattern ids).
    /// </summary>
    public class ArmyPatternInitValue
    {
        public string pattern;
    }
}
