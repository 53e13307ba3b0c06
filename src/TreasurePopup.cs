/*
 * Holds the flag names used to build treasure popup buttons and routes a treasure to the popup
 * that fits its minor type.
 */
using UnityEngine;
using ProtoBuf;

public class TreasurePopup
{
	public const string Replace = "Replace";		// 替换
	public const string Setdown = "Setdown";		// 卸下
	public const string Refine = "Refine";			// 淬练
	public const string Strengthen = "Strengthen";	// 升级
	public const string Normal = "Strengthen|Refine";	// 弹框类型
    public const string ALL = "Replace|Setdown|Strengthen|Refine";	// 弹框类型
	public const string Confirm = "Confirm";		// 确定按钮
    public const string DropSearch = "DropSearch";		// 来源跳转

	#region Static Methods

	public static void Show(TreasureValue data, string flags=Normal, TypeEventHandler handler=null)
	{
        XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(data.item_id);
        // With no XML entry for the item, the call shows nothing.
        if (xmlTreasure == null)
        {
            return;
        }

        if (xmlTreasure.minor_type < 7)
        {
            TreasureUnionPopup.Show(data, flags, handler);
        }
        else
        {
            // For the single-row popup, the default Normal flags collapse to Strengthen alone, so
            // only an upgrade button is built.
            if (flags == Normal)
            {
                flags = Strengthen;
            }
            TreasureBasePopup.Show(data, flags, handler);
        }
	}
	
	#endregion
}
