/*
 * Builds the training menu: a vertical scroll list with one entry per training module, each a
 * TrainningValue that UITrainingItemRenderer draws. Start sizes the scroll panel to the screen,
 * fills the list from GetDataProvider and routes item clicks to OnClickTraining, which opens the
 * module by name.
 */
using UnityEngine;

public class TrainningValue
{
	public string module;
	public int dir;
	public bool isLast;
	public bool flag;
}

/// <summary>
/// 修煉控制器
/// </summary>
public class TrainingController : MonoBehaviour
{
	void Start ()
	{
		var scrollView = UnityHelper.Get<UIPanel> (transform, "ScrollView");
		var clip = scrollView.baseClipRegion;
		// The clip height follows the screen height, and y is set to minus half of it so the
		// region hangs below the panel origin; with RealHeight 960, w is 786 and y is -393.
		clip.w = Config.RealHeight - 214f + 40;
		clip.y = (-clip.w / 2);
		scrollView.baseClipRegion = clip;

		UIListScrollView listScrollView = scrollView.GetComponent<UIListScrollView> ();
		listScrollView.BoundsMax = new Vector3 (0, 580, 0);

		var dataProvider = GetDataProvider ();
		var itemRenderer = AssetManager.LoadAtModule ("TrainingItemRenderer", "Training");
		UIListContent listContent = UnityHelper.Get<UIListContent> (scrollView, "ListContent");
		listContent.ItemRenderer = itemRenderer;
		listContent.eventHandler = OnClickTraining;
		listContent.DataProvider = dataProvider;
		listContent.childrenCount = dataProvider.Count;
		listContent.InvalidAnimateNow (2);

		SubUserInfoController.Show (gameObject.transform, 60, -32);
	}

	/// <summary>
	/// Alternate dir between -1 and 1 so the renderer zigzags entries left and right. When optional
	/// entries are added or left out, the dir of the later entries changes to keep the pattern;
	/// flag comes from the user's ext_icon slots.
	/// </summary>
	private ListCollection GetDataProvider ()
	{
		UserValue data = GlobalModel.GetUser ();
		ListCollection result = new ListCollection ();
		TrainningValue tv = new TrainningValue ();
		tv.dir = -1;
		tv.module = "DaoHeng";
		result.Add (tv);
		tv = new TrainningValue ();
		tv.dir = 1;
		tv.module = "Fate";
		tv.flag = (data.ext_icon [7] == 1);
		result.Add (tv);
		tv = new TrainningValue ();
		tv.dir = -1;
		tv.module = "Fighting";
		tv.flag = (data.ext_icon [16] == 1);
		result.Add (tv);
		tv = new TrainningValue ();
		tv.dir = 1;
		tv.module = "Ghost";
		tv.flag = (data.ext_icon [8] == 1);
		result.Add (tv);

		if (!Config.IsHideNewModules) {
			tv = new TrainningValue ();
			tv.dir = -1;
			tv.module = "CollectActivity";
			result.Add (tv);
		}
	
		tv = new TrainningValue ();
		tv.dir = Config.IsHideNewModules ? -1 : 1;
		tv.module = "HellBattle";
		tv.flag = (data.ext_icon [15] == 1);
		result.Add (tv);
		tv = new TrainningValue ();
		tv.dir = Config.IsHideNewModules ? 1 : -1;
		tv.module = "Expedition";
		tv.flag = (data.ext_icon [26] == 1);
		tv.isLast = (Config.IsHideNewModules && !Config.Awaken);
		result.Add (tv);

		if (Config.Awaken) {
			tv = new TrainningValue ();
			tv.dir = Config.IsHideNewModules ? -1 : 1;
			tv.module = "Awake";
			tv.isLast = false;
			result.Add (tv);
		}

		tv = new TrainningValue ();
		// AttributeGame and TreasureStone flip sides depending on whether Awake and CollectActivity
		// are in the list.
		tv.dir = (Config.Awaken == Config.IsHideNewModules) ? 1 : -1;
		tv.module = "AttributeGame";
		tv.flag = (data.ext_icon [24] == 1);
		result.Add (tv);
		tv = new TrainningValue ();
		tv.dir = (Config.Awaken == Config.IsHideNewModules) ? -1 : 1;
		tv.module = "TreasureStone";
		tv.isLast = true;
		result.Add (tv);
		// The Fate flag was already copied into its entry above, so clearing the slot here lets
		// the mark show once in this list.
		data.ext_icon [7] = 0;
		return result;
	}

	private void OnClickTraining (string type, object data)
	{
		// The item renderer forwards a click only when the user's level meets the module's open
		// condition.
		TrainningValue tv = data as TrainningValue;
		ModuleManager.Show (tv.module);
	}
}
