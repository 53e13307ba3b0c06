/// <summary>
/// Event names shared by the shop model, controller and renderer.
/// </summary>
public class SundriesShopType
{
	public const string INIT_SUCCEED = "InitSucceed";
	public const string BUY_SHOP_GOODS_SUCCEED = "BuyShopGoodsSucceed";
	public const string BUY_SHOP_GOODS = "BuyShopGoods";
}
