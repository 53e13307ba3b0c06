/// <summary>
/// price is a float, unlike the other amounts, which are ints.
/// </summary>
public class XmlCharge
{
	public int id; //0,序号
	public int charge_type; //1,是否续费  3、特权卡 
	public float  price; //2,价格
	public int coins_num;  // 3,充值元宝数目
	public int gave_num; //首次赠送元宝
	public int gave_num_days; //4,赠送元宝数目
	public string pid; //5.对应支付宝传过去的pid；
	public int desc_before; //描述 赠送翻倍前
	public int gave_num_before; //赠送内容
	public int desc_after; //描述 赠送翻倍后
	public int gave_num_after; //赠送内容
	public int gave_num2;      //第二次赠送元宝
}
