/*
 * One team slot in the team window. With a member, it shows the hero icon, the nickname coloured
 * by hero quality and a crown for the current user. With null data it hides all three, which is
 * how empty slots appear.
 */
using UnityEngine;

public class UIPlayCanvasItemRenderer : UIItemRenderer {

	private UIGoodsItemRenderer mGoods;
	private UILabel mName;
	private UISprite mCrown;
	private ExchangeDragDropItem mEDDI;

	protected override void Start ()
	{
		this.mGoods = UnityHelper.Get<UIGoodsItemRenderer>(this.transform, "GoodsItemRenderer");
		this.mName = UnityHelper.GetLabel(this.transform, "Name");
		this.mCrown = UnityHelper.GetSprite(this.transform , "Crown");
		this.mEDDI = this.GetComponent<ExchangeDragDropItem>();
		// Drag and drop between slots starts switched off.
		this.mEDDI.enabled = false;

		base.Start ();
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			MyCrewInfoValue value = this.mData as MyCrewInfoValue;

			this.mGoods.gameObject.SetActive(true);

			ResourceValue resValue = new ResourceValue();
			resValue.id = value.img_id;
			resValue.ctype = "hero";
			this.mGoods.Data = resValue.ToValue();

			// Hero quality is looked up by the same img_id used for the icon.
			XmlHero heroCell = XmlModel.Get<XmlHero>(resValue.id);

			this.mName.gameObject.SetActive(true);
			this.mName.text = value.nick_name;
			this.mName.color = ColorConfig.GetColor(heroCell.quality);

			if(value.user_id == GlobalModel.GetUser().id)
			{
				this.mCrown.gameObject.SetActive(true);
			}
			else
			{
				this.mCrown.gameObject.SetActive(false);
			}
		}
		else
		{
			this.mGoods.gameObject.SetActive(false);
			this.mCrown.gameObject.SetActive(false);
			this.mName.gameObject.SetActive(false);
		}
	}
}
