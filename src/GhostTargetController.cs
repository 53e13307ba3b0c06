/*
 * Shows the four target slots and plays the effect chain once they are complete. Start builds four
 * slot renderers, and UpdateGhostTarget copies server targets into them and fills the labels.
 * ShowEffect starts the chain: the first animations finish into BeginChange, the second animations
 * into BeginMove, a timed tween into OnFinishedMove, and the shrink into OnFinishedScale. That
 * last step resets the slots and raises finish_ghost_target_effect through eventHandler, which the
 * owner must have set by then.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostTargetController : MonoBehaviour {

	public UILabel ghostGas;
	public UILabel ghostCombineName;
	public UIGrid grid;
	public UIAnimation[] effectAnimations1;
	public UIAnimation[] effectAnimations2;

	private Vector3 vector;
	private List<UIGhostTargetItemRenderer> mGhostTarget;
	public TypeEventHandler eventHandler;
	public int nowCatchedGhost;

	void Start () {
		mGhostTarget = new List<UIGhostTargetItemRenderer>();
		CreateGhostTarget();
	}

	void Update () {
		
	}

	void Awake() {

	}

	private void CreateGhostTarget() {
		GameObject prefab = AssetManager.LoadAtModule("GhostTargetItemRenderer", "Ghost");
		for (int i = 0; i < 4; i++) {
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = grid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			GhostTargetValue vo = new GhostTargetValue();
			// Slot positions are 1-based; target 0 leaves the renderer's icon unchanged.
			vo.pos = i + 1;
			vo.target = 0;
			vo.status = 0;
			UIGhostTargetItemRenderer item = go.GetComponent<UIGhostTargetItemRenderer>();
			item.Data = vo;
			mGhostTarget.Add(item);
		}
		grid.repositionNow = true;
		// The loop bound comes from effectAnimations2 but indexes both arrays, so
		// effectAnimations1 must be at least as long. Example: slot 0 places the effects at (-50,
		// 41) and (-41, 72).
		for (int i = 0; i < effectAnimations2.Length; i++) {
			effectAnimations1[i].transform.localPosition = new Vector3(GetPosition(i).x + 10, GetPosition(i).y, GetPosition(i).z);
			effectAnimations2[i].transform.localPosition = new Vector3(GetPosition(i).x + 19, GetPosition(i).y + 31, GetPosition(i).z);
		}
	}

	public void UpdateGhostTarget(object obj) {
		nowCatchedGhost = 0;
		GhostListValue vo = (GhostListValue)obj;
		for (int i = 0; i < mGhostTarget.Count; i++) {
			for (int j = 0; j < vo.target.list.Count; j++) {
				mGhostTarget[i].Data = vo.target.list[i];
			}
		}
		for (int i = 0; i < vo.target.list.Count; i++) {
			if (vo.target.list[i].status == 1) {
				nowCatchedGhost++;
			}
		}
		// The bounty shown is ghost_gas plus one for each target not at status 1. Example:
		// ghost_gas 10 with one caught gives 13.
		ghostGas.text = "捉齊[FF34B3]4[-]個小妖組合，獎勵[00FF00]" + (vo.ghost_gas + 4 - nowCatchedGhost) + "[-]賞金!";
		ghostCombineName.text = vo.target.title;
	}

	public void ShowEffect() {
		for (int i = 0; i < mGhostTarget.Count; i++) {
			GhostTargetValue vo = (GhostTargetValue)mGhostTarget[i].Data;
			// Reassigning the renderer's own value object makes it recommit with status 1, which
			// shows the shadow.
			vo.status = 1;
			mGhostTarget[i].Data = vo;
		}

		for (int i = 0; i < effectAnimations1.Length; i++) {
			effectAnimations1[i].gameObject.SetActive(true);
			effectAnimations2[i].gameObject.SetActive(false);
			effectAnimations1[i].Play();
			effectAnimations1[i].transform.localPosition = GetPosition(i);
			effectAnimations2[i].transform.localPosition = GetPosition(i);
			// Only the last animation gets the callback, so the chain moves on once, when that one
			// finishes.
			if (i == effectAnimations1.Length - 1) {
				effectAnimations1[i].onFinished = BeginChange;
			}
		}
	}

	private void BeginChange() {
		for (int i = 0; i < effectAnimations1.Length; i++) {
			mGhostTarget[i].ShowDisappearEffect();
			effectAnimations1[i].gameObject.SetActive(false);
			effectAnimations2[i].gameObject.SetActive(true);
			// Width and height are set back to 98 because OnFinishedMove tweens them to 0.
			effectAnimations2[i].height = 98;
			effectAnimations2[i].width = 98;
			effectAnimations2[i].Play();
			if (i == effectAnimations2.Length - 1) {
				effectAnimations2[i].onFinished = BeginMove;
			}
		}
	}

	private void BeginMove() {
		for (int i = 0; i < effectAnimations2.Length; i++) {
			TweenPosition tp = TweenPosition.Begin(effectAnimations2[i].gameObject, 0.5f, new Vector3(245, - 140, 0));
			tp.method = UITweener.Method.EaseOut;
		}
		// The delay matches the 0.5 second tween, so the next step runs on a timer and not on a
		// tween callback.
		UpdateManager.GetInstance().DelayCall(OnFinishedMove, 0.5f);
	}

	private void OnFinishedMove() {
		for (int i = 0; i < effectAnimations2.Length; i++) {
			UIWidget widget = effectAnimations2[i].GetComponent<UIWidget>();
			TweenWidth.Begin(widget, 0.4f, 0);
			TweenHeight.Begin(widget, 0.4f, 0).AddOnFinished(OnFinishedScale);
			TweenPosition.Begin(effectAnimations2[i].gameObject, 0.4f, new Vector3(245, - 140, 0));
		}
	}

	private void OnFinishedScale() {
		for (int i = 0; i < mGhostTarget.Count; i++) {
			GhostTargetValue vo = (GhostTargetValue)mGhostTarget[i].Data;
			vo.status = 0;
			mGhostTarget[i].Data = vo;
		}
		eventHandler("finish_ghost_target_effect", null);
	}

	private Vector3 GetPosition(int pos) {
		// These are fixed offsets for slots 0 to 3 in a 2x2 layout. z stays 0 because the field's
		// z is never set, and any other index returns the last computed value.
		if (pos == 0) {
			vector.x = - 60; vector.y = 41;
		} else if (pos == 1) {
			vector.x = 62; vector.y = 41;
		} else if (pos == 2) {
			vector.x = - 60; vector.y = - 79;
		} else if (pos == 3) {
			vector.x = 62; vector.y = - 79;
		}
		return vector;
	}
}
