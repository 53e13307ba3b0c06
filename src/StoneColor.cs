/// <summary>
/// Quality indexes of ColorConfig.QulityStr used to colour stones (7 is yellow).
/// </summary>
public enum StoneColor
{
    GREEN = 2,
    BLUE = 3,
    PURPLE = 4,
    ORANGE = 5,
    GOLD = 7,
}
