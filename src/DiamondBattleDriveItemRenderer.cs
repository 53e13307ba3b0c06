/*
 * Shows one entry of a ranked player list: a hero portrait, a colored server-and-name label, and a
 * pattern control placed to the left of the name. Each entry pops in by scaling from zero after
 * its own delay. Start builds the child controls before calling base.Start, and CommitData fills
 * them from a DiamondBattleRankVal.
 */
using System;
using System.Linq;
using UnityEngine;

public class DiamondBattleDriveItemRenderer : UIItemRenderer
{
	private UITexture mHero;

	private UILabel mLblName;

	private UIPatternItemRenderer mPatternItemRenderer;

	protected override void Start()
	{
		this.mHero = UnityHelper.Get<UITexture>(base.transform, "Hero");
		this.mLblName = UnityHelper.GetLabel(base.transform, "LabelName");
		// A pattern control is instantiated for each entry, parented to this item and shrunk to
		// 40%. Its x position set here is replaced in CommitData once the name width is known.
		GameObject original = AssetManager.LoadAtModule("PatternItemRenderer", "Controls");
		GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		gameObject.transform.localPosition = new Vector3(-127f, 142f, 0f);
		this.mPatternItemRenderer = gameObject.GetComponent<UIPatternItemRenderer>();
		this.mPatternItemRenderer.Depth = 67;
		base.Start();
	}

	protected override void CommitData()
	{
		if (this.mData == null)
		{
			return;
		}
		DiamondBattleRankVal diamondBattleRankVal = (DiamondBattleRankVal)this.mData;
		// headid must be a numeric string, since int.Parse throws otherwise. It selects the hero
		// XML row whose body image becomes the portrait.
		int id = int.Parse(diamondBattleRankVal.headid);
		Texture value = AssetManager.Load<Texture>(AssetURI.GetHeroPath(XmlModel.Get<XmlHero>(id).body_img));
		this.mHero.mainTexture = value;
		this.mLblName.text = string.Concat(new string[]
		{
			"[00ff00][S",
			diamondBattleRankVal.serverid,
			"]\n[ffff00]",
			diamondBattleRankVal.nickname
		});
		this.mLblName.MakePixelPerfect();
		this.mPatternItemRenderer.Data = diamondBattleRankVal.pattern;
		// Places the pattern 30 units left of the label's left edge, assuming the label is
		// centered. For example, a label 200 wide puts it at x = -(100 + 30) = -130. The halving
		// is integer division, so odd widths round down.
		this.mPatternItemRenderer.transform.localPosition = new Vector3(-((float)(this.mLblName.width / 2) + 30f), this.mPatternItemRenderer.transform.localPosition.y);
		// The entry stays invisible at scale zero until its delay elapses, then grows to full size
		// over 0.3 s. Giving entries different delays makes them appear one after another.
		base.transform.localScale = Vector3.zero;
		UIDelayCall.Begin(base.gameObject, diamondBattleRankVal.delay, () =>
		{
			TweenScale.Begin(base.gameObject, 0.3f, Vector3.one);
		});
	}

}
