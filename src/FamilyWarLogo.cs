/*
 * Shows a family war logo on the sprite of its own object. A non-empty Data key picks the
 * XmlGVGZuHui entry, whose logo_pic is applied along with the stored depth, while null or empty
 * Data deactivates the object.
 */
using UnityEngine;

public class FamilyWarLogo : UIAutoCommitBehaviour {
    private string mData;
    private UISprite mFamilyWarLogo;
    private int mDepth;
    protected override void Start() {
        mFamilyWarLogo = gameObject.GetComponent<UISprite>();
        base.Start();
    }
    protected override void CommitData() {
        base.CommitData();
        if (mData == null || mData == string.Empty) {
            mFamilyWarLogo.gameObject.SetActive(false);
            return;
        }
        else {
            mFamilyWarLogo.gameObject.SetActive(true);
            XmlGVGZuHui config = XmlModel.Get<XmlGVGZuHui>(mData);
            mFamilyWarLogo.spriteName = config.logo_pic;
            mFamilyWarLogo.depth = mDepth;
        }
    }
    public string Data {
        get { return mData; }
        set {
            mData = value;
            InvalidNow();
        }
    }
    public int Depth {
        // Only stored here; it reaches the sprite on the next commit, so set it before Data.
        set {
            mDepth = value;
        }
    }

}
