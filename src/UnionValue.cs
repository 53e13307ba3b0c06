/*
 * Three fields: an id, an isActive flag and msg text, with no behavior.
 */
using UnityEngine;

public class UnionValue
{
    public int id;               // 工会id
    public bool isActive;        // 是否开启图标闪动
    public string msg;           // 提示文本信息
}
