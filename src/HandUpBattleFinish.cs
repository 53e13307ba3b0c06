/*
 * Plays the end-of-battle title for an idle battle and then signals that it is done. When the
 * renderer's data is a BattleRewardValue, CommitData passes its result to InitTitle. InitTitle
 * swaps the title's child sprites to victory or defeat art from a loaded atlas and animates them.
 * Both branches raise a "FinishConfirm" event through eventHandler after a delay, so the listener
 * learns when the animation is over. On victory, GetRewardLabel and FormatRewardStr also build the
 * rewards and experience into one coloured string, which a label popup shows. Start must run
 * before CommitData, because it fills the sprite array that InitTitle walks.
 */
using System.Collections.Generic;
public class HandUpBattleFinish : UIItemRenderer
{
	private static HandUpBattleFinish mInstance;

	private BattleResult mResult;

	/// <summary>
	/// Set only at the end of Start; InvalidNow uses it to tell whether the title sprites have been
	/// collected yet before committing data.
	/// </summary>
	private bool mIsInit;

	private UnityEngine.GameObject mText;

	/// <summary>
	/// Every UISprite under Title/Text, in hierarchy order; a sprite's index picks the numbered
	/// sprite name it gets (index 0 gets suffix 1).
	/// </summary>
	private UISprite[] mTexts;

	protected override void Start()
	{
		this.mText = UnityHelper.GetObject(base.transform, "Title/Text");
		this.mTexts = this.mText.GetComponentsInChildren<UISprite>();
		this.mIsInit = true;
		base.Start();
	}

	protected override void CommitData()
	{
		BattleRewardValue battleRewardValue = this.mData as BattleRewardValue;
		if (battleRewardValue != null)
		{
			this.InitTitle(battleRewardValue.result);
		}
	}

	private void InvalidNow()
	{
		if (!this.mIsInit)
		{
			this.Start();
		}
		else
		{
			this.CommitData();
		}
	}

	private void InitTitle(BattleResult result)
	{
		UIAtlas uIAtlas = null;
		string text = null;
		if (result == BattleResult.Victory)
		{
			uIAtlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
			TweenPosition tweenPosition = null;
			for (int i = 0; i < this.mTexts.Length; i++)
			{
				UnityEngine.Vector3 localPosition = this.mTexts[i].transform.localPosition;
				// Lifts each letter above its resting point before the drop. For a RealHeight of
				// 960 this is 480 + 100 - 318 = 262, and the tween below brings it down to y =
				// -35.
				localPosition.y = Config.RealHeight / 2f + 100f - 318f;
				this.mTexts[i].transform.localPosition = localPosition;
				this.mTexts[i].atlas = uIAtlas;
				this.mTexts[i].spriteName = "txt_victory" + (i + 1);
				this.mTexts[i].MakePixelPerfect();
				UnityEngine.Vector3 vector = new UnityEngine.Vector3(localPosition.x, -35f, 0f);
				tweenPosition = TweenPosition.Begin(this.mTexts[i].gameObject, 0.2f, vector);
				// Staggers the drops 0.15 s apart. With four sprites the last one starts at 0.45 s
				// and lands at 0.65 s, well before the 2 s FinishConfirm call.
				tweenPosition.delay = (float)i * 0.15f;
				tweenPosition.method = UITweener.Method.BounceIn;
			}
			UIDelayCall.Begin(base.gameObject, 2f, delegate
			{
				if (this.eventHandler != null)
				{
					this.eventHandler("FinishConfirm", null);
				}
			});
			text = "gamewon";
			// Only the victory branch shows the reward text.
			LabelPopup.Show(this.GetRewardLabel(), base.transform, false);
		}
		else
		{
			uIAtlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
			UISprite last = null;
			for (int j = 0; j < this.mTexts.Length; j++)
			{
				this.mTexts[j].atlas = uIAtlas;
				this.mTexts[j].spriteName = "txt_defeat" + (j + 1);
				this.mTexts[j].MakePixelPerfect();
				// Kept so the delayed rotation below tilts only the final sprite.
				last = this.mTexts[j];
			}
			// Defeat timing is 1 s of still title, then a 0.1 s tilt of the last sprite to -45
			// degrees, then another 1 s before FinishConfirm is raised.
			UIDelayCall.Begin(base.gameObject, 1f, delegate
			{
				TweenRotation tweenRotation = UITweener.Begin<TweenRotation>(last.gameObject, 0.1f);
				tweenRotation.from = UnityEngine.Vector3.zero;
				tweenRotation.to = new UnityEngine.Vector3(0f, 0f, -45f);
				UIDelayCall.Begin(tweenRotation.gameObject, 1f, delegate
				{
					if (this.eventHandler != null)
					{
						this.eventHandler("FinishConfirm", null);
					}
				});
			});
		}
	}

	private string GetRewardLabel()
	{
		string text = string.Empty;
		BattleRewardValue battleRewardValue = this.mData as BattleRewardValue;
		// Reward lines come first, each already ending in a newline, and the experience line is
		// appended last with no newline.
		text += HandUpBattleFinish.FormatRewardStr(battleRewardValue.rewards);
		// Resource 99911 supplies the display name for the experience amount; the reward popup
		// also routes this id to its Exp label.
		XmlResourceBaseCell xmlResourceBaseCell = XmlModel.Get<XmlResourceBaseCell>(99911);
		text += ColorConfig.FormatText(xmlResourceBaseCell.name + " +" + battleRewardValue.exp, ColorConfig.GetColorStr(5));
		return text;
	}

	/// <summary>
	/// Builds one coloured line per reward, choosing the config table by bid and the colour by that
	/// record's quality. For example, a bid 1 reward with num 3 yields the item's name plus " +3"
	/// in its quality colour, followed by a newline.
	/// </summary>
	private static string FormatRewardStr(List<ResourceValue> rewards)
	{
		string text = string.Empty;
		for (int i = 0; i < rewards.Count; i++)
		{
			switch (rewards[i].bid)
			{
			case 1:
			{
				XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(rewards[i].id);
				text += ColorConfig.FormatText(xmlItemArm.name + " +" + rewards[i].num, ColorConfig.GetColorStr(xmlItemArm.quality));
				break;
			}
			case 2:
			{
				XmlItemFragment xmlItemFragment = XmlModel.Get<XmlItemFragment>(rewards[i].id);
				text += ColorConfig.FormatText(xmlItemFragment.name + " +" + rewards[i].num, ColorConfig.GetColorStr(xmlItemFragment.quality));
				break;
			}
			case 3:
			{
				XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(rewards[i].id);
				text += ColorConfig.FormatText(xmlItemTreasure.name + " +" + rewards[i].num, ColorConfig.GetColorStr(xmlItemTreasure.quality));
				break;
			}
			case 4:
			{
				XmlItemTreasureFragment xmlItemTreasureFragment = XmlModel.Get<XmlItemTreasureFragment>(rewards[i].id);
				text += ColorConfig.FormatText(xmlItemTreasureFragment.name + " +" + rewards[i].num, ColorConfig.GetColorStr(xmlItemTreasureFragment.quality));
				break;
			}
			case 6:
			{
				XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(rewards[i].id);
				text += ColorConfig.FormatText(xmlItemDirect.name + " +" + rewards[i].num, ColorConfig.GetColorStr(xmlItemDirect.quality));
				break;
			}
			case 7:
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(rewards[i].id);
				text += ColorConfig.FormatText(xmlHero.name + " +" + rewards[i].num, ColorConfig.GetColorStr(xmlHero.quality));
				break;
			}
			case 8:
			{
				XmlHerosDebris xmlHerosDebris = XmlModel.Get<XmlHerosDebris>(rewards[i].id);
				// Hero fragments take their colour from the quality of the hero they compose into,
				// not from the fragment record.
				XmlHero xmlHero2 = XmlModel.Get<XmlHero>(xmlHerosDebris.compose_hero_id);
				text += ColorConfig.FormatText(xmlHerosDebris.name + " +" + rewards[i].num, ColorConfig.GetColorStr(xmlHero2.quality));
				break;
			}
			case 9:
			{
				XmlResourceBaseCell xmlResourceBaseCell = XmlModel.Get<XmlResourceBaseCell>(rewards[i].id);
				text += ColorConfig.FormatText(xmlResourceBaseCell.name + " +" + rewards[i].num, ColorConfig.GetColorStr(xmlResourceBaseCell.quality));
				break;
			}
			}
			// Added even for a bid with no case above, such as 5, which leaves an empty line. An
			// empty list returns an empty string.
			text += "\n";
		}
		return text;
	}
}
