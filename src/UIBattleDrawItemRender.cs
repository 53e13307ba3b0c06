/*
 * Shows a drawn reward card that wraps a goods item renderer, which receives the item data.
 * Clicking the card notifies eventHandler and then reveals it with the light on. ShowScale pulses
 * the card up to 1.2 and back, and ShowRotation stops any pulse that is still running. Start looks
 * up the back, light, goods and name children, and the other members use them.
 */
using UnityEngine;

public class UIBattleDrawItemRender : UIItemRenderer 
{
	private GameObject mBack;

	private GameObject mLight;

	private GameObject mName;
	
	private UIGoodsItemRenderer mGoods;
	
	private TweenScale mTweenScale;
	
	public UIBattleDrawItemRender()
	{
		
	}
	
	protected override void Start()
	{
		mBack = UnityHelper.GetObject(transform, "Back");
		mLight = UnityHelper.GetObject(transform, "Light");
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Face/GoodsItemRenderer");
		mName = UnityHelper.GetObject(mGoods, "Name");
		base.Start();
	}
	
	protected override void CommitData()
	{
        mGoods.Data = mData;
	}
	
	void OnClick() 
	{
		if (eventHandler != null) 
		{
			eventHandler("Click", this);
		}
		ShowRotation(true);
	}
	
	public bool ClickEnable
	{
		set 
		{ 
			BoxCollider boxCollider = GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				boxCollider.enabled = value;
			}
		}
	}

	public void ShowRotation(bool light)
	{
		if (mTweenScale != null)
		{
			mTweenScale.enabled = false;
		}
		// Resets the scale because a stopped pulse can leave the card part way between 1 and 1.2.
		transform.localScale = Vector3.one;
		mBack.SetActive(false);
		mName.SetActive(true);
		mLight.SetActive(light);
	}
	
	public void ShowScale()
	{
		Vector3 to = new Vector3(1.2f, 1.2f, 1.2f);
		mTweenScale = TweenScale.Begin(gameObject, 0.05f, to);
		mTweenScale.method = UITweener.Method.EaseIn;
		EventDelegate.Add(mTweenScale.onFinished, delegate()
		          {
			to.Set(1, 1, 1);
			mTweenScale = TweenScale.Begin(gameObject, 0.05f, to);
			mTweenScale.method = UITweener.Method.EaseOut;
			EventDelegate.Add(mTweenScale.onFinished, delegate()
			          {
				mTweenScale = null;
			}, true);
		}, true);

	}


}
