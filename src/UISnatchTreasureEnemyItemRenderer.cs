/*
 * Renders one opponent row: level, name, family, a colour-coded snatch chance, and a list of hero
 * heads. The comma-separated hero string becomes the data of the head list. Both snatch buttons
 * raise events that carry the row's whole value. Steal type 2 reveals the five-times button and
 * moves the single button lower.
 */
using UnityEngine;

public class UISnatchTreasureEnemyItemRenderer : UIItemRenderer
{
	public UILabel level;
	public UILabel playerName;
	public UILabel familyName;
	public UILabel probability;
	public UIButton snatch;
	public UIButton snatchFive;
	public GameObject enemyHeadView;
	private UIListContent mListContent;
	

	protected override void Start ()
	{
		// The head list's renderer must be set before any data reaches it, so this runs ahead of
		// base.Start.
		mListContent = enemyHeadView.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("SnatchTreasureEnemyHeadItemRenderer", "SnatchTreasure");
		base.Start ();
		EventDelegate.Add (snatch.onClick,OnClickSnatch);
		EventDelegate.Add (snatchFive.onClick, OnClickSnatchFive);
	}
	void OnClickSnatch()
	{
		if (eventHandler != null) {
			eventHandler("click_snatch_enemy",mData);	
		}
	}
	void OnClickSnatchFive()
	{
		if (eventHandler != null) {
			eventHandler("click_snatch_five_enemy",mData);	
		}
	}
	protected override void CommitData ()
	{
		SnatchTreasureUserList val = (SnatchTreasureUserList)mData;
		mListContent.DataProvider = GetEnemyHeroList(val);
		level.text = val.level.ToString ();
		playerName.text = val.name;
		// An empty family name clears the label instead of showing empty brackets.
		if (val.fn != string.Empty) {
			familyName.text =" [FFFF00][" + val.fn + "][-]";
		}
		else
		{
			familyName.text = string.Empty;
		}
		probability.text =GetProbabilityColor(val.steal_chance_desc);
		// Type 2 puts the single button at y -125 and shows the five-times button. Any other type
		// puts it at y -85 and hides the five-times button.
		if (val.steal_type == 2) {
			snatch.transform.localPosition = new Vector3 (225, -125, 0);
			snatchFive.gameObject.SetActive(true);
		} else {
			snatch.transform.localPosition = new Vector3 (225, -85, 0);
			snatchFive.gameObject.SetActive(false);
		}

	}
	/// <summary>
	/// Only the five listed descriptions get a colour. Any other text returns an empty string,
	/// which leaves the chance label blank.
	/// </summary>
	string GetProbabilityColor(string steal_chance_desc)
	{
		string s = string.Empty;
		switch (steal_chance_desc) {
		case "極高概率":
			s = "[ff9900]"+steal_chance_desc+"[-]";
			break;
		case "高概率":
			s = "[FF00FF]"+steal_chance_desc+"[-]";
			break;
		case "一般概率":
			s = "[00ccff]"+steal_chance_desc+"[-]";
			break;
		case "低概率":
			s = "[00ff00]"+steal_chance_desc+"[-]";
			break;
		case "極低概率":
			s = "[FFFFFF]"+steal_chance_desc+"[-]";
			break;
		}
		return s;
	}
	ListCollection mEnemyHeadCollection;
	public ListCollection GetEnemyHeroList (SnatchTreasureUserList val)
	{
		// "101,0,205" yields three entries. The "0" entry leaves its head unchanged, and an empty
		// piece from adjacent commas is skipped by the head renderer.
		string[] strArray = val.hero.Split (',');
		
		mEnemyHeadCollection = new ListCollection ();
		for (int i = 0; i < strArray.Length; i++) {
			mEnemyHeadCollection.Add (strArray [i]);
		}
		return mEnemyHeadCollection;		
	}
}
