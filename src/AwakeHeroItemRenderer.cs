/*
 * Wraps a hero card for the awakening hero list. Start embeds a HeroItemRenderer prefab, hides its
 * relive and operate buttons, and wires this object's own BtnAwake button, whose click reports the
 * current data to eventHandler.
 */
using UnityEngine;

public class AwakeHeroItemRenderer : UIItemRenderer 
{
	private UIHeroItemRenderer 	mItemRenderer;
    private UIButton mBtnAwake;

	protected override void Start()
    {
        GameObject go = AssetManager.LoadAtModule("HeroItemRenderer", "Hero");
        GameObject item = GameObject.Instantiate(go) as GameObject;
        item.transform.parent = gameObject.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        mItemRenderer = item.GetComponent<UIHeroItemRenderer>();
        UnityHelper.GetButton(mItemRenderer, "ButtonRelive").gameObject.SetActive(false);
        UnityHelper.GetButton(mItemRenderer, "ButtonOperate").gameObject.SetActive(false);
        mBtnAwake = UnityHelper.GetButton(transform, "BtnAwake");
        EventDelegate.Add(mBtnAwake.onClick, OnClickAwake);
        UILabel lb = UnityHelper.GetLabel(mBtnAwake, "Label");
        lb.text = "突破";
        lb.MakePixelPerfect();
        base.Start();
    }

	private void OnClickAwake(){
        if (eventHandler != null)
        {
            eventHandler(AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE,mData);
        }
	}

    /// <summary>
    /// Data reaches the embedded hero card only when it is set, and the cast requires mData to be a
    /// HeroValue.
    /// </summary>
    protected override void CommitData()
    {
        if(mData!=null)
        {
            HeroValue hv = (HeroValue)mData;
            mItemRenderer.Data = hv;
        }
    }

}
