/*
 * Two plain records: one day's entry with its ResourceValue rewards, and a day and time summary
 * that holds a ListCollection.
 */
using System.Collections.Generic;

public class RechargeRelaxAccListValue
{
	public int day;
	public int has;
	public int cgold;
	public int ngold;
	public List<ResourceValue> reward;
}

public class RechargeRelaxValue
{
	public int curDay;
	public int remainingTime;
	public string time_str;
	public ListCollection listvo;
}
