/*
 * An id, a main_type integer and an explain string, with no behavior.
 */
using UnityEngine;

public class XmlDropDec
{
    public int id;
    public int main_type;  // 大类型1--物品，2--武器，3--武器碎片，4--衣服，5--宝物，6--宝物碎片，Z--造型碎片
    public string explain;
}
