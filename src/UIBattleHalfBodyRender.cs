/*
 * Drives one battle card's half-body portrait. SetHero and the setters fill in the texture, name,
 * rage bar and HP bar, and the other methods play entrance, movement, hit, death, revival, buff
 * and special-attack effects. These effects run as tweens, Animation clips, or callbacks delayed
 * through UpdateManager, and most of them divide their timings by a speed factor. Shared flags tie
 * the methods together: mIsDied blocks HP changes and late callbacks, mIsShaking keeps Shake and
 * InjureOnce from overlapping, and mIsReset cancels pending InjureMore steps and the LongAttack3
 * arc. The fields mSaveColor, mSavePosition and mSaveYPosition hold the resting look that effects
 * return to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleHalfBodyRender : MonoBehaviour
{
	public UIPanel panel									;
	public UIWidget widget									;
	public GameObject root									;
	public UITexture image									;
	public UILabel nickname									;
	public GameObject god									;
	public GameObject boss									;
	public UISprite progressSprite							;
	public UIProgressBar hpProgressBar						;
	public GameObject rage 									;
	public UIPanel ragePanel								;
	public GameObject rageOver								;
	public GameObject stage 								;
	public GameObject top 									;
	public UILabel mLblRelive								;
	public UISprite mSprAssociation							;
	public Animation mainAnimation							;
	public Animation rootAnimation 							;
	public UISprite mAwakeSkillEffect						;
	public UISpriteAnimation mAwakeSkillEffectAni			;

	private BattleDirection mDirection						;
	private long mCurrentRage								;
	private long mCurrentHP 								;
	private long mRemainHP									;
	private long mMaxHP										;
	private int mDepth										;
	private List<BattleDropoutValue> mDropoutItem			;
	private BattleRewardController mRewardCtrl				;
	private Vector3 mSavePosition							;
	/// <summary>
	/// Root's local y at the last SetPosition call; InjureMore puts root back to this height after
	/// its final hit.
	/// </summary>
	private float mSaveYPosition							;
	/// <summary>
	/// The resting tint, which Shake restores when it ends; only SetColor with save true changes
	/// it.
	/// </summary>
	private Color mSaveColor 								= Color.white;
	private bool mIsDied									;
	private bool mIsShaking									;
	private bool mIsBoss									;
	private bool mIsGhost									;
	/// <summary>
	/// Once set by ResetStatus or SetStatus(true), pending InjureMore steps and the LongAttack3
	/// update stop moving the card.
	/// </summary>
	private bool mIsReset 									;
	/// <summary>
	/// Holds live buff effect animations keyed by effect id, so each effect id is spawned at most
	/// once on this card.
	/// </summary>
	private Dictionary<string, UIAnimation> mBuffMap 		= new Dictionary<string, UIAnimation>();

	/// <summary>
	/// Returns without changing anything when the hero id is not in the config. The layout blocks
	/// run in order, so later blocks override earlier sizes and visibility.
	/// </summary>
	public void SetHero(int id, bool isBoss, bool isMonster, int awakenLv = 0, int race_type = 0, int relive = 0)
	{
		XmlHero hero = XmlModel.Get<XmlHero>(id);

		if (hero == null)
		{
			return;
		}
		UserValue user = GlobalModel.GetUser();
		// The user's own hero and the listed ids show the account nickname instead of the
		// configured hero name.
		if (user.hero_id == id || id == 15038 || id == 15039 || id == 15034 || id == 15035)
		{
			SetName(user.nickname);
		}
		else
		{
			SetName(hero.name);
		}
		SetNameColor(hero.quality);
		SetAwakenLevel(id, awakenLv);
		if (mLblRelive != null)
		{
			if (relive > 0)
			{
				mLblRelive.text = "+" + relive;
			}
			else
			{
				mLblRelive.text = string.Empty;
			}
		}
		if (mSprAssociation != null)
		{
			if (race_type > 0)
			{
				mSprAssociation.spriteName = "race_type" + race_type;
			}
			else
			{
				// This branch only hides the icon. A positive race_type sets the sprite name but
				// leaves the icon's active state as it was.
				mSprAssociation.gameObject.SetActive(race_type > 0);
			}
		}
		image.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
		god.SetActive(hero.if_god == 1);
		boss.SetActive(isBoss);

		// Card-box heroes get a 440x440 image with the name and HP bar moved, and the boss, stage
		// and top decorations hidden.
		if (hero.show_cardbox == 1)
		{
			image.width = 440;
			image.height = 440;
			nickname.transform.localPosition = new Vector3(-100.0f, 110.0f, 0.0f);
			nickname.fontSize = 30;
			hpProgressBar.transform.localPosition = new Vector3(0.0f, -110.0f, 0.0f);
			boss.SetActive(false);
			stage.SetActive(false);
			top.SetActive(false);
		}

		// Runs after the card-box block, so a hero that is both ends at 500x500 with its body
		// raised to y 100.
		if (isMonster)
		{
			image.width = 500;
			image.height = 500;
			image.transform.parent.localPosition = new Vector3(5.0f, 100.0f, 0.0f);
			stage.SetActive(false);
			nickname.gameObject.SetActive(false);
			boss.SetActive(false);
		}
		// AddBuff reads this flag to enlarge buff effects on bosses.
		mIsBoss = isBoss;
	}

	/// <summary>
	/// Stacks the name vertically by inserting a newline between each pair of characters. It works
	/// from the end so earlier indices stay valid: "abc" becomes "a\nb\nc". Empty and one-character
	/// names are left as they are.
	/// </summary>
	public void SetName(string name)
	{
		string text = name;

		for (int i = text.Length - 1 ; i > 0 ; --i)
		{
			text = text.Insert(i, "\n");
		}
		nickname.text = text;
	}

	public void SetAwakenLevel(int heroID, int level)
	{
		// Once an awaken effect is showing, later calls do nothing, so the first effect applied
		// stays until that object is deactivated.
		if (mAwakeSkillEffect != null && mAwakeSkillEffect.gameObject.activeSelf) return;
		XmlHero hero = XmlModel.Get<XmlHero>(heroID);
		// awaken_eff holds '|'-separated "minLevel,name" pairs. Each pair whose minLevel is at
		// most level reapplies the effect, so the last qualifying pair wins. For example,
		// "3,a|6,b" at level 7 ends with b loaded.
		if (!string.IsNullOrEmpty(hero.awaken_eff))
		{
			string[] eff = hero.awaken_eff.Split('|');
			for (int i = 0; i < eff.Length; i++)
			{
				string[] effContent = eff[i].Split(',');
				if (level >= int.Parse(effContent[0]))
				{
					mAwakeSkillEffect.gameObject.SetActive(true);
					mAwakeSkillEffect.spriteName = string.Empty;
					string path = AssetURI.GetUIEffectsPath("AwakeSkill_" + effContent[1]);
					UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
					mAwakeSkillEffect.atlas = atlas;
					mAwakeSkillEffect.MakePixelPerfect();
					mAwakeSkillEffectAni.RebuildSpriteList();
				}
			}
		}
	}

	public void SetNameColor(int quality)
	{
		nickname.color = ColorConfig.GetColor(quality);
		if (mLblRelive != null)
		{
			mLblRelive.color = nickname.color;
		}
	}

	/// <summary>
	/// Up to 4 points, the clip height grows linearly toward 50 and y is set to half the height.
	/// For example, value 3 gives scale 0.75, height 37.5 and y 18.75. Above 4, the height becomes
	/// 60 and the overflow marker appears.
	/// </summary>
	public void SetRage(long value)
	{
		if (value <= 4)
		{
			float scale = value / 4.0f;
			Vector4 region = ragePanel.baseClipRegion;
			region.w = 50.0f * scale;
			region.y  = region.w / 2;
			ragePanel.baseClipRegion = region;
			mCurrentRage = value;
			rageOver.SetActive(false);
		}
		else
		{
			Vector4 region = ragePanel.baseClipRegion;
			region.w = 60.0f;
			region.y  = region.w / 2;
			ragePanel.baseClipRegion = region;
			mCurrentRage = value;
			rageOver.SetActive(true);
		}
	}

	/// <summary>
	/// Recomputes the bar from the HP already stored, so SetMaxHP and SetHP can be called in either
	/// order. Only SetHP picks the low-HP sprite.
	/// </summary>
	public void SetMaxHP(long value)
	{
		mMaxHP = value;
		hpProgressBar.value = (float)mCurrentHP / mMaxHP;
	}

	public void SetHP(long value)
	{
		mCurrentHP = value;

		// A ratio below 0.2 switches to the low-HP sprite. For example, 150 of 1000 gives 0.15 and
		// "hpline".
		float ratio = (float)mCurrentHP / mMaxHP;
		hpProgressBar.value = ratio;
		progressSprite.spriteName = ratio < 0.2f ? "hpline" : "hpline2";
	}

	/// <summary>
	/// Only stored for the RemainHP property; the bar is not touched.
	/// </summary>
	public void SetHPRemain(long value)
	{
		mRemainHP = value;
	}

	public void SetHPActive(bool value)
	{
		hpProgressBar.gameObject.SetActive(value);
	}

	/// <summary>
	/// Records root's current height for InjureMore and the card position for ResetStatus before
	/// moving the card.
	/// </summary>
	public void SetPosition(Vector3 value)
	{
		mSaveYPosition = root.transform.localPosition.y;
		mSavePosition = value;
		gameObject.transform.localPosition = value;
	}

	/// <summary>
	/// With save true, the colour also becomes the resting tint that Shake returns to; with false
	/// it is a temporary tint.
	/// </summary>
	public void SetColor(Color color, bool save)
	{
		if (save)
		{
			mSaveColor = color;
		}
		image.color = color;
	}

	public void SetStatus(bool value)
	{
		mIsReset = value;
	}

	public void SetDropoutItem(List<BattleDropoutValue> value)
	{
		mDropoutItem = value;
	}

	public void SetDropoutCtrl(BattleRewardController value)
	{
		mRewardCtrl =  value;
	}

	public void ChangeRage(int value)
	{
		SetRage(mCurrentRage + value);
	}

	/// <summary>
	/// Subtracts value, so a negative value heals; HP stays frozen once dead. With check true, the
	/// death test runs even when already dead, where CheckDie does nothing.
	/// </summary>
	public void ChangeHP(long value, float speed, bool check = true)
	{
		if (!mIsDied)
		{
			SetHP(mCurrentHP - value);
		}
		if (check)
		{
			CheckDie(speed);
		}
	}

	/// <summary>
	/// Draws this card 10 above its stored depth and hides its rage and name while it is on top;
	/// ResetDepth undoes this.
	/// </summary>
	public void BeTopDepth()
	{
		rage.SetActive(false);
		nickname.gameObject.SetActive(false);
		panel.depth = mDepth + 10;
	}

	public void ResetDepth()
	{
		rage.SetActive(true);
		nickname.gameObject.SetActive(true);
		panel.depth = mDepth;
	}

	/// <summary>
	/// Sets mIsReset so queued InjureMore steps and LongAttack3 stop moving the card. It then
	/// restores the transforms and removes leftover tween components from the card, the image and
	/// the image's parent. The parent goes back to (5,45,0), the resting height that Rotation and
	/// LongAttack1 also return to.
	/// </summary>
	public void ResetStatus()
	{
		mIsReset = true;
		gameObject.transform.localPosition = mSavePosition;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localRotation = Quaternion.identity;
		root.transform.localScale = Vector3.one;
		root.transform.localRotation = Quaternion.identity;
		mainAnimation.Stop();
		rootAnimation.Stop();
		ResetDepth();

		TweenPosition tween = GetComponent<TweenPosition>();

		if (tween != null)
		{
			Destroy(tween);
		}

		tween = image.GetComponent<TweenPosition>();
		if (tween != null)
		{
			Destroy(tween);
		}

		GameObject parent = image.transform.parent.gameObject;
		parent.transform.localPosition = new Vector3(5.0f, 45.0f, 0.0f);
		parent.transform.localRotation = Quaternion.identity;
		image.transform.localPosition = Vector3.zero;
		TweenRotation rotation = parent.GetComponent<TweenRotation>();

		if (rotation != null)
		{
			Destroy(rotation);
		}
		tween = parent.GetComponent<TweenPosition>();
		if (tween != null)
		{
			Destroy(tween);
		}
	}

	/// <summary>
	/// The setter updates both the panel and the stored base that BeTopDepth and ResetDepth use.
	/// </summary>
	public int Depth
	{
		get
		{
			return mDepth;
		}
		set
		{
			panel.depth = value;
			mDepth = value;
		}
	}

	public long CurrentHP
	{
		get
		{
			return mCurrentHP;
		}
	}

	public long RemainHP
	{
		get
		{
			return mRemainHP;
		}
	}

	public bool Dead
	{
		get
		{
			return mIsDied;
		}
	}

	public bool Ghost
	{
		get
		{
			return mIsGhost;
		}
		set
		{
			mIsGhost = value;
		}
	}

	/// <summary>
	/// Converts the card's world position into the given parent's space and adds root's local
	/// offset, which gives the point where the body is drawn.
	/// </summary>
	public Vector3 GetPosition(Transform parent)
	{
		Vector3 pos = parent.InverseTransformPoint(gameObject.transform.position);

		return pos + root.transform.localPosition;
	}

	/// <summary>
	/// Registers the direction's wave clip as "CardWave" on both Animations, using CardWave1 for
	/// the player and CardWave2 otherwise. Set this before CenterWave, which looks the clip up by
	/// that name.
	/// </summary>
	public BattleDirection Direction
	{
		get
		{
			return mDirection;
		}
		set
		{
			mDirection = value;
			string path = mDirection == BattleDirection.Player ? AssetURI.GetActionPath("CardWave1") : AssetURI.GetActionPath("CardWave2");
			var clip = AssetManager.Load<AnimationClip>(path);
			mainAnimation.AddClip(clip, "CardWave");
			rootAnimation.AddClip(clip, "CardWave");
		}
	}

	#region 出现
	/// <summary>
	/// Fades the widget from transparent to opaque over 0.5 s.
	/// </summary>
	public void FadeShow()
	{
		widget.alpha = 0.0f;
		TweenAlpha.Begin(widget.gameObject, 0.5f, 1.0f);
	}

	/// <summary>
	/// Drops the card from 100 units above its position while shrinking it from 4x to normal size
	/// and fading it in over 0.2 s.
	/// </summary>
	public void FallShow(EventDelegate.Callback onFinish)
	{
		Vector3 pos = gameObject.transform.localPosition;
		gameObject.transform.localPosition = pos + new Vector3(0, 100, 0);
		TweenPosition tweenPos = TweenPosition.Begin(gameObject, 0.45f, pos);
		// The curve runs from flat to a slope of 2 at the end, so the fall speeds up as it lands;
		// the scale curve uses a slope of 4.
		tweenPos.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.0f, 0, 0, 0), new Keyframe(1.0f, 1, 2, 0) });

		gameObject.transform.localScale = new Vector3(4, 4, 1);
		TweenScale tweenScale = TweenScale.Begin(gameObject, 0.5f, new Vector3(1, 1, 1));
		tweenScale.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.0f, 0, 0, 0), new Keyframe(1.0f, 1, 4, 0) });

		widget.alpha = 0.0f;
		TweenAlpha.Begin(widget.gameObject, 0.2f, 1.0f);

		// Tied to the 0.45 s position tween, so onFinish fires before the 0.5 s scale tween
		// completes; it is removed after one call.
		EventDelegate.Add(tweenPos.onFinished, onFinish, true);
	}

	/// <summary>
	/// Starts half transparent at 1.3x and settles to normal size. onFinish follows the 0.2 s alpha
	/// tween, so it fires before the 0.3 s scale tween ends.
	/// </summary>
	public void ShakerShow(EventDelegate.Callback onFinish)
	{
		widget.alpha = 0.5f;
		TweenAlpha alpha = TweenAlpha.Begin(widget.gameObject, 0.2f, 1.0f);
		gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
		TweenScale scale = TweenScale.Begin(gameObject, 0.3f, Vector3.one);
		scale.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.0f, 0, 0, 0), new Keyframe(1.0f, 1.0f, 4.0f, 0) });
		EventDelegate.Add(alpha.onFinished, onFinish, true);
	}
	#endregion
	/// <summary>
	/// Swaps only the body texture and keeps the current size and layout.
	/// </summary>
	public void ChangeBody(int heroID)
	{
		XmlHero hero = XmlModel.Get<XmlHero>(heroID);
		image.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
	}

	#region 移动
	/// <summary>
	/// With isDash, the curve ends with slope 2 and accelerates into the target. Otherwise both
	/// tangents are 1, which makes the motion linear.
	/// </summary>
	public void Move(Vector3 target, float duration, EventDelegate.Callback onFinish, bool isDash = false)
	{
		TweenPosition tweenPos = TweenPosition.Begin(gameObject, duration, target);
		if (isDash)
		{
			tweenPos.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.0f, 0, 0, 0), new Keyframe(1.0f, 1, 2, 0) });
		}
		else
		{
			tweenPos.animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.0f, 0, 0, 1), new Keyframe(1.0f, 1, 1, 0) });
		}
		EventDelegate.Add(tweenPos.onFinished, onFinish, true);
	}
	#endregion
	#region 被击
	public void Wave(float speed, EventDelegate.Callback onFinish)
	{
		CenterWave(speed, onFinish);
	}

	/// <summary>
	/// The callback waits for the clip's length divided by speed; for example, a 0.6 s clip at
	/// speed 2 waits 0.3 s. onFinish runs first, and the rotation reset is skipped once the card is
	/// dead, so the death pose stays.
	/// </summary>
	public void CenterWave(float speed, EventDelegate.Callback onFinish)
	{
		AnimationState state = rootAnimation["CardWave"] ;
		state.speed = speed;
		rootAnimation.enabled = true;
		rootAnimation.Play("CardWave");
		UpdateManager.GetInstance().DelayCall(()=>{
			if (onFinish != null)
			{
				onFinish();
			}
			if (mIsDied)
			{
				return;
			}
			rootAnimation.transform.localRotation = Quaternion.identity;
		}, state.length / speed);
	}

	/// <summary>
	/// Uses a "CardZoom" clip, which must already exist on rootAnimation because nothing here adds
	/// it.
	/// </summary>
	public void Zoom(float speed, EventDelegate.Callback onFinish)
	{
		AnimationState state = rootAnimation["CardZoom"];
		state.speed = speed;
		rootAnimation.enabled = true;
		rootAnimation.Play("CardZoom");
		UpdateManager.GetInstance().DelayCall(()=>{
			if (onFinish != null)
			{
				onFinish();
			}
		}, state.length / speed);
	}

	/// <summary>
	/// Ignored while another Shake or InjureOnce is running. Three chained tweens run for 0.04,
	/// 0.03 and 0.06 seconds divided by speed, 0.13/speed in total. They nudge root vertically by
	/// 10 (down for the player side), then 5 left, then 5 right.
	/// </summary>
	public void Shake(float speed, EventDelegate.Callback onFinish)
	{
		if (mIsShaking) return;
		mIsShaking = true;
		SetColor(Color.red, false);

		Vector3 original = root.transform.localPosition;
		float offset = mDirection == BattleDirection.Player ? -10 : 10;
		TweenPosition tween = TweenPosition.Begin(root, 0.04f / speed, original + new Vector3(0, offset, 0));
		EventDelegate.Add(tween.onFinished, () => {
			tween = TweenPosition.Begin(root, 0.03f / speed, original + new Vector3(-5, offset, 0));
			EventDelegate.Add(tween.onFinished, () => {
				tween = TweenPosition.Begin(root, 0.06f / speed, original + new Vector3(5, offset, 0));
				EventDelegate.Add(tween.onFinished, () => {

					if (onFinish != null)
					{
						onFinish();
					}
					// Restores the exact starting position and the saved tint after calling
					// onFinish, then clears the flag so the next hit can play.
					root.transform.localPosition = original;
					SetColor(mSaveColor, false);
					mIsShaking = false;
				}, true);
			}, true);
		}, true);
	}
	#endregion
	#region 移动
	/// <summary>
	/// Loops "CardMove" at the given speed until EndWalk; SetWalkSpeed changes the rate while it
	/// plays.
	/// </summary>
	public void StartWalk(float speed)
	{
		AnimationState state = rootAnimation["CardMove"] ;
		state.speed = speed;
		rootAnimation.enabled = true;
		rootAnimation.Play("CardMove");
	}

	/// <summary>
	/// Stops the walk clip and resets root's scale, which the clip may have left changed.
	/// </summary>
	public void EndWalk()
	{
		root.transform.localScale = Vector3.one;
		rootAnimation.enabled = false;
		rootAnimation.Stop();
	}

	public void SetWalkSpeed(float speed)
	{
		AnimationState state = rootAnimation["CardMove"] ;
		state.speed = speed;
	}


	#endregion
	#region 死亡
	/// <summary>
	/// Acts only on the first time HP is at or below zero; mIsDied then blocks later HP changes.
	/// The follow-up waits the clip's raw length, not divided by speed.
	/// </summary>
	public void CheckDie(float speed)
	{
		if (mCurrentHP <= 0 && !mIsDied)
		{
			mIsDied = true;

			AnimationState state = rootAnimation["CardDie"];
			state.speed = speed;
			rootAnimation.enabled = true;
			rootAnimation.Play("CardDie");
			// After the death clip, the player side gets a death effect under the card, buffs are
			// cleared and the body is hidden. Rebirth later finds and removes that effect.
			UpdateManager.GetInstance().DelayCall(()=>{
				if (mDirection == BattleDirection.Player)
				{
					int scale = mDirection == BattleDirection.Player ? 1 : -1;
					string path = AssetURI.GetEffectPath("130122");
					GameObject uiEffect = AssetManager.Load(path);
					GameObject effect = Instantiate(uiEffect) as GameObject;
					effect.transform.parent = gameObject.transform;
					effect.transform.localScale = Vector3.one;
					effect.transform.localPosition = new Vector3(-10, 100 * scale, 0);
				}
				RemoveAllBuff();
				root.SetActive(false);
				// Enemy drops are spawned 0.05 s apart in list order, so three items start at 0,
				// 0.05 and 0.1 s.
				if (mDirection == BattleDirection.Enemy && mDropoutItem != null)
				{
					for (int i = 0 ; i < mDropoutItem.Count ; ++i)
					{
						UpdateManager.GetInstance().DelayCall((arg)=>{
							Dropout(arg as BattleDropoutValue, speed);
						}, 0.05f * i, mDropoutItem[i]);
					}
				}
			}, state.length);
		}
	}

	/// <summary>
	/// Needs SetDropoutCtrl to have been called first. The item starts at root's position and flies
	/// to the matching reward slot: "spoils", "soul", or silver for any other type.
	/// </summary>
	public void Dropout(BattleDropoutValue item, float speed)
	{
		// Stops if root has been destroyed, for example when the scene is torn down before a
		// delayed drop fires.
		if (root == null) return;
		GameObject ui = AssetManager.LoadAtModule("BattleDropout", "Battle");
		GameObject go = Instantiate(ui) as GameObject;
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = root.transform.localPosition;
		go.transform.localScale = Vector3.one;

		Vector3 pos;
		if (item.type == "spoils")
		{
			// The reward slot's world position is converted into this card's local space, the same
			// space the drop is placed in.
			pos = gameObject.transform.InverseTransformPoint(mRewardCtrl.GetSpoilsPos());
		}
		else if (item.type == "soul")
		{
			pos = gameObject.transform.InverseTransformPoint(mRewardCtrl.GetSoulPos());
		}
		else
		{
			pos = gameObject.transform.InverseTransformPoint(mRewardCtrl.GetSilverPos());
		}
		BattleDropout dropout = go.GetComponent<BattleDropout>();
		dropout.Data = item.type;
		// The amount is credited only when the drop lands, and to the same counter whose slot it
		// flew to.
		dropout.StartDrop(pos, speed, () => {
			if (item.type == "spoils")
			{
				mRewardCtrl.AddSpoils(item.value);
			}
			else if (item.type == "soul")
			{
				mRewardCtrl.AddSoul(item.value);
			}
			else
			{
				mRewardCtrl.AddSilver(item.value);
			}
		});
	}

	/// <summary>
	/// Does nothing unless the card is dead. The revival effect plays at 10 frames per second times
	/// speed, so speed 1.5 gives 15 fps.
	/// </summary>
	public void Rebirth(float speed)
	{
		if (!mIsDied) return;
		mIsDied = false;

		string path = AssetURI.GetEffectPath("130136");
		GameObject uiEffect = AssetManager.Load(path);
		GameObject effect = Instantiate(uiEffect) as GameObject;
		effect.transform.parent = gameObject.transform;
		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = root.transform.localPosition;

		UIMovableSpriteAnimation anim = effect.GetComponent<UIMovableSpriteAnimation>();
		anim.RebuildSpriteList();
		anim.framerate = (int)(10 * speed);
		// At frame 7 of the effect, the body is reset, shown again and faded to full alpha over
		// 0.5 s.
		anim.AddEvent(7, ()=>{
			image.transform.localRotation = Quaternion.identity;
			root.transform.localScale = Vector3.one;
			root.SetActive(true);
			TweenAlpha.Begin(root, 0.5f, 1.0f);
		});
		anim.Play();

		// Finds the death effect by the "(Clone)" name Unity gives instantiated copies and removes
		// it.
		GameObject dead = UnityHelper.GetObject(gameObject.transform, "130122(Clone)");
		if (dead != null)
		{
			Destroy(dead);
		}
	}
	#endregion
	#region buff
	/// <summary>
	/// id is a comma-separated list of buff ids, and an empty first entry means none. Icon type "1"
	/// or "2" sets a saved cyan or green tint. Other icons need at least three fields: effect id, x
	/// offset and y offset.
	/// </summary>
	public void AddBuff(string id)
	{
		string[] arr = id.Split(',');
		if (arr[0] == string.Empty) return;
		for (int i = 0; i < arr.Length; i++)
		{
			XmlBuf buff = XmlModel.Get<XmlBuf>(arr[i]);
			if (buff == null || buff.buf_icon_id == string.Empty) continue;
			string[] vos = buff.buf_icon_id.Split(',');
			if (vos[0] == "1")
			{
				// 攻击降低
				SetColor(Color.cyan, true);
			}
			else if (vos[0] == "2")
			{
				// 防御降低
				SetColor(Color.green, true);
			}
			else if (vos.Length > 2)
			{
				// One effect instance per effect id; a buff whose effect is already shown adds
				// nothing.
				if (mBuffMap.ContainsKey(vos[0])) continue;
				string path = AssetURI.GetEffectPath(vos[0]);
				GameObject uiEffect = AssetManager.Load(path);
				if (uiEffect != null)
				{
					Vector3 vector = new Vector3(float.Parse(vos[1]), float.Parse(vos[2]), 0);
					GameObject effect = Instantiate(uiEffect) as GameObject;
					Vector3 scale = effect.transform.localScale;
					// On bosses the offset grows by half, so (20, 40) becomes (30, 60); the listed
					// effect id also gets its scale enlarged.
					if (mIsBoss)
					{
						vector *= 1.5f;
					}
					if (mIsBoss && vos[0] == "130142")
					{
						scale *= 1.5f;
					}
					effect.transform.parent = root.transform;
					effect.transform.localScale = scale;
					effect.transform.localPosition = vector;
					UISprite sprite = effect.GetComponent<UISprite>();
					// Depth 15 and looping keep the effect drawn over the body until RemoveBuff or
					// RemoveAllBuff destroys it.
					sprite.depth = 15;
					UIAnimation anim = effect.GetComponent<UIAnimation>();
					anim.loop = true;
					anim.Play();
					mBuffMap.Add(vos[0], anim);
				}
			}
		}
	}

	/// <summary>
	/// Mirrors AddBuff. Tint buffs reset the saved colour to white, and effect buffs destroy and
	/// forget their effect by id.
	/// </summary>
	public void RemoveBuff(string id)
	{
		string[] arr = id.Split(',');
		if (arr[0] == string.Empty) return;
		for (int i = 0; i < arr.Length; i++)
		{
			XmlBuf buff = XmlModel.Get<XmlBuf>(arr[i]);
			if (buff == null || buff.buf_icon_id == string.Empty) continue;
			string[] vos = buff.buf_icon_id.Split(',');
			if (vos[0] == "1")
			{
				SetColor(Color.white, true);
			}
			else if (vos[0] == "2")
			{
				SetColor(Color.white, true);
			}
			else if (vos.Length > 2 && mBuffMap.ContainsKey(vos[0]))
			{
				UIAnimation anim = mBuffMap[vos[0]];
				Destroy(anim.gameObject);
				mBuffMap.Remove(vos[0]);
			}
		}
	}

	/// <summary>
	/// Skips effects already destroyed elsewhere, clears the map and sets the saved tint back to
	/// white.
	/// </summary>
	public void RemoveAllBuff()
	{
		SetColor(Color.white, true);
		foreach(KeyValuePair<string, UIAnimation> kvp in mBuffMap)
		{
			if (kvp.Value != null)
			{
				Destroy(kvp.Value.gameObject);
			}
		}
		mBuffMap.Clear();
	}
	#endregion
	#region 伤害
	/// <summary>
	/// Shares mIsShaking with Shake, so a hit during either is dropped. It tints red and tilts the
	/// image 35 degrees for 0.3/speed seconds, then restores white and no tilt.
	/// </summary>
	public void InjureOnce(float speed, EventDelegate.Callback onFinish = null)
	{
		if (mIsShaking) return;
		mIsShaking = true;
		SetColor(Color.red, false);
		image.transform.localRotation = Quaternion.Euler(0, 0, 35);

		UpdateManager.GetInstance().DelayCall(()=>{
			// Returns quietly if the image was destroyed before the delay ran out.
			if (image == null) return;
			mIsShaking = false;
			SetColor(Color.white, false);
			image.transform.localRotation = Quaternion.identity;
			if (onFinish != null)
			{
				onFinish();
			}
		}, 0.3f / speed);
	}

	/// <summary>
	/// Four jitters at 0.03, 0.06, 0.09 and 0.12 seconds divided by speed alternate root right and
	/// left by 5 to 10 units. A final step at 0.135/speed centres it. Every step is skipped after a
	/// reset or death.
	/// </summary>
	public void InjureMore(int times, float speed, EventDelegate.Callback onFinish = null)
	{
		SetColor(Color.red, false);
		Vector3 pos = root.transform.localPosition;
		// Root is pushed 5 units vertically, down on the player side, and keeps that height until
		// the last hit.
		pos.y += mDirection == BattleDirection.Player ? -5 : 5;
		// All the step lambdas capture and change the same pos variable, so each step builds on
		// the values the earlier ones wrote.
		UpdateManager.GetInstance().DelayCall(()=>{
			if (mIsReset || mIsDied) return;
			pos.x = UnityEngine.Random.Range(5.0f, 10.0f);
			root.transform.localPosition = pos;
		}, 0.03f / speed);
		UpdateManager.GetInstance().DelayCall(()=>{
			if (mIsReset || mIsDied) return;
			pos.x = UnityEngine.Random.Range(-5.0f, -10.0f);
			root.transform.localPosition = pos;
		}, 0.06f / speed);
		UpdateManager.GetInstance().DelayCall(()=>{
			if (mIsReset || mIsDied) return;
			pos.x = UnityEngine.Random.Range(5.0f, 10.0f);
			root.transform.localPosition = pos;
		}, 0.09f / speed);
		UpdateManager.GetInstance().DelayCall(()=>{
			if (mIsReset || mIsDied) return;
			pos.x = UnityEngine.Random.Range(-5.0f, -10.0f);
			root.transform.localPosition = pos;
		}, 0.12f / speed);
		UpdateManager.GetInstance().DelayCall(()=>{
			if (mIsReset || mIsDied) return;
			// Only when no hits remain does root return to the height saved by SetPosition;
			// otherwise the offset stays for the next hit.
			if (times <= 0)
			{
				pos.y = mSaveYPosition;
			}
			pos.x = 0;
			SetColor(Color.white, false);
			root.transform.localPosition = pos;
			if (onFinish != null)
			{
				onFinish();
			}
		}, 0.135f / speed);
	}
	#endregion
	#region 特殊攻击
	/// <summary>
	/// Makes two ghost copies of the image with alpha 0.65 and 0.3 at depths 3 and 4. The image
	/// slides 30 units over 3 steps of 0.03/speed, then returns over 0.1/speed, and onFinish
	/// follows the return.
	/// </summary>
	public void Dodge(float speed, EventDelegate.Callback onFinish = null)
	{
		GameObject[] shadow = new GameObject[5];
		float offset = 10;
		float duration = 0.03f / speed;
		for (int i = 1; i <= 2; i++)
		{
			GameObject shadowGo = Instantiate(image.gameObject) as GameObject;
			shadowGo.transform.parent = image.transform.parent;
			shadowGo.transform.localPosition = image.transform.localPosition;
			shadowGo.transform.localScale = image.transform.localScale;
			UITexture texture = shadowGo.GetComponent<UITexture>();
			Color color = image.color;
			color.a = 1 - 0.35f * i;
			texture.color = color;
			texture.depth = (5 + i ) - 3;

			Vector3 shadowPos = shadowGo.transform.localPosition;
			shadowPos.x = offset * i;

			TweenPosition tweenShadow = TweenPosition.Begin(shadowGo, duration * i, shadowPos);
			// Delay plus duration is 3 steps for both ghosts, so they arrive with the image. Ghost
			// 1 waits 2 steps and moves 1; ghost 2 waits 1 step and moves 2.
			tweenShadow.delay = duration * ( 3 ) - i * duration;

			shadow[i - 1] = shadowGo;
		}

		Vector3 pos = image.transform.localPosition;
		pos.x = offset * 3;
		TweenPosition tweenPos = TweenPosition.Begin(image.gameObject, duration * (3), pos);

		EventDelegate.Add(tweenPos.onFinished, () => {
			for (int i = 0 ; i < shadow.Length ; i++)
			{
				Destroy(shadow[i]);
			}
			pos.x = 0;
			tweenPos = TweenPosition.Begin(image.gameObject, 0.1f / speed, pos);
			if (onFinish != null)
			{
				EventDelegate.Add(tweenPos.onFinished, onFinish, true);
			}
		}, true);
	}

	/// <summary>
	/// Moves the body down by offset and the image up by offset, so the picture stays still while
	/// the rotation pivot sits offset units below it. After the turn to angle, invert rotates back;
	/// otherwise the rotation snaps to zero.
	/// </summary>
	public void Rotation(float duration, float offset, float angle, bool invert, EventDelegate.Callback onFinish)
	{
		Transform body = image.transform.parent;
		Vector3 pos = body.localPosition;
		pos.y = 45.0f - offset;
		body.localPosition = pos;
		pos = image.transform.localPosition;
		pos.y = offset;
		image.transform.localPosition = pos;
		TweenRotation tween = UITweener.Begin<TweenRotation>(body.gameObject, duration);
		tween.from = new Vector3(0, 0, 0);
		tween.to = new Vector3(0, 0, angle);
		EventDelegate.Add(tween.onFinished, () => {
			if (invert)
			{
				tween = UITweener.Begin<TweenRotation>(body.gameObject, duration);
				tween.to = new Vector3(0, 0, 0);

				EventDelegate.Add(tween.onFinished, () => {
					pos = body.localPosition;
					pos.y = 45.0f;
					body.localPosition = pos;
					pos = image.transform.localPosition;
					pos.y = 0;
					image.transform.localPosition = pos;
				}, true);
			}
			else
			{
				body.transform.localRotation = Quaternion.identity;
				pos = body.localPosition;
				pos.y = 45.0f;
				body.localPosition = pos;
				pos = image.transform.localPosition;
				pos.y = 0;
				image.transform.localPosition = pos;
			}
			// onFinish fires right after the first turn, so with invert it runs before the return
			// swing and the position reset.
			if (onFinish != null)
			{
				onFinish();
			}
		}, true);
	}

	/// <summary>
	/// A full turn, counter-rotated for enemies, with the pivot at the image. Meanwhile the body
	/// hops to y 145 and back to 45 in two 0.25/speed halves, which matches the 0.5/speed spin.
	/// </summary>
	public void LongAttack1(float speed, EventDelegate.Callback onFinish)
	{
		float angle = mDirection == BattleDirection.Player ? 360 : -360;
		float duration = 0.5f / speed;
		float y = 0;

		Rotation(duration, y, angle, false, onFinish);

		Vector3 pos = image.transform.parent.localPosition;
		pos.y = 145f;

		TweenPosition tween = TweenPosition.Begin(image.transform.parent.gameObject, 0.25f / speed, pos);
		tween.method = UITweener.Method.EaseOut;

		EventDelegate.Add(tween.onFinished, ()=>{
			pos.y = 45f;
			tween = TweenPosition.Begin(image.transform.parent.gameObject, 0.25f / speed, pos);
			tween.method = UITweener.Method.EaseIn;
		}, true);
	}

	/// <summary>
	/// Swings 50 degrees about a pivot 90 units below the image and swings back.
	/// </summary>
	public void LongAttack2(float speed, EventDelegate.Callback onFinish)
	{
		float angle = mDirection == BattleDirection.Player ? 50 : -50;
		float duration = 0.5f / speed;
		float y = 90;

		Rotation(duration, y, angle, true, onFinish);
	}

	/// <summary>
	/// Moves the whole card along a half circle of radius 100. The centre is 100 below the card for
	/// the player, so the arc starts at the card's position and ends 200 below it; for enemies it
	/// is mirrored upward. The angle grows by 7*speed radians per second, so at speed 1 the arc
	/// takes about 0.45 s.
	/// </summary>
	public void LongAttack3(float speed, EventDelegate.Callback onFinish)
	{
		float radius = 100;
		float step = 7;
		float start = mDirection == BattleDirection.Player ? 0.5f: 1.5f;
		float offset = mDirection == BattleDirection.Player ? -100 : 100;
		float radian = Mathf.PI * start;
		Vector3 pos = Vector3.zero;
		Vector3 center = gameObject.transform.localPosition;
		bool isFinish = false;
		center.y += offset;
		// Declared as null first so the lambda can refer to itself when removing its own handler.
		UpdateHandler update = null;
		update = (float deltaTime) => {
			// A reset or death ends the arc without calling onFinish.
			if (mIsReset || mIsDied)
			{
				UpdateManager.GetInstance().RemoveUpdateHandler(update);
				return;
			}
			radian += step * deltaTime * speed;
			// Clamps to exactly half a turn, so the last frame lands on the end point before the
			// handler removes itself.
			if (radian >= Mathf.PI * (start + 1))
			{
				isFinish = true;
				radian = Mathf.PI * (start + 1);
			}
			pos.x = center.x + radius * Mathf.Cos(radian);
			pos.y = center.y + radius * Mathf.Sin(radian);
			gameObject.transform.localPosition = pos;
			if (isFinish)
			{
				UpdateManager.GetInstance().RemoveUpdateHandler(update);
				onFinish();
			}
		};
		UpdateManager.GetInstance().AddUpdateHandler(update);

	}

	#endregion
}
