/*
 * Runs a full-screen popup that lists stones. Start sizes the scroll view's clip to the screen and
 * routes every list event to onTrigger. CommitData takes a ListCollection, picks the row prefab by
 * type and hands both to the list. Back sends "ClosePopup" through onTrigger, and the shop button
 * opens the Explore module.
 */
using UnityEngine;

public class UIStoneListPopup : UIScriptBehaviour 
{

    public Type type;
	
	private UILabel mTitle;
	private UILabel mTips;
	private UIButton mShop;
	private UIListContent mListContent;
	
	protected override void Start()
	{
		UIPanel scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		Vector4 clip = scrollView.baseClipRegion;
		// The clip height is the screen height minus 246, and the centre moves down by half of
		// that so the top edge stays at 0; e.g. 960 → w 714, y −357.
		clip.w = Config.RealHeight - 246;
		clip.y = -clip.w / 2.0f;
		scrollView.baseClipRegion = clip;
		
		mTitle = UnityHelper.GetLabel(transform, "Top/Title");
		mTips = UnityHelper.GetLabel(transform, "Tips");
		mShop = UnityHelper.GetButton(transform, "Shop");
		mListContent = UnityHelper.Get<UIListContent>(scrollView, "ListContent");
        // Row events from the list go straight to this popup's own onTrigger.
        mListContent.eventHandler = onTrigger;
		
		UIButton back = UnityHelper.GetButton(transform, "Top/Back"); 
		EventDelegate.Add(back.onClick, OnClickBack);
		
		EventDelegate.Add(mShop.onClick, OnClickShop);
		 
   		 
   		base.Start();
	}
	
	protected override void CommitData()
	{	
		ListCollection data = mData as ListCollection;
        if (data == null)
        {
            return;
        }
        if (type == Type.Stone1)
        {
            GameObject render = AssetManager.LoadAtModule("StoneInsertRender", "Stone");
            mListContent.ItemRenderer = render;
            mListContent.DataProvider = data;
            // The tips label and the shop link show only when there is nothing to list.
            mTips.gameObject.SetActive(data.Count == 0);
            mShop.gameObject.SetActive(data.Count == 0);
            mTitle.text = "選擇符石";
        }
        else if(type == Type.Stone2)
        {
            GameObject render = AssetManager.LoadAtModule("StonePutOnRender", "Stone");
            mListContent.ItemRenderer = render;
            mListContent.DataProvider = data;
            mTips.gameObject.SetActive(data.Count == 0);
            mShop.gameObject.SetActive(data.Count == 0);
            mTitle.text = "選擇符石";
        }
	}
	
	private void OnClickShop()
	{
		ExploreModel model = ModelManager.GetModel<ExploreModel>();
		// OpenType is set before Show is called.
		model.OpenType = 1;
		ModuleManager.Show("Explore");
	}
	
	private void OnClickBack()
	{
        if (onTrigger != null)
		{
			onTrigger("ClosePopup", null);
		}
	}
	
	/// <summary>
	/// Chooses the row prefab: Stone1 uses StoneInsertRender and Stone2 uses StonePutOnRender.
	/// </summary>
	public enum Type
	{
		Stone1,
		Stone2
	}
}
