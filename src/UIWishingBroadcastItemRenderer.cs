/// <summary>
/// 祈愿显示――滚动字幕
/// </summary>
public class UIWishingBroadcastItemRenderer : UIItemRenderer 
{
	private UILabel mText;

	protected override void Start()
	{
		mText = UnityHelper.GetLabel(transform, "Label");
		base.Start();
	}

	protected override void CommitData()
	{
		// mData must hold a WishingBoardcastItemRendererValue, and its boardcast string is shown
		// unchanged on the label that Start looked up.
		WishingBoardcastItemRendererValue value = (WishingBoardcastItemRendererValue)mData;
		mText.text = value.boardcast;
	}
}
