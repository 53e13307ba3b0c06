/*
 * Implements a single-instance share dialog. Show creates and opens the instance on its first
 * call, then stores the type, extra text and close handler and calls InvalidNow. CommitData picks
 * at random one XmlSNSShare entry that matches the game id and type, and formats its text into the
 * label. Share sends the entry id and label text to PlatformManager.ExtraFunction. Both buttons
 * run the close handler and destroy the dialog.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SharePopup : UIAutoCommitBehaviour
{
	 private static SharePopup mInstance = null;
     protected EventHandler CloseHandler;
	
	/* Start is called on the frame when a script is enabled just before any
	 * of the Update methods is called the first time.
	 */
	protected override void Start()
	{
		InitView();
		InitEvent();
		
		base.Start();
	}
	
	private void InitView()
	{
		mShareLabel = UnityHelper.GetLabel(transform, "LabelPanel/ScrollView/ShareLabel");
		mClose = UnityHelper.GetButton(transform, "Close");
		mShare = UnityHelper.GetButton(transform, "Share");
	}
	
	private void InitEvent()
	{
		EventDelegate.Add(mClose.onClick, OnClickClose);
		EventDelegate.Add(mShare.onClick, OnClickShare);
		
		mLoginModel = ModelManager.GetModel<LoginModel>();
	}
	
	public static void Show(int type, string ext = "", EventHandler closeHandler = null)
	{
		if(null == mInstance)
		{
			GameObject window = AssetManager.LoadAtModule("SharePopup", "Setting");
			GameObject instance = GameObject.Instantiate(window) as GameObject;
			instance.transform.localPosition = Vector3.zero;
			
			mInstance = instance.GetComponent<SharePopup>();
			mInstance.Open();
		}
		
		// These fields are overwritten on every call, including when the instance already exists.
		mInstance.mType = type;
		mInstance.mExt = ext;
		mInstance.CloseHandler = closeHandler;
		
		mInstance.InvalidNow();
	}
	
	protected override void CommitData()
	{
		List<XmlSNSShare> resList = new List<XmlSNSShare>();
		List<XmlSNSShare> xmllist = XmlModel.GetAll<XmlSNSShare>();
		
		for(int i=0; i<xmllist.Count; i++)
		{
			if(xmllist[i].gameid == Config.GameId && xmllist[i].type == mType)
			{
				resList.Add(xmllist[i]);
			}
		}
		
		// With no matching entry, the label and mSelected keep their previous values.
		if(resList.Count == 0) return;
		
		// The integer Range excludes its upper bound, so index falls in 0 to Count - 1.
		int index = UnityEngine.Random.Range(0, resList.Count);
		XmlSNSShare item = resList[index];
		
		mSelected = item.id;
		
		// Types 1 and 3 fill {0} with the channel name and {1} with the nickname; type 2 also
		// fills {2} with mExt; other types leave the label unchanged.
		if(item.type == 1 || item.type == 3)
		{
			mShareLabel.text = string.Format(item.push_desc, mLoginModel.ChannelValue.name, GlobalModel.GetUser().nickname);
		}
		else if(item.type == 2)
		{
			mShareLabel.text = string.Format(item.push_desc, mLoginModel.ChannelValue.name, GlobalModel.GetUser().nickname, mExt);
		}
	}
	
	public void Open()
    {
		PopupManager.AddPopup(gameObject, true);
	}
	
    void OnClickClose()
    {
		if(CloseHandler != null) CloseHandler(this);
		GameObject.Destroy(gameObject);
	}

    void OnClickShare()
    {
        // The argument joins a fixed prefix, the chosen entry id and the shown text with "|".
        String arg = "99999|" + mSelected + "|" + mShareLabel.text;

        PlatformManager.GetInstance().ExtraFunction(arg);

        if(CloseHandler != null) CloseHandler(this);

        GameObject.Destroy(gameObject);
    }
	
	UILabel mShareLabel;
	
	UIButton mClose;
	UIButton mShare;
	
	int mType;
	string mExt;

	LoginModel mLoginModel;
	
	int mSelected;
}
