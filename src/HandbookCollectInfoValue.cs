/// <summary>
/// Plain id and level pair with no behaviour of its own.
/// </summary>
public class HandbookCollectInfoValue
{
   public int id;
   public int level;
}
