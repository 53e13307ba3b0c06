/*
 * Drives a two-tab task screen (daily tasks and achievements) that shows list rows, a score bar
 * with four reward chests, and a timed speech bubble. Start builds the view, then subscribes to
 * named model notifications; OnDestroy removes the same seven subscriptions. List rows and chests
 * report clicks through OnListHandler, which either jumps to another module or asks the model to
 * claim a reward. The model's success notifications come back to the On* handlers, which show
 * reward popups, patch rows and update the tab badges. The isUpdate, mRecordDailyTask and
 * mAchievementTask fields carry state from a claim to the refresh that follows it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BecomeStrongController : Controller {
	private BecomeStrongModel mModel;
	private UISprite mCanvas;
	private UIPanel mPanel;

	private UIListContent mList;
    private UISprite mTipsLabel;

    private UISprite mTalkBubble;
	private UILabel mTalkLabel;
	private UIToggle mTabEveryday;
	private UIToggle mTabAchievement;
	private UIButton mCloseBtn;
    private UIProgressBar mProBar;
	private GameObject mActivityGroup;
	private UILabel mActivityNum;
	private UIGrid mGrid;
	/// <summary>
	/// Dialogue pool for the speech bubble; each line appears once per unit of its weight.
	/// </summary>
	private ArrayList mTalkArr;
    /// <summary>
    /// Ticks left before the bubble hides; StarTalkTimer resets it to 5.
    /// </summary>
    private int ttime = 5;

    /// <summary>
    /// Daily task whose reward was last requested; OnActiveGeneralAward and its end callback read
    /// it, so a "Receive_awards" click must come first.
    /// </summary>
    private List_taskValue mRecordDailyTask;
	/// <summary>
	/// Achievement whose reward was last requested; read by OnActiveAchievementAward and its end
	/// callback.
	/// </summary>
	private List_taskValue mAchievementTask;
	private UILabel mPointLabel;
	private UISprite mForeground;
	/// <summary>
	/// Set to 1 after a claim so the next task or achievement reply skips rebuilding the list,
	/// keeping the patched row; that reply resets it to 0.
	/// </summary>
	private int isUpdate = 0;
	/// <summary>
	/// The four chest renderer objects, matched by index to the score entries.
	/// </summary>
	private List<GameObject> mGOList;
	/// <summary>
	/// Whether each tab shows a badge; the city flag is cleared only when both are false.
	/// </summary>
	private bool mIsHasAchievement = false;
    private bool mIsHasDayTask = false;
    private UISprite mDot1;
    private UISprite mDot2;
    private UISprite mDot3;
    private UISprite mDot4;
    /// <summary>
    /// Score bar dots in order; OnGetTask lights the first N of them.
    /// </summary>
    private List<UISprite> mListDot;
    private UISprite mProBarTab;
    /// <summary>
    /// 1 when the claimed achievement tier is the last one, which makes the end callback shake the
    /// screen.
    /// </summary>
    private int mIsShock = 0;
    protected override void Start() {
		// Must run first: it assigns mProBar, which the dot lookups below search under.
		InitializeView();
        mListDot = new List<UISprite>();
        mDot1 = UnityHelper.GetSprite(mProBar, "Foreground/Dot1");
        mDot1.gameObject.SetActive(false);
        mListDot.Add(mDot1);
        mDot2 = UnityHelper.GetSprite(mProBar, "Foreground/Dot2");
        mDot2.gameObject.SetActive(false);
        mListDot.Add(mDot2);
        mDot3 = UnityHelper.GetSprite(mProBar, "Foreground/Dot3");
        mDot3.gameObject.SetActive(false);
        mListDot.Add(mDot3);
        mDot4 = UnityHelper.GetSprite(mProBar, "Foreground/Dot4");
        mDot4.gameObject.SetActive(false);
        mListDot.Add(mDot4);
        mProBarTab = UnityHelper.GetSprite(mProBar, "Foreground/Sprite");
        mModel = ModelManager.GetModel<BecomeStrongModel>();
		mModel.AddObserver("Get_everyday_task_succ", OnGetTask);
		mModel.AddObserver("Active_receive_award_succ", OnActiveReceiveAward);
		mModel.AddObserver("Get_strong_succ", OnGetStrong);
		mModel.AddObserver("Active_general_award_succ", OnActiveGeneralAward);
		mModel.AddObserver("Get_achievement_succ", OnGetAchievement);
		mModel.AddObserver("Active_achievement_award_succ", OnActiveAchievementAward);
		mModel.AddObserver("Update_flag", OnUpdateFlag);
        // The daily tab is selected before its change handler is attached.
        mTabEveryday.value = true;
		EventDelegate.Add(mTabEveryday.onChange, OnChangeEveryday);
        EventDelegate.Add(mTabAchievement.onChange, OnChangeAchievement);
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }

    protected override void OnDestroy() {
		if(mModel != null) {
			mModel.RemoveObserver("Get_everyday_task_succ", OnGetTask);
			mModel.RemoveObserver("Active_receive_award_succ", OnActiveReceiveAward);
			mModel.RemoveObserver("Get_strong_succ", OnGetStrong);
			mModel.RemoveObserver("Active_general_award_succ", OnActiveGeneralAward);
			mModel.RemoveObserver("Get_achievement_succ", OnGetAchievement);
			mModel.RemoveObserver("Active_achievement_award_succ", OnActiveAchievementAward);
			mModel.RemoveObserver("Update_flag", OnUpdateFlag);
		}
		base.OnDestroy();
    }

    /// <summary>
    /// Finds the widgets by path under this transform, creates the two tabs and the user info
    /// header, fills the weighted dialogue pool and places four chest renderers in the grid.
    /// </summary>
    private void InitializeView() {
        mCanvas = UnityHelper.GetSprite(transform, "Canvas");
        mPanel = UnityHelper.Get<UIPanel>(mCanvas, "ScrollView");
        mList = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mList.ItemRenderer = Load("BecomeStrongItemRenderer");
        mList.eventHandler = OnListHandler;
        mTipsLabel = UnityHelper.GetSprite(transform, "Canvas/TipsLabel");
		mTalkBubble = UnityHelper.GetSprite(transform, "Canvas/TalkBubble");
		// The bubble stays hidden until a line is spoken.
		mTalkBubble.alpha = 0;
		mTalkLabel = UnityHelper.GetLabel(mTalkBubble, "Label");
		mTalkLabel.text= "[ff9494]每天過來看望人家，人家也是不會開心噠啦[-]";
        UIGrid mTabAnchor = UnityHelper.Get<UIGrid>(transform, "Canvas/Top/Tab");
		mTabEveryday = ToggleTabController.Show(mTabAnchor.transform, "每日任務", 1, 156, 66);
        mTabAchievement = ToggleTabController.Show(mTabAnchor.transform, "成就", 1, 156, 66);
        mTabAnchor.repositionNow = true;
        mCloseBtn = UnityHelper.GetButton(transform, "Canvas/Top/Return");
        mActivityGroup = UnityHelper.GetObject(transform, "Canvas/ActivityGroup");
        mProBar  = UnityHelper.Get<UIProgressBar>(mActivityGroup, "ProgressBar");
        mForeground = UnityHelper.GetSprite(mProBar, "Foreground");
		mActivityNum = UnityHelper.GetLabel(mActivityGroup, "ActivityBg/ActivityNum");
		mGrid = UnityHelper.Get<UIGrid>(mActivityGroup, "Grid");
		mPointLabel = UnityHelper.GetLabel(mActivityGroup, "NowPointTitle/PointLabel");
		mActivityGroup.transform.localPosition = new Vector3(0, 64, 0);
		SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Normal, 0, 0, 0);

		mGOList = new List<GameObject>();
		mTalkArr = new ArrayList();
		List<XmlGirlTalk> mListTalk = XmlModel.GetAll<XmlGirlTalk>();
		// Weighted pool: a line with girl_weight 3 is added three times, so a uniform random pick
		// returns it three times as often as a weight 1 line; weight 0 or less leaves it out.
		for(int i = 0; i < mListTalk.Count; i++) {
			XmlGirlTalk item = mListTalk[i];
			if(item.girl_weight > 0) {
				for(int j = 0; j < item.girl_weight; j++) {
					mTalkArr.Add(item.girl_dialogue);
				}
			}
		}
		if(mGOList.Count > 0) {
			for(int i = 0; i < mGOList.Count; i++) {
				Destroy(mGOList[i]);
			}
			mGOList.Clear();
		}
		GameObject items = Load("ActiveChestItemRenderer");
		// Four chests, matching the four dots on the score bar; they share OnListHandler, so chest
		// clicks arrive as list events.
		for(int i = 0; i < 4; i++) {
			GameObject go = Instantiate(items) as GameObject;
			go.transform.parent = mGrid.transform;
			go.transform.localScale = new Vector3(0.8f, 0.8f);
			UIActiveChestItemRenderer uiGrid = go.GetComponent<UIActiveChestItemRenderer>();
			uiGrid.eventHandler = OnListHandler;
			mGOList.Add(go);
		}
		mGrid.repositionNow = true;
	}

    /// <summary>
    /// Handles the daily task reply: syncs both badges with the model, refreshes the list unless a
    /// claim just happened, and redraws the score bar and chests.
    /// </summary>
    private void OnGetTask(object data) {
		if(mModel.isHasCompletedAchievement == true) {
			SetAchievementFlag(true);
		} else {
			SetAchievementFlag(false);
		}
		if(mModel.isHasCompletedDayTask == true) {
            SetDayTaskFlag(true);
        } else {
            SetDayTaskFlag(false);
        }
        EverydayTaskValue vo = data as EverydayTaskValue;
		// After a claim isUpdate is 1, so the rows are left as patched by OnActiveGeneralAwardEnd
		// and only the flag is reset.
		if(isUpdate == 0) {
			mList.DataProvider = vo.list_task;
			mList.InvalidAnimateNow();
		} else {
			isUpdate = 0;
		}
		mPointLabel.text = vo.score.ToString();
		// The bar is scaled to 120 points: a score of 60 gives 0.5.
		mProBar.value = vo.score / 120f;
		mForeground.gameObject.SetActive(true);
		mActivityNum.text = "[ffff00]當前活躍度:" + vo.score + "[-]";
		// Counts chest entries with finish other than 0; with finish values 1, 2, 0, 0 num is 2
		// and the first two dots are lit.
		int num = 0;
        for (int i = 0; i < vo.list_score.Count; i++) {
			UIActiveChestItemRenderer uiGrid = mGOList[i].GetComponent<UIActiveChestItemRenderer>();
			uiGrid.Data = vo.list_score[i];
			List_scoreValue valueTemp = (List_scoreValue)vo.list_score[i];
			if(valueTemp.finish != 0) {
				num++;
			}
        }
        // All dots are hidden first so a lower count from a later reply turns extra dots off.
        for (int i = 0; i < mListDot.Count; i++) {
            mListDot[i].gameObject.SetActive(false);
            
        }
        for (int i = 0; i < num; i++) {
            mListDot[i].gameObject.SetActive(true);
        }
        // Moves the bar marker to the end of the filled part: width 400 and value 0.5 put it at x
        // 213.
        mProBarTab.transform.localPosition = new Vector3(mForeground.width * mProBar.value + 13 , mProBarTab.transform.localPosition.y );
    }
    /// <summary>
    /// Routes clicks from list rows and chests by event name: module jumps, reward claims and
    /// bubble text.
    /// </summary>
    private void OnListHandler(string type, object data) {
		switch(type) {
        case "Jump_Dungeon_module":
            List_taskValue jumpModuleTask = data as List_taskValue;
            XmlAchievement jumpAchievement = XmlModel.Get<XmlAchievement>(jumpModuleTask.id);
            
            // achievement_limit is a '|' list of tiers; the tier equal to the task's num is
            // chosen. With "3|5|8" and num 5, index 1 gives EliteOpenID 5; a single tier or no
            // match uses index 0.
            string[] temp = jumpAchievement.achievement_limit.Split('|');
            int nodeTemp = 0;
            if (temp.Length > 1) {
                for (int i = 0; i < temp.Length; i++) {
                    if (jumpModuleTask.num == int.Parse(temp[i])) {
                        nodeTemp = i;
                        break;
                    }
                }
            }

            DungeonModel DungeonModel = ModelManager.GetModel<DungeonModel>();
            DungeonModel.EliteOpenID = int.Parse(temp[nodeTemp]);
            DungeonModel.NodeId = 0;
            ModuleManager.Show("Dungeon");
            break;

		case "Jump_module":
			string moduleName = string.Empty;
			int moduleType = 0;
			// The module name and type come from whichever table row type the click passed in.
			if(data is XmlEveryday) {
				XmlEveryday item = data as XmlEveryday;
                moduleName = item.module_name;
                moduleType = item.module_type;
                // Everyday row 2 opens the activity hub on its box page instead of its own module.
                if (item.id == 2) {
                    moduleName = "MoreActivity";
                    MoreActivityModel moreActivityModel = ModelManager.GetModel<MoreActivityModel>();
                    moreActivityModel.defaultModule = "BoxActivity";
                }
				
			} else if(data is XmlBestrong) {
				XmlBestrong item = data as XmlBestrong;
                moduleName = item.module_name;
                moduleType = item.module_type;
			}
			else if(data is XmlAchievement) {
				XmlAchievement item = data as XmlAchievement;
                moduleName = item.module_name;
                moduleType = item.module_type;
			}
            // Some targets need their model preset before being shown; "Treasure" and "Sign" are
            // also renamed to the module that hosts them. Names with no case are shown as given.
            switch (moduleName) {
                case "Treasure":
                    BagModel.DefaultOpen = 1;
                    moduleName = "Bag";
                    break;
                case "Shop":
                    ModelManager.GetModel<ShopModel>().ShowType = moduleType;

                    break;
                case "Dungeon":
                    ModelManager.GetModel<DungeonModel>().TabType = moduleType;
                    break;
                case "Friend":
                    FriendModel.ShowType = moduleType;
                    break;
                case "Bag":
                    BagModel.DefaultOpen = moduleType;
                    break;
                case "Formation":
                    FormationModel.openType = moduleType;
                    break;
                case "ArmyGroup":
                    ArmyGroupModel.ShowType = moduleType;
                    break;
                case "Sign":
                    moduleName = "MoreActivity";
                    MoreActivityModel moreActivity = ModelManager.GetModel<MoreActivityModel>();
                    moreActivity.defaultModule = "Sign";
                    break;
                case "HandUp":
                    ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowHandUp", null);      
                    break;
            }
            ModuleManager.Show(moduleName);
            break;
        case "Receive_awards":
			// Kept so the success reply can find this task's reward and patch its row.
			mRecordDailyTask = data as List_taskValue;
			mModel.DoGetTaskAward(mRecordDailyTask.id);
            break;
        case "Active_receive_award":
			mModel.DoGetScoreAward((int)data);
            break;

		case "Woman_say":
			mTalkLabel.text = "[ff9494]" + (string)data;
			mTalkBubble.alpha = 1;
            // Restarting the timer gives a new line the full display time.
            StarTalkTimer();
            break;

        case "Receive_achievement_awards":
	        mAchievementTask = data as List_taskValue;
	         mModel.DoGetAchievementAward(mAchievementTask.id);
            break;
        }
	}

	private void OnSwitching() {
	}

	/// <summary>
	/// Marks the row whose id equals data as claimed (finish 2) and updates it in place; it does
	/// nothing without a list.
	/// </summary>
	private void OnReceiveAwards(object data) {
        if(mList.DataProvider == null) {
			return;
		}
		for(int i = 0; i < mList.DataProvider.Count; i++) {
			List_taskValue value = mList.DataProvider[i] as List_taskValue;
			if((int)data == value.id) {
                value.finish = 2;
				mList.DataProvider.UpdateItem(value);
				break;
			}
		}
	}

	/// <summary>
	/// The notification data is the gift row id whose vitality_reward is shown.
	/// </summary>
	private void OnActiveReceiveAward(object data) {
	    XmlEverydayGift everydayGift = XmlModel.Get<XmlEverydayGift>((int)data);
		RewardPopup.Show(GetRewardList(everydayGift.vitality_reward), null, string.Empty, 95, 0 , "確 定");
	}

	/// <summary>
	/// Parses "bid,id,num" entries separated by '|': "1,100,5|2,200,3" gives two resources, the
	/// first with bid 1, id 100 and num 5, each converted by ToValueByBID.
	/// </summary>
	private ArrayList GetRewardList(string listStr) {
		string[] arr = listStr.Split('|');
		ArrayList resultList = new ArrayList();
		for(int i = 0; i < arr.Length; i++) {
			string[] arrTemp = arr[i].Split(',');
			ResourceValue item = new ResourceValue();
			item.id = int.Parse(arrTemp[1]);
			item.num = int.Parse(arrTemp[2]);
			item.bid = int.Parse(arrTemp[0]);
			resultList.Add(item.ToValueByBID());
		}
		return resultList;
	}

	private void OnGetStrong(object data) {
		mList.DataProvider = data as ListCollection;
        mList.InvalidAnimateNow();
	}

	/// <summary>
	/// Shows the minor reward of the recorded daily task; closing the popup runs
	/// OnActiveGeneralAwardEnd.
	/// </summary>
	private void OnActiveGeneralAward(object data) {
	    XmlEveryday everydayGift = XmlModel.Get<XmlEveryday>(mRecordDailyTask.id);
		RewardPopup.Show(GetRewardList(everydayGift.minor_reward), OnActiveGeneralAwardEnd, string.Empty, 95, 0 , "確 定");
	}

	/// <summary>
	/// Marks the row claimed with its animation flag, shakes, then sets isUpdate before asking for
	/// task info so that reply keeps the patched list.
	/// </summary>
	private void OnActiveGeneralAwardEnd(object data) {
		mRecordDailyTask.showAni = 1;
	    mRecordDailyTask.finish = 2;
	    mList.DataProvider.UpdateItem(mRecordDailyTask);
		Shake(1.3f, null);
		isUpdate = 1;
		mModel.DoGetTaskInfo();
	}

	/// <summary>
	/// Replaces the list only while the achievement tab is selected, but always recomputes the
	/// achievement badge from the model's list.
	/// </summary>
	private void OnGetAchievement(object data) {
		if(isUpdate == 0) {
			if(mTabAchievement.value) {
				mList.DataProvider =  mModel.GetAchievemenList();
				mList.InvalidAnimateNow();
			}
			if( mModel.GetAchievemenList() != null) {
				// The badge turns on if any item has finish 1, and off otherwise. It is set once,
				// after the whole list is checked.
				bool hasCompleted = false;
				for(int i = 0; i < mModel.GetAchievemenList().Count; i++) {
					List_taskValue item = mModel.GetAchievemenList()[i] as List_taskValue;
					if(item.finish == 1) {
						hasCompleted = true;
						break;
					}
				}
				SetAchievementFlag(hasCompleted);
			}	
		} else {
			isUpdate = 0;
		}	
	}

	private void OnActiveAchievementAward(object data) {
		if(mAchievementTask == null) {
			return;
		}
	    // Finds which tier of achievement_limit matches the task string and shows the reward at
	    // the same index; with limit "10|20|30" and task "30", index 2 is the last tier, so
	    // mIsShock becomes 1.
	    XmlAchievement xmlAchievement = XmlModel.Get<XmlAchievement>(mAchievementTask.id);
		string [] str = xmlAchievement.achievement_limit.Split('|');
		int num = 0;
		if(str.Length > 1) {
			for(int i = 0; i < str.Length; i++) {
				if(mAchievementTask.task == str[i]) {
					num = i;
					break;
				}
			}
		}
		if(num >= (str.Length - 1)) {
			mIsShock = 1;
		} else {
			mIsShock = 0;
		}
		string[] arr  = xmlAchievement.reward.Split('|');
		RewardPopup.Show(GetRewardList(arr[num]), OnActiveAchievementAwardEnd, string.Empty, 95, 0 , "確 定");
	}

	/// <summary>
	/// Requests new achievement info, patches the claimed row, and shakes only after a final tier
	/// claim.
	/// </summary>
	private void OnActiveAchievementAwardEnd(object data) {
		mModel.DoGetAchievementInfo();
	    mAchievementTask.showAni = 1;
	    mAchievementTask.finish = 2;
	    mList.DataProvider.UpdateItem(mAchievementTask);
		if(mIsShock == 1) {
			Shake(1.3f, null);
			isUpdate = 1;
		}
	}

	/// <summary>
	/// Only turns badges on; "achievement" and "everyday" are the recognised values.
	/// </summary>
	private void OnUpdateFlag(object data) {
		string Flag=data as string;
		if(Flag == "achievement") {
			SetAchievementFlag(true);
		} else if(Flag == "everyday") {
			SetDayTaskFlag(true);
		}
	}

    /// <summary>
    /// Adds a "NumberFlag" badge to the daily tab if none exists, or removes it; num only labels a
    /// newly created badge.
    /// </summary>
    private void SetDayTaskFlag(bool flag, int num = 0) {
        if (mTabEveryday != null) {
            Transform node = mTabEveryday.transform.Find("NumberFlag");
            if (flag == true) {
                if (node == null) {
                    GameObject obj = AssetManager.LoadAtModule("NumberFlag", "City");
                    GameObject go = Instantiate(obj as GameObject) as GameObject;
                    go.name = "NumberFlag";
                    go.transform.parent = mTabEveryday.transform;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = new Vector3(63, 9, 0);
                    UISprite sprite1 = mTabEveryday.GetComponent<UISprite>();
                    UISprite sprite2 = go.GetComponent<UISprite>();
                    if (sprite1 != null) {
                        // Two depth levels above the tab sprite keep the badge drawn on top of it.
                        sprite2.depth = sprite1.depth + 2;
                    }
                    if (num > 0) {
                        UILabel label = go.GetComponentInChildren<UILabel>();
                        label.text = num.ToString();
                        label.gameObject.SetActive(true);
                    }
                    
                }
                mIsHasDayTask = true;
            } else {
                if (node != null) {
                    mModel.isHasCompletedDayTask = false;
                    GameObject.Destroy(node.gameObject);
                    mIsHasDayTask = false;
                    // The city flag for this screen, named after this object, is cleared only once
                    // neither tab has a badge.
                    if (mIsHasDayTask == false &&  mIsHasAchievement == false) {
                        CityNavigationValue value = new CityNavigationValue();
                        value.name = name;
                        value.value = false;
                        value.number = 0;
                        ModelManager.GetModel<CityModel>().NotifyAnObserver("UpdateFlag", value);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Same badge logic for the achievement tab; turning it on also sets the model's completed
	/// flag.
	/// </summary>
	private void SetAchievementFlag(bool flag, int num = 0) {
		if(mTabAchievement != null) {
			Transform node = mTabAchievement.transform.Find("NumberFlag");
			if(flag == true) {
				mModel.isHasCompletedAchievement = true;
                if (node == null) {
					GameObject obj = AssetManager.LoadAtModule("NumberFlag", "City");
					GameObject go = Instantiate(obj as GameObject) as GameObject;
					go.name = "NumberFlag";
					go.transform.parent = mTabAchievement.transform;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = new Vector3(63, 9, 0);
					UISprite sprite1 = mTabAchievement.GetComponent<UISprite>();
					UISprite sprite2 = go.GetComponent<UISprite>();
					if(sprite1 != null) {
						sprite2.depth = sprite1.depth + 2 ;
					}
					if(num > 0) {
						UILabel label = go.GetComponentInChildren<UILabel>();
						label.text = num.ToString();
						label.gameObject.SetActive(true);
					}
				}
				mIsHasAchievement = true;
            } else {
				if(node != null) {
					mModel.isHasCompletedAchievement = false;
					GameObject.Destroy(node.gameObject);
                    mIsHasAchievement = false;
                    if (mIsHasDayTask == false && mIsHasAchievement == false)
                    { 
                        CityNavigationValue value = new CityNavigationValue();
					    value.name = name;
					    value.value = false;
                        value.number = 0;
					    ModelManager.GetModel<CityModel>().NotifyAnObserver("UpdateFlag", value);
                    }
                }
			}
		}	
	}

	private void OnClickWoman(GameObject go) {
	    // Integer Random.Range excludes the upper bound, so every pool index can be picked.
	    int num = UnityEngine.Random.Range(0, mTalkArr.Count);
        mTalkLabel.text = "[ff9494]" + (string)mTalkArr[num];
		mTalkBubble.alpha = 1;
        StarTalkTimer();
    }

    /// <summary>
    /// Moves the object down 10, then left 5, then right 5 in chained one-shot tweens, then
    /// restores its start position. Durations are divided by speed: at 1.3 they are about 0.031,
    /// 0.023 and 0.046 seconds. onFinish runs before the restore.
    /// </summary>
    public void Shake(float speed = 1, EventDelegate.Callback onFinish = null) {
        var original = transform.localPosition;
        var offset = -10f;
        var tween = TweenPosition.Begin(gameObject, 0.04f / speed, original + new Vector3(0, offset, 0));
        EventDelegate.Add(tween.onFinished, () => {
            tween = TweenPosition.Begin(gameObject, 0.03f / speed, original + new Vector3(-5, offset, 0));
            EventDelegate.Add(tween.onFinished, () => {
                tween = TweenPosition.Begin(gameObject, 0.06f / speed, original + new Vector3(5, offset, 0));
                EventDelegate.Add(tween.onFinished, () => {
                    if (onFinish != null) {
                        onFinish();
                    }
                    transform.localPosition = original;

                }, true);


            }, true);

        }, true);
    }

    private void StarTalkTimer() {
        // Removing the handler first keeps a restart from registering it twice.
        StopTalkTimer();
        ttime = 5;
        UpdateManager.GetInstance().AddTimerHandler(StarTalkTimerHandler, 1, -1);
    }

    /// <summary>
    /// Counts 5 down to 0, then on the next call stops and hides, so the bubble hides on the sixth
    /// call.
    /// </summary>
    private void StarTalkTimerHandler() {
        if (ttime > 0) {
            ttime--;
        } else {
            StopTalkTimer();
            HideTalkBubble();
        }
    }

    private void StopTalkTimer() {
        UpdateManager.GetInstance().RemoveTimerHandler(StarTalkTimerHandler);
    }
   
	private void HideTalkBubble() {
        mTalkBubble.alpha = 0;
    }

    /// <summary>
    /// Clears the list and, when the daily tab is selected, loads its renderer, shows the score
    /// group and sizes the canvas. The clip region is set in both cases; when deselected y stays 0.
    /// </summary>
    private void OnChangeEveryday() {
		// Screen height in design units: a design width of 720 on a 1080 by 1920 screen gives
		// 1280.
		float height = Config.DesignWidth * Screen.height / Screen.width;
		mList.DataProvider = null;
		float y = 0;
        if (mTabEveryday.value == true) {
            mList.ItemRenderer = Load("DailyTasksItemRenderer");
			mTipsLabel.spriteName = "title1";
			mActivityGroup.gameObject.SetActive(true);
			// With height 1280 the canvas is 900 and y is 1280 - 900 - 450 - 120 = -190, so the
			// clip centre is at -210.
			mCanvas.height = (int)height - 380;
			mModel.DoGetTaskInfo();
			// Achievement info is also fetched once so the achievement badge can be computed while
			// on the daily tab.
			if(mModel.GetAchievemenList() == null) {
				mModel.DoGetAchievementInfo();
			}
			y = height - mCanvas.height - mCanvas.height / 2 - 120;
		} 
		Vector4 cr = new Vector4();
        cr.x = mPanel.baseClipRegion.x;
        cr.z = mPanel.baseClipRegion.z;
        cr.w = mCanvas.height;
        cr.y = y - 20;
        mPanel.baseClipRegion = cr;
    }

	/// <summary>
	/// Switches to achievements: hides the score group, uses a taller canvas (1030 for height 1280,
	/// clip centre 1280 - 1030 - 515 + 150 - 20 = -135) and springs the panel to y 148.
	/// </summary>
	private void OnChangeAchievement() {
		float height = Config.DesignWidth * Screen.height / Screen.width;
		mList.DataProvider = null;
        if(mTabAchievement.value == true) {
            mList.ItemRenderer = Load("AchievementItemRenderer");
			mActivityGroup.gameObject.SetActive(false);
			mCanvas.height = (int)height - 250;
			float y = height - mCanvas.height - mCanvas.height / 2 + 150;
            mModel.DoGetAchievementInfo();
           	Vector4 cr = new Vector4();
            cr.x = mPanel.baseClipRegion.x;
            cr.z = mPanel.baseClipRegion.z;
            cr.w = mCanvas.height;
            cr.y = y - 20;
            mPanel.baseClipRegion = cr;
			SpringPanel spPanel = mPanel.GetComponent<SpringPanel>();
			if(spPanel == null) {
				spPanel = mPanel.gameObject.AddComponent<SpringPanel>();
			}
			spPanel.enabled = true;
			spPanel.target.y = 148;
        }
    }

    /// <summary>
    /// Leaving the screen notifies the city model and shows the HandUp module.
    /// </summary>
    private void OnClose() {
        ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowHandUp", null);
        ModuleManager.Show("HandUp");
    }
}
