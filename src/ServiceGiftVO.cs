/*
 * Plain record: flag, day, type and a ResourceValue award list.
 */
using System.Collections.Generic;

public class ServiceGiftVO
{
	public int flag;
	public List<ResourceValue> award;
	public int day;
	public int type;
}
