/*
 * Draws one target slot with the same shadow rule as the choice slot. Unlike that one, CommitData
 * always resets alpha to 1, so recommitting after ShowDisappearEffect makes the icon visible
 * again.
 */
using UnityEngine;

public class UIGhostTargetItemRenderer : UIItemRenderer {

	public UISprite background;
	public UISprite ghost;
	public UISprite shadow;
	private UIAnimation mShadowEffect;
	
	protected override void Start () {
		mShadowEffect = UnityHelper.Get<UIAnimation>(transform, "Shadow");
		base.Start();
	}

	protected override void CommitData() {
		GhostTargetValue vo = (GhostTargetValue)mData;
		ghost.alpha = 1;
		string path = AssetURI.GetUIEffectsPath("GhostEffects");
		UIAtlas ghostAtlas = AssetManager.Load<UIAtlas>(path);
		shadow.atlas = ghostAtlas;
		shadow.spriteName = "ghost_reward_0000001";
		shadow.width = 148; shadow.height = 148;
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
		// Target 0 keeps the previous sprite; GhostTargetController's initial slots use 0.
		if (vo.target != 0) {
			XmlGhost xmlGhost = XmlModel.Get<XmlGhost>(vo.target);
			ghost.spriteName = xmlGhost.ghost_head_icon;
		}
	}

	public void ShowDisappearEffect() {
		shadow.gameObject.SetActive(false);
		// The fade takes 1 second, twice the choice slot's fade.
		TweenAlpha.Begin(ghost.gameObject, 1.0f, 0);
	}
}
