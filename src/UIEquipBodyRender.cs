/*
 * Shows an equipment item card: it looks up the arm item by id and sets the frame by quality, the
 * body image, a qualification sprite and a row of stars. Assigning Data triggers a refresh.
 */
using UnityEngine;

public class UIEquipBodyRender : UIAutoCommitBehaviour 
{
	private UITexture mFrame;
	private UITexture mBody;
	private UISprite mQualification;
	private UIGrid mGrid;
	private UISprite[] mStars;

	private EquipValue mData;

	protected override void Start()
	{
		mFrame = UnityHelper.Get<UITexture>(transform, "Frame");
		mBody = UnityHelper.Get<UITexture>(transform, "Body");
		mQualification = UnityHelper.GetSprite(transform, "Qualification");
		mGrid = UnityHelper.Get<UIGrid>(transform, "Stars");
		mStars = mGrid.GetComponentsInChildren<UISprite>();
		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{			
			XmlItemArm item = XmlModel.Get<XmlItemArm>(mData.item_id);
			if (item == null) return;

			mFrame.mainTexture = AssetManager.Load<Texture>(AssetURI.GetCardFramePath("item_" + item.quality));
			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(item.body_img));
			mQualification.spriteName = "qualification_" + item.qualifications;
			mQualification.MakePixelPerfect();
			for (int i = 0; i < mStars.Length; i++)
			{
				// Lights the first quality stars; quality 3 shows stars 0 to 2 and hides the rest.
				mStars[i].gameObject.SetActive(i < item.quality);
			}

			// Lays the grid out again after star visibility changes.
			mGrid.Reposition();			
		}
	}
	
	public EquipValue Data
	{
		get { return mData; }
		set 
		{ 
			mData = value;
			InvalidNow();
		}
	}
}
