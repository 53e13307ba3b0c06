/*
 * An id, a spend_type string and a spend_num integer, with no behavior.
 */
using UnityEngine;

public class XmlEvolvedShop
{
    public int id;
    public string spend_type;
    public int spend_num;
}
