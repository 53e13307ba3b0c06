/*
 * One attribute entry; Copy takes all four fields, and cu stays at 1 until it is set.
 */
using UnityEngine;

public class TacticsAttributeValue
{
	public int type;  // 属性类型
	public float value;  // 属性值
	public int change;  // 属性变化值 0--无用，1--增加，2--减少
	public float cu = 1f;  // 属性变化系数
	
	public void Copy(TacticsAttributeValue val)
	{
		this.type = val.type;
		this.value = val.value;
		this.cu = val.cu;
		this.change = val.change;
	}
}
