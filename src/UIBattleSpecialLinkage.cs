/*
 * Plays a scripted battle cutscene on this UI object using NGUI tweens, a BattleSceneShaker on the
 * same object and child objects found by name. Start caches the children and schedules
 * StartAnimate after a delay. StartAnimate slides in Light and Image1, pops in the name sprites,
 * then fades and destroys Container, and NextAnimate runs Action6. Each Action method is a chain
 * of nested onFinished callbacks and delayed calls, so a step starts only when the previous tween
 * or delay ends. The nested closures share locals such as alpha, position and textures, which are
 * reassigned as each new tween begins, and Action1 through Action5 each end by destroying this
 * whole GameObject.
 */
using UnityEngine;
using System;

/// <summary>
/// Fields are filled in Start from named children and are read only after Start has run, since
/// StartAnimate is scheduled from there.
/// </summary>
public class UIBattleSpecialLinkage : UIScriptBehaviour {

	/// <summary>
	/// Used both for timed Shake calls and for StartShake calls paired with EndShake.
	/// </summary>
	private BattleSceneShaker mShaker;

	/// <summary>
	/// Parent of Light, Image1 and Names; it is destroyed at the end of the intro, so those three
	/// fields refer to destroyed objects afterwards.
	/// </summary>
	private GameObject mContainer;
	private UISprite mLight;
	private UISprite mImage1;
	/// <summary>
	/// Holds the UISprites under Names in GetComponentsInChildren order; StartAnimate animates them
	/// in that order.
	/// </summary>
	private UISprite[] mNames;
	private UITexture mImage2;
	/// <summary>
	/// Action1 and Action5 destroy the Tracker partway through, so no later step in those sequences
	/// may tween it.
	/// </summary>
	private GameObject mTracker;
	private GameObject mMonster;
	private GameObject mExploder;
	/// <summary>
	/// A child of Monster, so it moves along with every Monster position tween.
	/// </summary>
	private GameObject mInjurer;

	protected override void Start () {
		mShaker = GetComponent<BattleSceneShaker> ();

		// Light, Image1 and Names are looked up under Container, Injurer under Monster, and the
		// rest directly under this transform.
		mContainer = UnityHelper.GetObject (transform, "Container");
		mLight = UnityHelper.GetSprite (mContainer, "Light");
		mImage1 = UnityHelper.GetSprite (mContainer, "Image1");
		GameObject nameObject = UnityHelper.GetObject (mContainer, "Names");
		// Without the includeInactive flag, Unity returns only the sprites on objects that are
		// active at this moment.
		mNames = nameObject.GetComponentsInChildren<UISprite> ();
		mImage2 = UnityHelper.Get<UITexture> (transform, "Image2");
		mTracker = UnityHelper.GetObject (transform, "Tracker");
		mMonster = UnityHelper.GetObject (transform, "Monster");
		mExploder = UnityHelper.GetObject (transform, "Exploder");
		mInjurer = UnityHelper.GetObject (mMonster, "Injurer");

		// StartAnimate runs through UIDelayCall with a delay of 1, after every field above has
		// been set.
		UIDelayCall.Begin (gameObject, 1, StartAnimate);
	}

	protected override void CommitData () {
		
	}

	/// <summary>
	/// Intro sequence in which each stage is registered on the previous tween's onFinished: Light
	/// slides in, then Image1 slides in, then Image1 drifts while the names pop in, then Container
	/// fades.
	/// </summary>
	void StartAnimate () {
		// TweenPosition.Begin tweens from the current position to the local origin; assigning from
		// afterwards moves the start point to x=-640.
		TweenPosition tween = TweenPosition.Begin (mLight.gameObject, 0.3f, Vector3.zero);
		tween.from = new Vector3 (-640, 0, 0);
		tween.method = UITweener.Method.EaseOut;
		// The trailing true passed to EventDelegate.Add registers a one-shot delegate, so a reused
		// tween component does not run this callback again.
		EventDelegate.Add (tween.onFinished, () => {
			// The captured tween variable is reassigned here, so the closures below see the Image1
			// tween, not the Light tween.
			tween = TweenPosition.Begin (mImage1.gameObject, 0.3f, Vector3.zero);
			tween.from = new Vector3 (-640, 0, 0);
			tween.method = UITweener.Method.EaseOut;
			EventDelegate.Add (tween.onFinished, () => {
				// Image1 moves from the origin to x=-80 over 1 with linear easing. The end of this
				// move triggers the fade, while the name sprites animate in parallel during it.
				tween = TweenPosition.Begin (mImage1.gameObject, 1, new Vector3 (-80, 0, 0));
				tween.method = UITweener.Method.Linear;
				EventDelegate.Add (tween.onFinished, () => {
					// Container fades to alpha 0 over 0.5 after a 0.3 delay; only then is it
					// destroyed and NextAnimate called, so the main sequence starts once.
					TweenAlpha alpha = TweenAlpha.Begin (mContainer, 0.5f, 0);
					alpha.delay = 0.3f;
					EventDelegate.Add (alpha.onFinished, () => {
						Destroy (mContainer);
						NextAnimate ();
					});
				}, true);
				// Names are staggered by 0.2 per index, so sprite 0 starts at once and sprite 2
				// starts at 0.4. The loop stops at the first sprite whose own object is inactive,
				// and later sprites are then skipped.
				for (int i = 0; i < mNames.Length; i++) {
					if (!mNames[i].gameObject.activeSelf) break;
					// Each name shrinks from scale 4 to 1 over 0.3, while its alpha jumps to 1 in
					// 0.05 using the same delay.
					TweenScale scale = TweenScale.Begin (mNames[i].gameObject, 0.3f, Vector3.one);
					scale.from = new Vector3 (4, 4, 1);
					scale.delay = 0.2f * i;
					scale.method = UITweener.Method.EaseInOut;
					TweenAlpha names_alpha = TweenAlpha.Begin (mNames[i].gameObject, 0.05f, 1);
					names_alpha.delay = 0.2f * i;
				}
			}, true);
		}, true);
	}

	/// <summary>
	/// Runs once the intro has finished and Container is gone; it calls Action6.
	/// </summary>
	void NextAnimate () {
		Action6 ();
	}

	/// <summary>
	/// Image2 fades in at x=-140, spins and hops, and the Tracker sweeps across twice. The Monster
	/// then enters and is hit twice, and finally the object is destroyed.
	/// </summary>
	void Action1 () {
		mImage2.gameObject.SetActive (true);
		mImage2.transform.localPosition = new Vector3 (-140, 0, 0);
		TweenAlpha alpha = TweenAlpha.Begin (mImage2.gameObject, 0.5f, 1);
		alpha.from = 0;
		EventDelegate.Add (alpha.onFinished, () => {
			// Begin<TweenRotation> sets only the duration, and to is set to a full z turn. The
			// 0.25 rise plus the 0.25 fall together last 0.5, the same time the spin takes.
			TweenRotation rotation = UITweener.Begin<TweenRotation> (mImage2.gameObject, 0.5f);
			rotation.to = new Vector3 (0, 0, 360);
			rotation.method = UITweener.Method.EaseInOut;
			TweenPosition position = TweenPosition.Begin (mImage2.gameObject, 0.25f, new Vector3 (-140, 200, 0));
			position.method = UITweener.Method.EaseOut;
			EventDelegate.Add (position.onFinished, () => {
				// The fall and the first Tracker sweep start together. The sweep goes from 0 to
				// x=920 over 0.7, and the sweep, not the fall, drives the next step.
				position = TweenPosition.Begin (mImage2.gameObject, 0.25f, new Vector3 (-140, 0, 0));
				position.method = UITweener.Method.EaseIn;
				mTracker.SetActive (true);
				alpha = TweenAlpha.Begin (mTracker, 0.05f, 1);
				alpha.from = 0;
				position = TweenPosition.Begin (mTracker, 0.7f, new Vector3 (920, 0, 0));
				position.from = Vector3.zero;
				EventDelegate.Add (position.onFinished, () => {
					// Image2 is hidden and then moved to (0,-60) while invisible, so the later
					// fade-in shows it in a new place.
					alpha = TweenAlpha.Begin (mImage2.gameObject, 0.05f, 0);
					EventDelegate.Add (alpha.onFinished, () => {
						mImage2.transform.localPosition = new Vector3 (0, -60, 0);
						// On the second sweep the Tracker restarts at x=-400 and crosses to 920
						// over 1.
						position = TweenPosition.Begin (mTracker, 1, new Vector3 (920, 0, 0));
						position.from = new Vector3 (-400, 0, 0);
						EventDelegate.Add (position.onFinished, () => {
							mMonster.SetActive (true);
							// The Monster slides in from x=640 over 0.3. The Tracker's next pass,
							// from -400 to 300, is delayed by 0.3 so that it starts once the
							// Monster has landed.
							position = TweenPosition.Begin (mMonster, 0.3f, Vector3.zero);
							position.from = new Vector3 (640, 0, 0);
							position.method = UITweener.Method.EaseOut;
							position = TweenPosition.Begin (mTracker, 0.3f, new Vector3 (300, 0, 0));
							position.from = new Vector3 (-400, 0, 0);
							position.delay = 0.3f;
							EventDelegate.Add (position.onFinished, () => {
								// The Tracker is destroyed here, so nothing after this point may
								// use it.
								Destroy (mTracker);
								mExploder.gameObject.SetActive (true);
								// Exploder is shown, fades out in 0.05 after a delay of 1 and is
								// then destroyed; this runs alongside the hit reaction below.
								alpha = TweenAlpha.Begin (mExploder, 0.05f, 0);
								alpha.delay = 1;
								EventDelegate.Add (alpha.onFinished, () => {
									Destroy (mExploder);
								}, true);
								mShaker.Shake (1, BattleSceneShaker.Type.Horizontal);
								// In the hit reaction, every UITexture under Monster is tilted 35
								// degrees, tinted red and shaken through its GuideShaker, so each
								// texture must carry one. The textures array is captured and
								// reused for the reset and the second hit.
								UITexture[] textures = mMonster.GetComponentsInChildren<UITexture> ();
								for (int i = 0; i < textures.Length; i++) {
									textures[i].transform.localRotation = Quaternion.Euler (0, 0, 35);
									textures[i].color = Color.red;
									var shaker = textures[i].GetComponent<GuideShaker> ();
									shaker.Shake (0, 1);
								}
								position = TweenPosition.Begin (mMonster, 1, new Vector3 (0, 50, 0));
								EventDelegate.Add (position.onFinished, () => {
									// The Monster drops back in 0.2 and the textures are restored.
									// Image2 then fades back in at (0,-60) before the second hit.
									position = TweenPosition.Begin (mMonster, 0.2f, new Vector3 (0, 0, 0));
									EventDelegate.Add (position.onFinished, () => {
										for (int i = 0; i < textures.Length; i++) {
											textures[i].color = Color.white;
											textures[i].transform.localRotation = Quaternion.identity;
										}
										alpha = TweenAlpha.Begin (mImage2.gameObject, 0.1f, 1);
										EventDelegate.Add (alpha.onFinished, () => {
											// The child named 130054 under Image2 is shown
											// together with the Injurer, and the first hit
											// reaction is repeated.
											UnityHelper.GetObject (mImage2, "130054").SetActive (true);
											mInjurer.SetActive (true);
											mShaker.Shake (1, BattleSceneShaker.Type.Horizontal);
											for (int i = 0; i < textures.Length; i++) {
												textures[i].transform.localRotation = Quaternion.Euler (0, 0, 35);
												textures[i].color = Color.red;
												var shaker = textures[i].GetComponent<GuideShaker> ();
												shaker.Shake (0, 1);
											}
											position = TweenPosition.Begin (mMonster, 1, new Vector3 (0, 50, 0));
											// The Injurer fades after a delay of 1, matching the
											// Monster's 1-long rise, and the end of that fade
											// destroys this whole object.
											alpha = TweenAlpha.Begin (mInjurer, 0.05f, 0);
											alpha.delay = 1;
											EventDelegate.Add (alpha.onFinished, () => {
												Destroy (gameObject);
											}, true);
										}, true);
									}, true);
								}, true);
							}, true);
						}, true);
					}, true);
				}, true);
			}, true);
		}, true);
	}

	/// <summary>
	/// Opens like Action1, but adds an expanding ghost copy of Image2 and a shake that runs until
	/// EndShake. It ends with a looping burst of explosion parts on the Monster.
	/// </summary>
	public void Action2 () {
		mImage2.gameObject.SetActive (true);
		mImage2.transform.localPosition = new Vector3 (-140, 0, 0);
		TweenAlpha alpha = TweenAlpha.Begin (mImage2.gameObject, 0.5f, 1);
		alpha.from = 0;
		EventDelegate.Add (alpha.onFinished, () => {
			// The shadow is a copy of Image2 under the same parent, at the same place and scale.
			// It fades from 0.8 to 0 while doubling in size over 0.7, after a 0.1 delay, and is
			// then destroyed.
			GameObject shadow = Instantiate (mImage2.gameObject) as GameObject;
			shadow.transform.parent = mImage2.transform.parent;
			shadow.transform.localScale = mImage2.transform.localScale;
			shadow.transform.localPosition = mImage2.transform.localPosition;
			alpha = TweenAlpha.Begin (shadow, 0.7f, 0);
			alpha.delay = 0.1f;
			alpha.from = 0.8f;
			TweenScale scale = TweenScale.Begin (shadow, 0.7f, new Vector3 (2, 2, 1));
			scale.delay = 0.1f;
			scale.method = UITweener.Method.EaseOut;
			EventDelegate.Add (scale.onFinished, () => {
				Destroy (shadow);
			}, true);

			// This delayed call is scheduled on Image2's object rather than this one, and it
			// overlaps the shadow's expansion.
			UIDelayCall.Begin (mImage2.gameObject, 0.3f, () => {
				// Paired with the EndShake after the Injurer fades; a second StartShake begins
				// when the Monster lands again.
				mShaker.StartShake (BattleSceneShaker.Type.Horizontal, 1, 4);
				mTracker.SetActive (true);
				alpha = TweenAlpha.Begin (mTracker, 0.05f, 1);
				alpha.from = 0;
				TweenPosition position = TweenPosition.Begin (mTracker, 0.7f, new Vector3 (1060, 0, 0));
				position.from = Vector3.zero;
				EventDelegate.Add (position.onFinished, () => {
					alpha = TweenAlpha.Begin (mImage2.gameObject, 0.05f, 0);
					EventDelegate.Add (alpha.onFinished, () => {
						// The second sweep waits 0.2 and then runs from x=-350 to 1060 over 1.
						position = TweenPosition.Begin (mTracker, 1, new Vector3 (1060, 0, 0));
						position.delay = 0.2f;
						position.from = new Vector3 (-350, 0, 0);
						EventDelegate.Add (position.onFinished, () => {
							mMonster.SetActive (true);
							position = TweenPosition.Begin (mMonster, 0.3f, Vector3.zero);
							position.from = new Vector3 (640, 0, 0);
							position.method = UITweener.Method.EaseOut;
							position = TweenPosition.Begin (mTracker, 0.3f, new Vector3 (360, 0, 0));
							position.from = new Vector3 (-400, 0, 0);
							position.delay = 0.3f;
							EventDelegate.Add (position.onFinished, () => {
								// The Injurer appears and the hit reaction starts at once. The
								// Injurer's fade after 1 resets the tint and ends the first shake.
								mInjurer.SetActive (true);

								UITexture[] textures = mMonster.GetComponentsInChildren<UITexture> ();
								for (int i = 0; i < textures.Length; i++) {
									textures[i].transform.localRotation = Quaternion.Euler (0, 0, 35);
									textures[i].color = Color.red;
									var shaker = textures[i].GetComponent<GuideShaker> ();
									shaker.Shake (0, 1);
								}
								position = TweenPosition.Begin (mMonster, 1, new Vector3 (0, 50, 0));
								alpha = TweenAlpha.Begin (mInjurer, 0.05f, 0);
								alpha.delay = 1;
								EventDelegate.Add (alpha.onFinished, () => {
									for (int i = 0; i < textures.Length; i++) {
										textures[i].color = Color.white;
									}
									mShaker.EndShake ();

									// The Tracker fades out over 0.2 while the Monster drops back,
									// and the Monster's landing starts the explosion.
									alpha = TweenAlpha.Begin (mTracker, 0.2f, 0);
									position = TweenPosition.Begin (mMonster, 0.2f, new Vector3 (0, 0, 0));
									EventDelegate.Add (position.onFinished, () => {
										mExploder.SetActive (true);
										mShaker.StartShake (BattleSceneShaker.Type.Horizontal, 1, 4);
										// This is the Exploder child under Monster, a different
										// object from mExploder under this transform.
										GameObject stone = UnityHelper.GetObject (mMonster, "Exploder");
										stone.SetActive (true);
										// stop is shared by every pending explode callback. Once
										// it is set, each of them does nothing, which ends the
										// respawn loop.
										bool stop = false;
										EventHandler explode = null;
										// After a random wait of r/100 (r from 10 to 50, so r=30
										// waits 0.3), this rewinds a part, places it at a random x
										// in ±220 and y in ±150, and shows it. When the part
										// finishes, it is hidden and explode is called again, so
										// each part keeps looping until stop is true.
										explode = (object arg) => {
											int r = NGUITools.RandomRange (10, 50);
											UpdateManager.GetInstance ().DelayCall (() => {
												if (!stop) {
													UIMovableSpriteAnimation part = arg as UIMovableSpriteAnimation;
													Vector3 vector;
													vector = new Vector3 ();
													vector.x = NGUITools.RandomRange (-220, 220);
													vector.y = NGUITools.RandomRange (-150, 150);
													part.ResetToBeginning ();
													part.transform.localPosition = vector;
													// onFinished is assigned, not appended to, so each
													// part holds a single callback per round.
													part.onFinished = () => {
														part.gameObject.SetActive (false);
														explode (part);
													};
													part.gameObject.SetActive (true);
												}
											}, r / 100.0f);
										};
										// Passing includeInactive as true also finds parts whose
										// objects are still hidden, and each part starts its own
										// independent loop.
										UIMovableSpriteAnimation[] parts = stone.GetComponentsInChildren<UIMovableSpriteAnimation> (true);
										for (int i = 0; i < parts.Length; i++) {
											explode (parts[i]);
										}
										for (int i = 0; i < textures.Length; i++) {
											textures[i].color = Color.red;
											var shaker = textures[i].GetComponent<GuideShaker> ();
											shaker.Shake (0, 1.5f);
										}
										// The Monster rises to y=100 over 1.5, matching the 1.5
										// texture shake. stop is set before Destroy so that
										// delayed calls firing afterwards skip their parts.
										position = TweenPosition.Begin (mMonster, 1.5f, new Vector3 (0, 100, 0));
										EventDelegate.Add (position.onFinished, () => {
											stop = true;
											Destroy (gameObject);
										}, true);
									}, true);
								}, true);
							}, true);
						}, true);
					}, true);
				}, true);
			});
		}, true);
	}

	/// <summary>
	/// Image2 fades in and then cross-fades into Image3 while growing. The Tracker's frame
	/// animation is cut at a frame event, enlarged and replayed as a loop, and then the Monster
	/// enters and is hit.
	/// </summary>
	void Action3 () {
		mImage2.gameObject.SetActive (true);
		mImage2.transform.localPosition = new Vector3 (-140, 0, 0);
		TweenAlpha alpha = TweenAlpha.Begin (mImage2.gameObject, 0.5f, 1);
		alpha.from = 0;
		EventDelegate.Add (alpha.onFinished, () => {
			GameObject image3 = UnityHelper.GetObject (transform, "Image3");
			image3.SetActive (true);
			alpha = TweenAlpha.Begin (image3, 0.5f, 1);
			alpha.from = 0;
			alpha = TweenAlpha.Begin (mImage2.gameObject, 0.5f, 0);
			TweenScale scale = TweenScale.Begin (mImage2.gameObject, 0.5f, new Vector3 (1.3f, 1.3f, 1));
			// Image2 is destroyed when its 0.5 scale-up ends, and no later step here touches it.
			EventDelegate.Add (scale.onFinished, () => {
				Destroy (mImage2.gameObject);
			}, true);

			mTracker.SetActive (true);
			TweenPosition position = TweenPosition.Begin (mTracker, 0.3f, new Vector3 (45, 0, 0));
			position.from = new Vector3 (-400, 0, 0);
			position.method = UITweener.Method.EaseOut;
			// The sprite list is rebuilt before AddEvent. The handler for index 9 clears the frame
			// events and disables the animation, so it fires only once.
			UIAnimation animation = mTracker.GetComponentInChildren<UIAnimation> ();	
			animation.RebuildSpriteList ();
			animation.AddEvent (9, () => {
				animation.ClearFrameEvent ();
				animation.enabled = false;
				// image3 and the Tracker fade out together; alpha ends up holding the Tracker's
				// tween, which drives the next step.
				alpha = TweenAlpha.Begin (image3, 0.05f, 0);
				alpha = TweenAlpha.Begin (mTracker, 0.05f, 0);
				EventDelegate.Add (alpha.onFinished, () => {
					// The Tracker comes back 1.8 times larger, sliding from x=-1185 to -460 over
					// 0.2 after a 0.2 delay while it fades back in.
					mTracker.transform.localScale = new Vector3 (1.8f, 1.8f, 1);
					position = TweenPosition.Begin (mTracker, 0.2f, new Vector3 (-460, 0, 0));
					position.from = new Vector3 (-1185, 0, 0);
					position.delay = 0.2f;
					alpha = TweenAlpha.Begin (mTracker, 0.05f, 1);
					alpha.delay = 0.2f;
					EventDelegate.Add (alpha.onFinished, () => {
						// The first call drops the first five names. The second call then drops
						// three names starting at the new index 5, which are old 10 to 12. The
						// loop keeps old frames 5 to 9 and 13 onward, so at least 13 names are
						// needed.
						animation.SpriteNames.RemoveRange (0, 5);
						animation.SpriteNames.RemoveRange (5, 3);
						animation.loop = true;
						animation.isPlay = true;
						animation.enabled = true;
						// The loop plays for 1 before the Tracker fades out, and then the Monster
						// enters while the Tracker repeats its slide-in.
						alpha = TweenAlpha.Begin (mTracker, 0.05f, 0);
						alpha.delay = 1;
						EventDelegate.Add (alpha.onFinished, () => {
							mMonster.SetActive (true);
							position = TweenPosition.Begin (mMonster, 0.3f, Vector3.zero);
							position.from = new Vector3 (640, 0, 0);
							position.method = UITweener.Method.EaseOut;
							alpha = TweenAlpha.Begin (mTracker, 0.05f, 1);
							alpha.delay = 0.3f;
							position = TweenPosition.Begin (mTracker, 0.2f, new Vector3 (-460, 0, 0));
							position.from = new Vector3 (-1185, 0, 0);
							position.delay = 0.3f;
							EventDelegate.Add (position.onFinished, () => {
								// The child named 130004 under Injurer loses its first eight frame
								// names before the Injurer is shown, so it needs at least eight.
								UIAnimation inj = UnityHelper.Get<UIAnimation> (mInjurer, "130004");
								inj.RebuildSpriteList ();
								inj.SpriteNames.RemoveRange (0, 8);
								mInjurer.SetActive (true);

								UITexture[] textures = mMonster.GetComponentsInChildren<UITexture> ();
								for (int i = 0; i < textures.Length; i++) {
									textures[i].transform.localRotation = Quaternion.Euler (0, 0, 35);
									textures[i].color = Color.red;
									var shaker = textures[i].GetComponent<GuideShaker> ();
									shaker.Shake (0, 1.5f);
								}

								mShaker.Shake (1.5f, BattleSceneShaker.Type.Horizontal);
								// The object is destroyed 1.5 after the hit, matching the 1.5
								// shakes.
								UIDelayCall.Begin (gameObject, 1.5f, () => {
									Destroy (gameObject);
								});
							}, true);
						}, true);
					}, true);
				}, true);
			});
		}, true);
	}

	/// <summary>
	/// Image2 fades in, pulls back to x=-180 and dashes to x=550, trailed by two clone afterimages.
	/// The Monster enters, four Shadow objects fly outward, and timed delays then drive two hits
	/// and the destruction.
	/// </summary>
	void Action4 () {
		mImage2.gameObject.SetActive (true);
		mImage2.transform.localPosition = new Vector3 (-140, 0, 0);
		TweenAlpha alpha = TweenAlpha.Begin (mImage2.gameObject, 0.5f, 1);
		alpha.from = 0;
		EventDelegate.Add (alpha.onFinished, () => {
			TweenPosition position = TweenPosition.Begin (mImage2.gameObject, 0.2f, new Vector3 (-180, 0, 0));
			position.method = UITweener.Method.EaseIn;
			EventDelegate.Add (position.onFinished, () => {
				// Clones are parented to this transform with scale 1 instead of copying Image2's
				// parent and scale. The clones get depth 14 and 13 and alpha 0.6 and 0.3.
				GameObject first = Instantiate (mImage2.gameObject) as GameObject;
				first.transform.parent = transform;
				first.transform.localScale = Vector3.one;
				first.transform.localPosition = mImage2.transform.localPosition;
				UITexture tf = first.GetComponent<UITexture> ();
				tf.alpha = 0.6f;
				tf.depth = 14;
				position = TweenPosition.Begin (first, 0.6f, new Vector3 (550, 0, 0));
				position.delay = 0.15f;
				GameObject second = Instantiate (mImage2.gameObject) as GameObject;
				second.transform.parent = transform;
				second.transform.localScale = Vector3.one;
				second.transform.localPosition = mImage2.transform.localPosition;
				// Image2 moves at once, while the clones trail by 0.15 and 0.3. Only the second
				// clone's tween, which finishes last at 0.9, starts the Monster's entrance.
				position = TweenPosition.Begin (mImage2.gameObject, 0.6f, new Vector3 (550, 0, 0));
				tf = second.GetComponent<UITexture> ();
				tf.alpha = 0.3f;
				tf.depth = 13;
				position = TweenPosition.Begin (second, 0.6f, new Vector3 (550, 0, 0));
				position.delay = 0.3f;
				EventDelegate.Add (position.onFinished, () => {
					mMonster.SetActive (true);
					position = TweenPosition.Begin (mMonster, 0.3f, Vector3.zero);
					position.from = new Vector3 (640, 0, 0);
					position.method = UITweener.Method.EaseOut;
					EventDelegate.Add (position.onFinished, () => {
						GameObject shadow1 = UnityHelper.GetObject (transform, "Shadow1");
						GameObject shadow2 = UnityHelper.GetObject (transform, "Shadow2");
						GameObject shadow3 = UnityHelper.GetObject (transform, "Shadow3");
						GameObject shadow4 = UnityHelper.GetObject (transform, "Shadow4");
						// y is half of Config.RealHeight plus 500, for example 1100 when
						// RealHeight is 1200. The four shadows go to (±800, ±y), one for each sign
						// pair.
						float y = Config.RealHeight / 2f + 500;
						position = TweenPosition.Begin (shadow1, 1, new Vector3 (800, y, 0));
						position = TweenPosition.Begin (shadow2, 1, new Vector3 (-800, y, 0));
						position = TweenPosition.Begin (shadow3, 1, new Vector3 (800, -y, 0));
						position = TweenPosition.Begin (shadow4, 1, new Vector3 (-800, -y, 0));
						// From here the steps use timed delays rather than tween callbacks. After
						// 1.2 the Tracker appears and the hit begins, after another 0.8 the
						// Injurer shows, and 1 later the object is destroyed.
						UIDelayCall.Begin (gameObject, 1.2f, () => {
							mTracker.SetActive (true);
							position = TweenPosition.Begin (mMonster, 0.7f, new Vector3 (0, 100, 0));

							UITexture[] textures = mMonster.GetComponentsInChildren<UITexture> ();
							for (int i = 0; i < textures.Length; i++) {
								textures[i].transform.localRotation = Quaternion.Euler (0, 0, 35);
								textures[i].color = Color.red;
								var shaker = textures[i].GetComponent<GuideShaker> ();
								shaker.Shake (0, 0.7f);
							}
							mShaker.Shake (0.7f, BattleSceneShaker.Type.Horizontal);
							UIDelayCall.Begin (gameObject, 0.8f, () => {
								mInjurer.SetActive (true);
								mShaker.Shake (1, BattleSceneShaker.Type.Horizontal);
								UIDelayCall.Begin (gameObject, 1, () => {
									Destroy (gameObject);
								});
							});
						});
					}, true);
				}, true);
			}, true);
		}, true);
	}

	/// <summary>
	/// Opens like Action2 with the fade-in and the ghost copy. Then the child named 130006 of
	/// Image2 appears, the Tracker makes several passes, the Monster is hit, and explosion parts
	/// loop for 1.6.
	/// </summary>
	void Action5 () {
		mImage2.gameObject.SetActive (true);
		mImage2.transform.localPosition = new Vector3 (-140, 0, 0);
		TweenAlpha alpha = TweenAlpha.Begin (mImage2.gameObject, 0.5f, 1);
		alpha.from = 0;
		EventDelegate.Add (alpha.onFinished, () => {
			GameObject shadow = Instantiate (mImage2.gameObject) as GameObject;
			shadow.transform.parent = mImage2.transform.parent;
			shadow.transform.localScale = mImage2.transform.localScale;
			shadow.transform.localPosition = mImage2.transform.localPosition;
			alpha = TweenAlpha.Begin (shadow, 0.7f, 0);
			alpha.delay = 0.1f;
			alpha.from = 0.8f;
			TweenScale scale = TweenScale.Begin (shadow, 0.7f, new Vector3 (2, 2, 1));
			scale.delay = 0.1f;
			scale.method = UITweener.Method.EaseOut;
			EventDelegate.Add (scale.onFinished, () => {
				Destroy (shadow);
			}, true);
			
			UIDelayCall.Begin (mImage2.gameObject, 0.3f, () => {
				GameObject image3 = UnityHelper.GetObject (mImage2, "130006");
				image3.SetActive (true);

				UIDelayCall.Begin (gameObject, 0.1f, () => {
					mTracker.SetActive (true);
					alpha = TweenAlpha.Begin (mTracker, 0.05f, 1);
					alpha.from = 0;
					// No from is set, so this pass starts from wherever the Tracker currently is;
					// the later passes restart at x=-565.
					TweenPosition position = TweenPosition.Begin (mTracker, 0.3f, new Vector3 (490, 0, 0));
					EventDelegate.Add (position.onFinished, () => {
						// Image2 vanishes as the first pass ends. The second pass waits 0.2 and
						// runs from -565 to -45, and the third continues from -45 to 490 after
						// 0.3.
						alpha = TweenAlpha.Begin (mImage2.gameObject, 0.05f, 0);
						position = TweenPosition.Begin (mTracker, 0.35f, new Vector3 (-45, 0, 0));
						position.from = new Vector3 (-565, 0, 0);
						position.delay = 0.2f;
						EventDelegate.Add (position.onFinished, () => {
							position = TweenPosition.Begin (mTracker, 0.35f, new Vector3 (490, 0, 0));
							position.delay = 0.3f;
							EventDelegate.Add (position.onFinished, () => {
								mMonster.SetActive (true);
								position = TweenPosition.Begin (mMonster, 0.3f, Vector3.zero);
								position.from = new Vector3 (640, 0, 0);
								position.method = UITweener.Method.EaseOut;
								// The final pass runs from -565 to 490 over 0.7 after a 0.3 delay
								// and then destroys the Tracker; the hit is scheduled 0.6 later on
								// its own.
								position = TweenPosition.Begin (mTracker, 0.7f, new Vector3 (490, 0, 0));
								position.from = new Vector3 (-565, 0, 0);
								position.delay = 0.3f;
								EventDelegate.Add (position.onFinished, () => {
									Destroy (mTracker);
								}, true);
								UIDelayCall.Begin (gameObject, 0.6f, () => {
									mInjurer.SetActive (true);
									position = TweenPosition.Begin (mMonster, 0.8f, new Vector3 (0, 100, 0));

									UITexture[] textures = mMonster.GetComponentsInChildren<UITexture> ();
									for (int i = 0; i < textures.Length; i++) {
										textures[i].transform.localRotation = Quaternion.Euler (0, 0, 35);
										textures[i].color = Color.red;
										var shaker = textures[i].GetComponent<GuideShaker> ();
										shaker.Shake (0, 0.8f);
									}
									UIDelayCall.Begin (gameObject, 0.8f, () => {
										// The Injurer is destroyed 0.8 after it appears, as the
										// Monster's 0.8 rise ends, and the explosion starts.
										Destroy (mInjurer);
										mExploder.SetActive (true);
										GameObject stone = UnityHelper.GetObject (mMonster, "Exploder");
										stone.SetActive (true);
										bool stop = false;
										EventHandler explode = null;
										// This is the same respawn loop as in Action2, but the
										// parts land within x ±180 and y ±230.
										explode = (object arg) => {
											int r = NGUITools.RandomRange (10, 50);
											UpdateManager.GetInstance ().DelayCall (() => {
												if (!stop) {
													UIMovableSpriteAnimation part = arg as UIMovableSpriteAnimation;
													Vector3 vector;
													vector = new Vector3 ();
													vector.x = NGUITools.RandomRange (-180, 180);
													vector.y = NGUITools.RandomRange (-230, 230);
													part.ResetToBeginning ();
													part.transform.localPosition = vector;
													part.onFinished = () => {
														part.gameObject.SetActive (false);
														explode (part);
													};
													part.gameObject.SetActive (true);
												}
											}, r / 100.0f);
										};
										UIMovableSpriteAnimation[] parts = stone.GetComponentsInChildren<UIMovableSpriteAnimation> (true);
										for (int i = 0; i < parts.Length; i++) {
											explode (parts[i]);
										}
										// stop is set just before Destroy, so any pending delayed
										// call skips its part.
										UIDelayCall.Begin (gameObject, 1.6f, () => {
											stop = true;
											Destroy (gameObject);
										});
									});
								});
							}, true);
						}, true);
					}, true);
				});
			});
		}, true);
	}

	/// <summary>
	/// Image2 fades in at the centre under a vertical shake while its child 130048 shows, then
	/// flies up to y=790. The Monster enters and is squashed while mExploder's 130021 animation
	/// plays, and when that animation ends the 130033 animation is shown.
	/// </summary>
	void Action6 () {
		mImage2.gameObject.SetActive (true);
		mImage2.transform.localPosition = Vector3.zero;
		TweenAlpha alpha = TweenAlpha.Begin (mImage2.gameObject, 0.5f, 1);
		alpha.from = 0;
		EventDelegate.Add (alpha.onFinished, () => {
			mShaker.StartShake (BattleSceneShaker.Type.Vertical, 1, 4);
			UIAnimation animation = UnityHelper.Get<UIAnimation> (mImage2, "130048");
			animation.gameObject.SetActive (true);
			// The shake ends 0.4 later as Image2 starts to fly off, and the Monster enters 0.6
			// after that.
			UIDelayCall.Begin (gameObject, 0.4f, () => {
				mShaker.EndShake ();
				TweenPosition position = TweenPosition.Begin (mImage2.gameObject, 0.3f, new Vector3 (0, 790, 0));
				position.method = UITweener.Method.EaseOut;
				UIDelayCall.Begin (gameObject, 0.6f, () => {
					mMonster.SetActive (true);
					position = TweenPosition.Begin (mMonster, 0.3f, Vector3.zero);
					position.from = new Vector3 (640, 0, 0);
					position.method = UITweener.Method.EaseOut;
					// This scale tween runs alongside the slide-in and shrinks the Monster to 0.7
					// over 0.2. Then 0.3 later a second scale, delayed by 0.4, halves its height
					// to 0.35 while keeping its width at 0.7.
					TweenScale scale = TweenScale.Begin (mMonster, 0.2f, new Vector3 (0.7f, 0.7f, 1));
					UIDelayCall.Begin (gameObject, 0.3f, () => {
						scale = TweenScale.Begin (mMonster, 0.2f, new Vector3 (0.7f, 0.35f, 1));
						scale.delay = 0.4f;
						mExploder.SetActive (true);
						animation = UnityHelper.Get<UIAnimation> (mExploder, "130021");
						// The captured local animation is reassigned inside its own handler to the
						// child named 130033 under this transform, and that child is then shown.
						animation.onFinished = () => {
							animation = UnityHelper.Get<UIAnimation> (transform, "130033");
							animation.gameObject.SetActive (true);
							animation.onFinished = () => {
							};
						};
					});
				});
			});
		}, true);
	}
}
