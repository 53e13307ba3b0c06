/*
 * An id, a name and a robot_monster_id string, with no behavior.
 */
using UnityEngine;

public class XmlArmyRobot
{
    public int id;
    public string name;
    public string robot_monster_id;
}
