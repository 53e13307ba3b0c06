/*
 * An id with lv, a fixed array of 21 integers that start at zero.
 */
using UnityEngine;

public class XmlBpMenbers
{
    public int id;
    public int[] lv = new int[21];
}
