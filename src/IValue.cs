/// <summary>
/// Marker of the value objects a reward converts to (see ResourceValue.ToValueByBID).
/// </summary>
public interface IValue
{
}
