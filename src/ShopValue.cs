/*
 * Plain integer fields for one shop entry; gold_cost and gold_cost_ten are kept as separate
 * prices.
 */
using UnityEngine;

public class ShopValue
{
    public int shopid;//商品编号
    public int downtime;//下架时间
    public int cur_num;//商品当前数量
    public int gold_cost;//金币使用钱
    public int gold_cost_ten; // 精英二次抽卡的金币价格
    public int dis;
    public int has;
    public int next_count;
}
