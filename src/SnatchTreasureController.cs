/*
 * Shows the treasures that can be built from fragments and drives the snatch and compose flow.
 * Start asks for the full list. Each reply rebuilds one body object per treasure, fills the head
 * list with the same item objects and reselects the kept index. A fragment tap stores its id and
 * asks for its holders, whose reply opens the enemy panel; an enemy tap then starts a battle for
 * the stored fragment. Compose checks counts locally, and its success shows an effect and asks for
 * the list again.
 */
using UnityEngine;

/// <summary>
/// Treasure snatch (module "SnatchTreasure"): the treasures (heads, 16,1) and the chosen one's body with its fragments
/// around it ("Treasure/TreasureBody/Grid/Body0" is the first treasure's, as the guide finds it); a tap on a fragment
/// lists the players to snatch it from (16,2, the "Enemy" panel), Snatch fights one of them (BattleModel 16,3);
/// Compose makes the treasure once every fragment is owned (16,4).
/// </summary>
public class SnatchTreasureController : Controller
{
	private SnatchTreasureModel mModel;
	private UIListContent mHeads;
	private UIGrid mBodies;
	private GameObject[] mBodyObjects = new GameObject[0];
	private GameObject mEnemy;
	private UIListContent mEnemies;
	private SnatchTreasureValue mValue;
	private int mSelected;
	private int mFragmentId;

	protected override void Start()
	{
		mHeads = UnityHelper.Get<UIListContent>(transform, "Treasure/Heads/ListContent");
		mHeads.ItemRenderer = Load("SnatchTreasureHeadItemRenderer");
		mHeads.eventHandler = OnTrigger;
		mBodies = UnityHelper.Get<UIGrid>(transform, "Treasure/TreasureBody/Grid");
		mEnemy = UnityHelper.GetObject(transform, "Enemy");
		mEnemies = UnityHelper.Get<UIListContent>(mEnemy, "ScrollView/ListContent");
		mEnemies.ItemRenderer = Load("SnatchTreasureEnemyItemRenderer");
		mEnemies.eventHandler = OnTrigger;
		EventDelegate.Add(UnityHelper.GetButton(transform, "Treasure/Bottom/Compose").onClick, OnClickCompose);
		EventDelegate.Add(UnityHelper.GetButton(mEnemy, "Close").onClick, OnClickCloseEnemy);
		EventDelegate.Add(UnityHelper.GetButton(transform, "CloseBtn").onClick, OnClose);

		mModel = ModelManager.GetModel<SnatchTreasureModel>();
		mModel.AddObserver("get_fragment_list_succeed", OnGetFragmentList);
		mModel.AddObserver("get_indiana_list_succeed", OnGetIndianaList);
		mModel.AddObserver("fragment_synthesis_succeed", OnFragmentSynthesis);
		// Type 1 and treaid 0 ask for every treasure of the first kind; a successful compose sends
		// the same request.
		mModel.DoGetFragmentList(1, 0);
	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("get_fragment_list_succeed", OnGetFragmentList);
			mModel.RemoveObserver("get_indiana_list_succeed", OnGetIndianaList);
			mModel.RemoveObserver("fragment_synthesis_succeed", OnFragmentSynthesis);
			mModel = null;
		}
	}

	/// <summary>
	/// A body renderer adds its fragments on every commit, so the bodies are made anew with each list.
	/// </summary>
	private void OnGetFragmentList(object data)
	{
		mValue = data as SnatchTreasureValue;
		// Keeps the chosen treasure across reloads but clamps it to the new list: index 3 with two
		// treasures becomes 1, and an empty list gives -1, which selects nothing.
		mSelected = Mathf.Min(mSelected, mValue.fragment.Count - 1);
		// Old bodies are destroyed before new ones are added; mBodyObjects starts as an empty
		// array, so the first reply destroys none.
		for (int i = 0; i < mBodyObjects.Length; i++)
		{
			Destroy(mBodyObjects[i]);
		}
		GameObject asset = Load("SnatchTreasureBodyItemRenderer");
		mBodyObjects = new GameObject[mValue.fragment.Count];
		for (int i = 0; i < mValue.fragment.Count; i++)
		{
			GameObject go = mBodyObjects[i] = NGUITools.AddChild(mBodies.gameObject, asset);
			go.name = "Body" + i;
			UIItemRenderer body = go.GetComponent<UIItemRenderer>();
			body.eventHandler = OnTrigger;
			body.Data = mValue.fragment[i];
		}
		// Heads share the item objects with the bodies, so the isSelected flag that Select writes
		// is what the head renderers show.
		mHeads.DataProvider = new ListCollection(mValue.fragment);
		Select(mSelected);
	}

	private void Select(int index)
	{
		mSelected = index;
		for (int i = 0; i < mValue.fragment.Count; i++)
		{
			// Exactly one item is flagged and one body shown; each head is refreshed so its
			// renderer picks up the flag.
			mValue.fragment[i].isSelected = i == index;
			mHeads.DataProvider.UpdateItem(mValue.fragment[i]);
			mBodyObjects[i].SetActive(i == index);
		}
	}

	private void OnTrigger(string type, object data)
	{
		switch (type)
		{
			case "click_head":
				Select(mValue.fragment.IndexOf(data as SnatchTreasureItemValue));
				break;
			case "click_frag":
				// Stored so that a later enemy tap fights for the fragment whose holders were
				// asked for last.
				mFragmentId = (data as SnatchTreasureFragValue).fragId;
				mModel.DoGetIndianaList(mFragmentId);
				break;
			case "click_snatch_enemy":
				SnatchTreasureUserList user = data as SnatchTreasureUserList;
				BattleSnatchValue snatch = new BattleSnatchValue();
				snatch.fragmentid = mFragmentId;
				snatch.steal_type = user.steal_type;
				snatch.steal_id = user.id;
				ModelManager.GetModel<BattleModel>().StartBattle(snatch);
				break;
		}
	}

	private void OnGetIndianaList(object data)
	{
		// The panel stays open until its Close button is pressed; each reply replaces its rows.
		mEnemy.SetActive(true);
		mEnemies.DataProvider = new ListCollection((data as SnatchTreasureIndianaListValue).userlist);
	}

	private void OnClickCompose()
	{
		AudioManager.PlayButtonSound();
		SnatchTreasureItemValue treasure = mValue.fragment[mSelected];
		// Any fragment at zero blocks the request: counts 1, 0 and 2 show the alert and send
		// nothing.
		if (treasure.frag.Exists(frag => frag.num <= 0))
		{
			LabelAlert.Show("碎片不足，無法合成");
			return;
		}
		mModel.DoFragmentSynthesis(treasure.treaid);
	}

	private void OnFragmentSynthesis(object data)
	{
		mBodyObjects[mSelected].GetComponent<UISnatchTreasureBodyItemRenderer>().ShowComposeEffect();
		LabelAlert.Show("合成成功");
		// The list is requested again so that counts and bodies are rebuilt after the compose.
		mModel.DoGetFragmentList(1, 0);
	}

	private void OnClickCloseEnemy()
	{
		AudioManager.PlayButtonSound();
		mEnemy.SetActive(false);
	}

	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		// Closing switches to the "Activity" module instead of removing this object itself.
		ModuleManager.Show("Activity");
	}
}
