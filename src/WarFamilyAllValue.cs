/*
 * Family ranking response: one block per dojo, each holding its ranked families.
 */
using System.Collections.Generic;
public class WarFamilyAllValue {
    public ActionResult actionResult;
    public List<RankFamilyAllValue> info;
}

public class RankFamilyAllValue {
    public int dojo;
    public List<FamilyVO> info;
    public bool isLast;
}
