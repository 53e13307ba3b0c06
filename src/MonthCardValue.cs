/*
 * Holds an ActionResult, buy_status, left_day, is_get, a ResourceValue reward list, max_day,
 * have_pay, need_gold and a LuxuryMonthCardValue.
 */
using System.Collections.Generic;

public class MonthCardValue
{
    public ActionResult actionResult;
    public int buy_status;
    public int left_day;
    public int is_get;
    public List<ResourceValue> reward;
    public int max_day;
    public int have_pay;
    public int need_gold;
    public LuxuryMonthCardValue luxury;
}
