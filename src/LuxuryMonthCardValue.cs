/*
 * Plain public fields for a luxury card: buy and claim status, day counts, reward list and top-up
 * amounts.
 */
using System.Collections.Generic;
using UnityEngine;

public class LuxuryMonthCardValue {
    public int lux_buy_status;
    public int lux_left_day;
    public int lux_is_get;
    public List<ResourceValue> lux_reward;
    public int lux_max_day;
    public int lux_have_pay;
    public int lux_need_gold;
}
