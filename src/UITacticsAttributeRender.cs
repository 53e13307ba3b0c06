/// <summary>
/// UITacticsAttributeRender.cs
/// 陣法属性配置 
/// </summary>
using UnityEngine;

public class UITacticsAttributeRender : UIItemRenderer
{
	#region 成员变量
	// 属性数值 
	protected UILabel mAttribute;						
	// 箭头 
	protected UISprite mArrow;
	#endregion
	
	#region overide mothed
	protected override void Start()
	{
		mAttribute  = UnityHelper.GetLabel(transform, "Label");
		mArrow = UnityHelper.GetSprite(transform, "Sprite");
		base.Start();
	}
	
	protected override void CommitData()
	{
		TacticsAttributeValue value = mData as TacticsAttributeValue;
		if (value != null)
		{
            // An unknown stat type leaves the label as it was.
            XmlNumericBaseCell xml = XmlModel.Get<XmlNumericBaseCell>(value.type);
            if (xml == null)
            {
                return;
            }

            // A nonzero change shows an up or down arrow and colors the number green or red. Zero
            // change hides the arrow and uses yellow.
            if (value.change != 0)
            {
                string spName = value.change > 0 ? "up_arrow" : "down_arrow";
                string str    = value.change > 0 ? ":[00ff00]+" : ":[ff0000]+";
                // num_type 2 shows value*100 rounded to one decimal with %, so 0.1234 becomes
                // 12.3%. Type 3 shows value/10 with %, so 25 becomes 2.5%. Anything else shows a
                // whole number.
                string add = xml.num_type == 2 ? System.Math.Round(value.value * 100, 1) + "%" :
                             xml.num_type == 3 ? (value.value / 10F) + "%" : value.value.ToString("0");

                mArrow.gameObject.SetActive(true);
                mArrow.spriteName = spName;
                mAttribute.text = xml.display_st + str + add;
                // The arrow moves to half the label's width, so it follows the new text length.
                Vector3 dPos = mArrow.transform.localPosition;
                dPos.x = mAttribute.width / 2f;
                mArrow.transform.localPosition = dPos;
            }
            else
            {
                string add = xml.num_type == 2 ? System.Math.Round(value.value * 100, 1) + "%" :
                             xml.num_type == 3 ? (value.value / 10F) + "%" : value.value.ToString("0");

                mArrow.gameObject.SetActive(false);
                mAttribute.text = xml.display_st + ":[ffff00]+" + add;
            }
		}
	}
	#endregion

}
