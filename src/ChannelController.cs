/*
 * Runs a channel picker with two recent-channel slots, filled from LoginModel, and a tiled list
 * fed by the model's ChannelCollection. If the collection has not loaded yet, the list is filled
 * when LoadComplete arrives. Choosing a slot or a list item updates the slots' selected marks,
 * hands the channel to the model and hides the panel.
 */
using UnityEngine;

public class ChannelController : MonoBehaviour
{
	private UIChannelItemRenderer mLastChannel1;
	private UIChannelItemRenderer mLastChannel2;

	private UIListLayoutTiled mLayout;
	
	private LoginModel mModel;
	
	void Start()
	{
		mLastChannel1 = UnityHelper.Get<UIChannelItemRenderer>(transform, "LastChannel/Channel1");
		mLastChannel2 = UnityHelper.Get<UIChannelItemRenderer>(transform, "LastChannel/Channel2");
		
		mLastChannel1.eventHandler = OnTriggerEvent;
		mLastChannel2.eventHandler = OnTriggerEvent;
		
		mLayout = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/Layout");
		
		mLayout.EventHandler = OnTriggerEvent;
		mLayout.ItemRenderer = AssetManager.LoadAtModule("ChannelItemRenderer","Login");
		
		UIButton btnClose = UnityHelper.Get<UIButton>(transform, "Close");
		EventDelegate.Add(btnClose.onClick, OnClose);
		
		mModel = ModelManager.GetModel<LoginModel>();
		
		// A slot is shown only when its stored channel has a name. Hidden slots are skipped by
		// UpdateLastChannel.
		if(mModel.LastChannel1.name != string.Empty)
		{
			mLastChannel1.gameObject.SetActive(true);
			mLastChannel1.Data = mModel.LastChannel1;
		}
		
		if(mModel.LastChannel2.name != string.Empty)
		{
			mLastChannel2.gameObject.SetActive(true);
			mLastChannel2.Data = mModel.LastChannel2;
		}

		// A null collection means the data has not loaded yet, so the list is filled later by
		// OnLoadComplete.
		if(mModel.ChannelCollection == null)
		{
			mModel.AddObserver("LoadComplete", OnLoadComplete);
		}
		else
		{
			mLayout.DataProvider = mModel.ChannelCollection;
		}

	}
	
	/// <summary>
	/// Channels are matched by name, and a slot is redrawn only when its flag changes. For example,
	/// with slots "A" and "B", choosing "B" sets A to false and B to true.
	/// </summary>
	void UpdateLastChannel(ChannelValue val)
	{
		if(mLastChannel1.gameObject.activeSelf)
		{
			ChannelValue data = mLastChannel1.Data as ChannelValue;
			bool isSelected = val.name == data.name;
			if(data.isSelected != isSelected)
			{
				data.isSelected = isSelected;
				mLastChannel1.InvalidNow();
			}
		}
		
		if(mLastChannel2.gameObject.activeSelf)
		{
			ChannelValue data = mLastChannel2.Data as ChannelValue;
			bool isSelected = val.name == data.name;
			if(data.isSelected != isSelected)
			{
				data.isSelected = isSelected;
				mLastChannel2.InvalidNow();
			}
		}
	}
	
	void OnDestroy()
	{
		if(mModel != null)
		{
			// This runs even when the observer was never added, which happens when the collection
			// was already loaded in Start.
			mModel.RemoveObserver("LoadComplete",OnLoadComplete);
			mModel = null;
		}
	}

	/// <summary>
	/// The event type is ignored, so the slots and the list share this handler.
	/// </summary>
	private void OnTriggerEvent(string type, object data)
	{
		ChannelValue val = data as ChannelValue;
		UpdateLastChannel(val);
		mModel.SetChannel(val, true);
		OnClose();
	}
	
	private void OnLoadComplete(object data)
	{
		mLayout.DataProvider = mModel.ChannelCollection;
	}
	
	private void OnClose()
	{
		gameObject.SetActive(false);
	}
}
