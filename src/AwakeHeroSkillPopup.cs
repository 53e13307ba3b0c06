/*
 * Popup showing one awaken skill's icon and its quality-colored description. The static Show keeps
 * a single instance: it loads the prefab and opens it through PopupManager only when none exists,
 * then assigns data on every call, so showing another skill refreshes the open popup. Close hands
 * the object back to PopupManager.
 */
using UnityEngine;

public class AwakeHeroSkillPopup : UIScriptBehaviour 
{
	private UILabel mLblDesc;
    private UIGoodsItemRenderer mItemRenderer;
    private UIButton mBtnClose;
    private static AwakeHeroSkillPopup mInstance = null;
    


	protected override void Start()
    {
        GameObject go = UnityHelper.GetObject(transform, "Main/Skill");
        GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject Render = GameObject.Instantiate(item) as GameObject;
        Render.transform.parent = go.transform;
        Render.transform.localScale = Vector3.one;
        Render.transform.localPosition = new Vector3(-210, 10);
        mItemRenderer = Render.GetComponent<UIGoodsItemRenderer>();

        mLblDesc = UnityHelper.GetLabel(go, "Desc/Label");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mBtnClose = UnityHelper.GetButton(go, "Close");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        base.Start();
	}


	private void OnClickClose(){
		Close();
	}

	protected override void CommitData(){
        if(mData!=null)
        {
            AwakenSkillVO asv = (AwakenSkillVO)mData;
            // The goods renderer takes the AwakenSkillVO itself as its data to draw the skill
            // icon.
            mItemRenderer.Data = asv;
            XmlHeroAwakenSkill xml = XmlModel.Get<XmlHeroAwakenSkill>(asv.id);
            mLblDesc.text = ColorConfig.GetColorStr(xml.quality) + xml.awaken_skill_info;
            mLblDesc.MakePixelPerfect();
        }
	}

    public static AwakeHeroSkillPopup Show(object data)
    {
        // Unity's bool conversion of an Object is false for a destroyed instance, so a popup
        // destroyed since the last call is created again.
        if(!mInstance)
        {
            GameObject go = AssetManager.LoadAtModule("AwakeHeroSkillPopup", "Awake");
            GameObject obj = GameObject.Instantiate(go) as GameObject;
            mInstance = obj.GetComponent<AwakeHeroSkillPopup>();
            mInstance.Open();
        }
        mInstance.Data = data;
        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, true, null);
    }

    public void Close()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
