/*
 * Fills two labels assigned in the inspector from a LvUpChangeValue, prefixing each string with
 * its own NGUI colour tag. Null data leaves both labels unchanged.
 */
using UnityEngine;

/// <summary>
/// 升阶倍率item
/// </summary>
public class UILvUpChangeItemRenderer : UIItemRenderer 
{
    public UILabel lvUpAfterLabel;//洗练后
    public UILabel lvUpBeforeLabel;//洗练前
    protected override void CommitData()
    {
        if (mData != null)
        {
            LvUpChangeValue value = mData as LvUpChangeValue;
            lvUpAfterLabel.text = "[4A190A]" + value.afterStr;
            lvUpBeforeLabel.text = "[006000]" + value.beforeStr;
        }
    }
}
