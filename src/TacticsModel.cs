/*
 * Client-side store for the player's formations, fragments and current selection, built over
 * GlobalModel. The constructor registers socket callbacks for module 31 commands 2, 3, 4, 10 and
 * 5, and the Do methods push requests on those same commands. Each callback updates GlobalModel or
 * the cached lists, then notifies observers with a TacticsEventType name. Lists are built lazily
 * from GlobalModel and kept until Clear nulls them. GetAbsorbTactics, GetActiveTactics,
 * GetActiveCombineTactics, GetFragmentByTID and GetSelectFragment read the caches directly, so the
 * matching builder must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TacticsModel : Model
{
	private TacticsValue mActiveTactics;
	private TacticsValue mSelectTactics;
	private List<TacticsValue> mTactics;
	private List<TacticsValue> mCombineTactics;
	private ListCollection mFragments;
	private GlobalModel mGlobalModel;
	private SocketManager mSocketManager;

	public TacticsModel ()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel> ();
		mSocketManager = SocketManager.GetInstance ();
		mSocketManager.RegisterCallback (31,  2, ComposeCallback,true);
		mSocketManager.RegisterCallback (31,  3, ActiveCallback,true);
		mSocketManager.RegisterCallback (31,  4, StrengthenCallback,true);
		// Replies to both the full strengthen (command 4) and the single strengthen (command 10)
		// go through StrengthenCallback.
		mSocketManager.RegisterCallback (31,  10,StrengthenCallback,true);
		mSocketManager.RegisterCallback (31,  5, AbsorbCallback,true);
	}

	/// <summary>
	/// Sorts fragments by item_id in descending order: for ids 5 and 9, the fragment with 9 comes
	/// first.
	/// </summary>
	private static int FragmentComparer (object objA, object objB)
	{
		TacticsFragmentValue first = objA as TacticsFragmentValue;
		TacticsFragmentValue second = objB as TacticsFragmentValue;
		return second.item_id.CompareTo (first.item_id);;
	}

	/// <summary>
	/// On success, merges the first formation from formList into GlobalModel and works with the
	/// returned value. That value becomes active if is_on is 1 and is appended to the combined
	/// cache if the cache already exists.
	/// </summary>
	private void ComposeCallback (ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (ActionResult.Check (ar)) {
			LabelAlert.Show (ar.msg);
			TacticsValue value = null;
			List<TacticsValue> tactics = new List<TacticsValue> (); 
			ObjectHelper.SetValue (tactics, response ["formList"]);
			if (tactics.Count > 0) {
				value = mGlobalModel.UpdateTactics (tactics [0]);
				if (value.is_on == 1) {
					mActiveTactics = value;
				}
				if (mCombineTactics != null) {
					mCombineTactics.Add (value);
				}
				// Drops the fragment cache so the next GetAllFragments rebuilds it from
				// GlobalModel.
				mFragments = null;
			}
			// Observers are notified even when formList is empty; the data is then null.
			NotifyAnObserver (TacticsEventType.COMPOSE_SUCCEED, value);
		}
	}

	private void ActiveCallback (ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult> (response);
		if (ActionResult.Check (ar)) {
			LabelAlert.Show ("成功出戰");
			// Switches off the previous active formation, then switches on the one found by the
			// request's tid, so the model's active reference moves to the new one.
			if (mActiveTactics != null) {
				mActiveTactics.is_on = 0;
			}
			int tid = (int)request ["tid"];
			TacticsValue value = mGlobalModel.GetTacticsByTID (tid);
			value.is_on = 1;
			mActiveTactics = value;
			NotifyAnObserver (TacticsEventType.ACTIVE_SUCCEED, value);
			HeroHelper.InvalidateLineupHeroAttrbuteCache ();
		}
	}

	/// <summary>
	/// Measures the gains of the first returned formation against the stored copy with the same
	/// tid. A stored level 3 at experience 200 against a new level 5 at 650 gives exp 450 and level
	/// 2.
	/// </summary>
	private void StrengthenCallback (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response ["actionResult"], ActionResult.Type.LABEL)) {
			List<TacticsValue> tactics = new List<TacticsValue> ();
			ObjectHelper.SetValue (tactics, response ["formList"]);
			ASObject data = new ASObject ();
			if (tactics.Count > 0) {
				TacticsValue oldTactics = mGlobalModel.GetTacticsByTID (tactics [0].tid);
				int oldExp = TacticsHelper.CalculateExperience (oldTactics);
				int exp = TacticsHelper.CalculateExperience (tactics [0]);
				data ["exp"] = exp - oldExp;
				data ["level"] = tactics [0].level - oldTactics.level;
				mGlobalModel.UpdateAllTactics (tactics [0]);
			}
			// When formList is empty, observers receive an empty ASObject.
			NotifyAnObserver (TacticsEventType.STRENGTHEN_SUCCEED, data);
		}
	}

	/// <summary>
	/// Only the first returned formation is measured for exp and level gains. Every returned
	/// formation is then merged through UpdateTactics.
	/// </summary>
	private void AbsorbCallback (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response ["actionResult"], ActionResult.Type.LABEL)) {
			List<TacticsValue> tactics = new List<TacticsValue> ();
			ObjectHelper.SetValue (tactics, response ["formList"]);
			ASObject data = new ASObject ();
			for (int i = 0; i < tactics.Count; i++) {
				if (i == 0) {
					TacticsValue oldTactics = mGlobalModel.GetTacticsByTID (tactics [0].tid);
					int oldExp = TacticsHelper.CalculateExperience (oldTactics);
					int exp = TacticsHelper.CalculateExperience (tactics [0]);
					data ["exp"] = exp - oldExp;
					data ["level"] = tactics [0].level - oldTactics.level;
				}
				mGlobalModel.UpdateTactics (tactics [i]);
			}
			NotifyAnObserver (TacticsEventType.ABSORB_SUCCEED, data);
		}
	}
	/// <summary>
	/// 发送合成陣法指令
	/// </summary>
	/// <param name="fragID">Frag I.</param>
	/// <param name="tacticsID">Tactics I.</param>
	public void DoCompose (int fragID, int tacticsID)
	{
		// The reply is handled by ComposeCallback, which is registered for the same module and
		// command.
		ASObject request = new ASObject ();
		request ["fargment_id"] = fragID;
		request ["form_id"] = tacticsID;
		mSocketManager.PushMessage (31, 2, request);
	}
	/// <summary>
	/// 一鍵啟用
	/// </summary>
	/// <param name="tid">Tid.</param>
	public void DoActive (int tid)
	{
		// ActiveCallback reads tid back from this request to find the formation to mark active.
		ASObject request = new ASObject ();
		request ["tid"] = tid;
		mSocketManager.PushMessage (31, 3, request);
	}

	/// <summary>
	/// 發送一鍵強化指令，直到陣法最大強化等級
	/// </summary>
	/// <param name="tid">Tid.</param>
	public void DoStrengthenMore (int tid)
	{
		// Sent on command 4; the reply reaches StrengthenCallback.
		ASObject request = new ASObject ();
		request ["tid"] = tid;
		mSocketManager.PushMessage (31,4,request);
	}

	/// <summary>
	/// Dos the strengthen.
	/// </summary>
	/// <param name="tid">陣法唯一id </param>
	/// <param name="fragTID">經驗碎片唯一id</param>
	/// <param name="num">經驗碎片數量</param>
	public void DoStrengthenOnce (int tid,int fragTID, int num)
	{
		// Sent on command 10; the reply shares StrengthenCallback with the full strengthen.
		ASObject request = new ASObject ();
		request ["tid"] = tid;
		request ["fargment_tid"] = fragTID;
		request ["num"] = num;
		mSocketManager.PushMessage (31,10,request);
	}

	public void DoAbsorb (int tid,int stid)
	{
		// Sent on command 5; the reply reaches AbsorbCallback.
		ASObject request = new ASObject ();
		request ["tid"] = tid;
		request ["stid"] = stid;
		mSocketManager.PushMessage (31, 5, request);
	}

	/// <summary>
	/// 獲取陣法列表
	/// </summary>
	/// <returns>The all tactics.</returns>
	public List<TacticsValue> GetAllTactics ()
	{
		// Built once from a copy of GlobalModel's list sorted with TacticsValueComparer. The
		// active formation is refreshed from GlobalModel only at that moment.
		if (mTactics == null) {
			mTactics = new List<TacticsValue> (mGlobalModel.Tactics);
			mTactics.Sort (TacticsValueComparer.Instance);
			mActiveTactics = mGlobalModel.GetTacticsByActive ();
		}
		return mTactics;
	}

	public List<TacticsValue> GetAllCombineTactics ()
	{
		// Keeps GlobalModel order and the same references. An empty result is what makes both
		// controllers refuse the Strengthen tab.
		if (mCombineTactics == null) {
			mCombineTactics = new List<TacticsValue> ();
			for (int i = 0; i < mGlobalModel.Tactics.Count; i++) {
				if (mGlobalModel.Tactics [i].combine == 1) {
					mCombineTactics.Add (mGlobalModel.Tactics [i]);
				}
			}
		}
		return mCombineTactics;
	}

	/// <summary>
	/// 獲取下一個可閤碎片
	/// </summary>
	/// <returns>The next combine tactics.</returns>
	public TacticsValue GetNextCombineTactics ()
	{
		// Takes the largest positive next_formation among combined formations and returns the
		// GlobalModel entry with that fid. Values 0, 12 and 7 give fid 12. Returns null if none is
		// positive or no entry matches.
		if (mCombineTactics == null) {
			GetAllCombineTactics ();
		}
		int fid = 0;
		for (int i = 0; i < mCombineTactics.Count; i++) {
			XmlFormation xml = XmlModel.Get<XmlFormation> (mCombineTactics [i].fid);
			if (xml.next_formation > 0 && xml.next_formation > fid) {
				fid = xml.next_formation;
			}
		}
		TacticsValue nextTactics = null;
		if (fid > 0) {
			nextTactics = GetTacticsByFid (fid);
		}
		return nextTactics;

	}

	/// <summary>
	/// Reads mTactics, so GetAllTactics must have run first. Candidates are the other combined
	/// formations that carry progress, meaning any exp or a level above 1.
	/// </summary>
	public ListCollection GetAbsorbTactics (int tid)
	{
		ListCollection col = new ListCollection ();
		for (int i = 0; i < mTactics.Count; i++) {
			if (mTactics [i].combine == 1 && mTactics [i].tid != tid) {
				if (mTactics [i].exp > 0 || mTactics [i].level > 1) {
					col.Add (mTactics [i]);
				}
			}
		}
		return col;
	}

	/// <summary>
	/// 获取所有拥有陣法碎片，已经合成所有依赖碎片的列表
	/// </summary>
	/// <returns>The fragments.</returns>
	public ListCollection GetAllFragments ()
	{
		// A fragment is kept unless some formation listed in its '|'-separated formation_id exists
		// and is still uncombined. Ids whose lookup returns null do not block it, and empty
		// segments are skipped. For example, "3|8|" with formation 3 combined and formation 8
		// absent passes.
		if (mFragments == null) {
			mFragments = new ListCollection ();
			List<TacticsFragmentValue> datas = mGlobalModel.TacticsFragmenets;
			for (int i = 0; i < datas.Count; i++) {
				XmlFormationFragment fragXml = XmlModel.Get<XmlFormationFragment> (datas [i].item_id);
				string[] tids = fragXml.formation_id.Split ('|');
				bool isPass = true;
				for (int j = 0; j < tids.Length; j++) {
					if (tids [j] == string.Empty)
						continue;
					TacticsValue value = mGlobalModel.GetTacticsByID (int.Parse (tids [j]));
					if (value != null && value.combine == 0) {
						isPass = false;
						break;
					}
				}
				if (isPass) {
					// Every kept fragment is unselected first. After the descending sort, only the
					// first one is selected, and GetSelectFragment then returns it.
					datas [i].selected = false;
					mFragments.Add (datas [i]);
				}
			}
			mFragments.Sort (FragmentComparer);
			if (mFragments.Count > 0) {
				TacticsFragmentValue fragValue = mFragments [0] as TacticsFragmentValue;
				fragValue.selected = true;
			}
		}
		return mFragments;
	}

	/// <summary>
	/// 当前选中的陣法
	/// </summary>
	/// <value>The select tactics.</value>
	public TacticsValue SelectTactics {
		get {
			return mSelectTactics;
		}
		set {
			mSelectTactics = value;
		}
	}

	/// <summary>
	/// 出战的陣法
	/// </summary>
	/// <value>The active tactics.</value>
	public TacticsValue ActiveTactics {
		get {
			return mActiveTactics;
		}
		set {
			mActiveTactics = value;
		}
	}

	public TacticsValue GetActiveCombineTactics ()
	{
		// Reads mCombineTactics as it stands and returns the first entry with is_on equal to 1.
		for (int i = 0; i < mCombineTactics.Count; i++) {
			if (mCombineTactics [i].is_on == 1) {
				return mCombineTactics [i];
			}
		}
		return null;
	}

	public TacticsValue GetActiveTactics ()
	{
		// Checks the is_on flags in the sorted cache rather than the mActiveTactics reference.
		for (int i = 0; i < mTactics.Count; i++) {
			if (mTactics [i].is_on == 1) {
				return mTactics [i];
			}
		}
		return null;
	}

	public TacticsValue GetTacticsByFid (int fid)
	{
		// Searches GlobalModel directly, so it works before any cache is built.
		for (int i = 0; i < mGlobalModel.Tactics.Count; i++) {
			if (mGlobalModel.Tactics [i].fid == fid) {
				return mGlobalModel.Tactics [i];
			}
		}
		return null;
	}

	public TacticsFragmentValue GetFragmentByTID (int tid)
	{
		// Matches on etid within the filtered fragment cache only.
		for (int i = 0; i < mFragments.Count; i++) {
			TacticsFragmentValue value = mFragments [i] as TacticsFragmentValue;
			if (value.etid == tid) {
				return value;
			}
		}
		return null;
	}

	public TacticsFragmentValue GetSelectFragment ()
	{
		for (int i = 0; i < mFragments.Count; i++) {
			TacticsFragmentValue value = mFragments [i] as TacticsFragmentValue;
			if (value.selected) {
				return value;
			}
		}
		return null;
	}

	public void Clear ()
	{
		// Only the three lists are dropped; the active and selected formations stay. The next Get
		// call rebuilds each list from GlobalModel.
		mTactics = null;
		mCombineTactics = null;
		mFragments = null;
	}
}
