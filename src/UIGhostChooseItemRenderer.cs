/*
 * Draws one choice slot: the ghost head icon from config and a looping shadow effect shown while
 * status is 1. ShowDisappearEffect fades the icon and hides the shadow.
 */
using UnityEngine;

public class UIGhostChooseItemRenderer : UIItemRenderer {

	public UISprite background;
	public UISprite ghost;
	public UISprite shadow;
	private UIAnimation mShadowEffect;

	protected override void Start () {
		mShadowEffect = UnityHelper.Get<UIAnimation>(transform, "Shadow");
		base.Start();
	}

	public void ShowDisappearEffect() {
		TweenAlpha.Begin(ghost.gameObject, 0.5f, 0);
		shadow.gameObject.SetActive(false);
		mShadowEffect.isPlay = false;
	}

	protected override void CommitData() {
		GhostChooseValue vo = (GhostChooseValue)mData;
		string path = AssetURI.GetUIEffectsPath("GhostEffects");
		UIAtlas ghostAtlas = AssetManager.Load<UIAtlas>(path);
		shadow.atlas = ghostAtlas;
		shadow.spriteName = "ghost_reward_0000001";
		shadow.width = 148; shadow.height = 148;

		// With id 0, the sprite and alpha from the last commit stay, so an icon faded by
		// ShowDisappearEffect stays faded.
		if (vo.targetid != 0) {
			ghost.alpha = 1;
			XmlGhost ghostXml = XmlModel.Get<XmlGhost>(vo.targetid);
			ghost.spriteName = ghostXml.ghost_head_icon;
		}

		if (shadow) {
			if (vo.status == 1) {
				shadow.gameObject.SetActive(true);
				mShadowEffect.ResetToBeginning();
				mShadowEffect.Play();
			} else {
				shadow.gameObject.SetActive(false);
				mShadowEffect.isPlay = false;
			}
		}
	}
}
