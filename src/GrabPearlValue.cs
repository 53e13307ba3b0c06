/*
 * Holds an ActionResult with grab_num, a FamilyDragonInfValue list, a hostile_list of integers,
 * recover_time, a MyCrewInfoValue list and page_list.
 */
using System.Collections.Generic;

public class GrabPearlValue
{
    public ActionResult actionResult;
    public int grab_num;
    public List<FamilyDragonInfValue> family_list;
    public List<int> hostile_list;
    public int recover_time;
    public List<MyCrewInfoValue> crew_list;
    public ListCollection page_list;
}
