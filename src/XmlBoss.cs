/*
 * Plain record; ballneed, kill_reward_each and price are strings, and the rest are integers.
 */
using UnityEngine;

public class XmlBoss
{
    public int id;
    public int dragon_id;
    public string ballneed;
    public string kill_reward_each;
    public int times_reload;
    public int time_max;
    public string price;
}
