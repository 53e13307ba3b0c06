/// <summary>
/// Plain data holders filled from server replies: the city boss info, the result of inserting a
/// puzzle piece, and the puzzle state with its reward.
/// </summary>
public class CityBossInfoValue
{
	public int face_id;
	public int fight_count;
	public int star;
	public int win_num;
	public int power;
	public int mtime;
	public int fight_max;
	public int cdtime;
	public int done;
}

public class CityBossInsertValue
{
    public int[] pintu;
    public ResourceValue[] reward;
    public ResourceValue next;
}

public class CityBossPuzzleValue
{
    public int[] pintu;
    public ResourceValue reward;
}
