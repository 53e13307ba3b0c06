/*
 * Renders one dungeon card for three record types: elite (FubenEliteListVO), general
 * (FubenDungeonListVO) and, for anything else, activity (FubenActivityListVO). CommitData picks a
 * layout by type, combining the record with its static Xml entry, DungeonModel lists and the
 * player's level to set cover, lock text, stars, pass mark and red point. OnClick sends
 * eventHandler a type string per kind, and for activity dungeons re-checks the lock with the Xml
 * entry CommitData cached in mCurXmlDungeon, so CommitData must run first. The add button asks to
 * buy more activity runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDungeonsItemRenderer : UIItemRenderer
{
    public UITexture dungeonBackground;
    public UILabel dungeonName;
    public UISprite nameBackground;
    public UISprite pass;
    public GameObject star;
    public UILabel hasStars;
    public UILabel allStars;
    public UILabel enterCondition;
    public UILabel strength;
    public UILabel surplusCount;
    public UILabel dungeonDesc;
    public UILabel limitEnter;
    public UIButton addActivityCount;
    public UISprite redPoint;

    private int tweenDelayOffset;

    private DungeonModel mModel;
    /// <summary>
    /// Xml entry of the current activity dungeon, cached by CommitData for OnClick; null when no
    /// entry matches, which makes a click do nothing.
    /// </summary>
    private object mCurXmlDungeon;

    public UIDungeonsItemRenderer()
	{
	}

	protected override void Start()
	{
        EventDelegate.Add(addActivityCount.onClick, OnAddCount);

        mModel = ModelManager.GetModel<DungeonModel>();

		base.Start();
	
	}

    /// <summary>
    /// Any record that is neither elite nor general is treated as an activity record.
    /// </summary>
    private void OnClick()
    {
        
        if (eventHandler != null)
        {
            if (mData is FubenEliteListVO)
            {
                FubenEliteListVO vo = (FubenEliteListVO)mData;
                eventHandler("EliteDungeon", vo);
            }
            else if(mData is FubenDungeonListVO)
            {
                FubenDungeonListVO vo = (FubenDungeonListVO)mData;
                eventHandler("GeneralDungeon", vo);
            }
            else
            {
                FubenActivityListVO vo = (FubenActivityListVO)mData;
                XmlActivityDungeon xmlVo = mCurXmlDungeon as XmlActivityDungeon;
                if (xmlVo == null)
                {
                    return;
                }
                // The activity lock is checked in order: below open_lv or cost_energy 0 gives the
                // level message, cost_energy 2 gives the timing message, and only other values
                // raise "ActivityDungeon".
                if (GlobalModel.GetUser().level < xmlVo.open_lv || vo.cost_energy == 0)
                {
                    LabelAlert.Show("需" + xmlVo.open_lv + "級開放", null);
                }
                else if(vo.cost_energy == 2)
                {
                    LabelAlert.Show("副本開放時間未到", null);
                }
                else
                {
                    eventHandler("ActivityDungeon", vo);
                }
            }
        }
      
    }

    private void OnAddCount()
    {
        if (mData is FubenActivityListVO)
        {
            FubenActivityListVO vo = (FubenActivityListVO)mData;
            // Buying is refused with an alert while proc is above zero; at zero the dungeon_id is
            // sent as "ActivityPreBuyType". Records of other types do nothing.
            if (vo.proc > 0)
            {
                Alert.Show("請使用完剩餘次數再選擇購買！", string.Empty, 1, null, null);
            }
            else
            {
                eventHandler("ActivityPreBuyType", vo.dungeon_id);
            }
        }
    }
	
    protected override void CommitData()
    {
        if (mData != null)
        {
             if (mData is FubenEliteListVO)
             {
                 FubenEliteListVO vo = (FubenEliteListVO)mData;
                 XmlEliteDungeon xmlVo = XmlModel.Get<XmlEliteDungeon>(vo.elite_id);
                 // Elite cards never show a pass mark or stars, and always hide the four extra
                 // labels and the red point.
                 nameBackground.spriteName = "purple_namebg";
                 pass.gameObject.SetActive(false);
                 star.gameObject.SetActive(false);
                  // An open elite dungeon shows its own cover; a closed one shows the shared
                  // placeholder cover and an unlock condition, which stays hidden when search is
                  // 1.
                  if (vo.is_open == 1)
                  {
                      enterCondition.gameObject.SetActive(false);
                      dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(xmlVo.cover_image));
                  }
                  else
                  {
                      enterCondition.gameObject.SetActive(true);
                      if (vo.search == 1)
                      {
                          enterCondition.gameObject.SetActive(false);
                      }
                      
                    enterCondition.pivot = UIWidget.Pivot.Right;
                    // The condition refers to the general dungeon whose id is open_mission_id - 1,
                    // e.g. 12 looks for dungeon 11. If that dungeon is passed, the text names the
                    // elite dungeon before_eliteid; if not, it names the general dungeon. With no
                    // match in mGeneralDungeonList the text is left as it was.
                    if (xmlVo.open_mission_id > 0)
                    {                      
                        for(int i = 0; i < mModel.mGeneralDungeonList.Count; i++)
                        {
                            FubenDungeonListVO general = (FubenDungeonListVO)mModel.mGeneralDungeonList[i];
                            if (general.dungeon_id == (xmlVo.open_mission_id - 1))
                            {
                                if (mModel.isNormalDungeonPass(general.npc_info))
                                {
                                    XmlEliteDungeon elite = XmlModel.Get<XmlEliteDungeon>(xmlVo.before_eliteid);
                                    if (elite != null)
                                    {
                                        enterCondition.text = "開啟條件：通關" + elite.name;
                                    }
                                }
                                else
                                {
                                    XmlDungeon xmldungeon = XmlModel.Get<XmlDungeon>(xmlVo.open_mission_id - 1);
                                    enterCondition.text = "開啟條件：通關" + xmldungeon.name;
                                }
                                break;
                            }
                        }
                      
                    }
                    else
                    {
                        enterCondition.text = "該副本暫未開放！";
                    }
                    dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
                  }

                  strength.gameObject.SetActive(false);
                  surplusCount.gameObject.SetActive(false);
                  dungeonDesc.gameObject.SetActive(false);
                  limitEnter.gameObject.SetActive(false);
                  redPoint.gameObject.SetActive(false);
                  dungeonName.text = xmlVo.name;
             }
             else if (mData is FubenDungeonListVO)
             {
                 FubenDungeonListVO vo = (FubenDungeonListVO)mData;
                 XmlDungeon xmldungeon = XmlModel.Get<XmlDungeon>(vo.dungeon_id);
                 nameBackground.spriteName = "blue_namebg";
                 star.gameObject.SetActive(true);
                 hasStars.text = vo.cur_star.ToString();
                 allStars.text = "/" + vo.all_stars.ToString();
                 // An all_stars of 0 hides the star count altogether.
                 if (vo.all_stars == 0)
                 {
                     star.gameObject.SetActive(false);
                 }
                  // A general dungeon counts as open only when is_open is 1 and the player level
                  // reaches level_limit1. The pass mark is set only when npc_info is present; a
                  // locked card shows mission_show_name left-aligned instead.
                  if (vo.is_open == 1 && GlobalModel.GetUser().level >= xmldungeon.level_limit1)
                  {
                      DungeonNpcArmyInfoVO[] ni = vo.npc_info;
                      if (ni != null)
                      {
                          pass.gameObject.SetActive(mModel.isNormalDungeonPass(ni));
                          enterCondition.gameObject.SetActive(false);
                      }

                      dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(xmldungeon.mission_cover_image));
                      
                  }
                  else
                  {
                      enterCondition.pivot = UIWidget.Pivot.Left;
                      enterCondition.gameObject.SetActive(true);
                      enterCondition.text = xmldungeon.mission_show_name;
                      pass.gameObject.SetActive(false);
                      dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
                     
                  }
                  strength.gameObject.SetActive(false);
                  surplusCount.gameObject.SetActive(false);
                  dungeonDesc.gameObject.SetActive(false);
                  limitEnter.gameObject.SetActive(false);
                  if (vo.isRedPoint == 1)
                  {
                      redPoint.gameObject.SetActive(true);
                  }
                  else
                  {
                      redPoint.gameObject.SetActive(false);
                  }
                  
                  dungeonName.text = xmldungeon.name;
             }
             else
             {
                 FubenActivityListVO vo = (FubenActivityListVO)mData;
                 // The activity record's dungeon_id is matched against new_type in the Xml table.
                 // mCurXmlDungeon is assigned before the null check, so a missing entry also
                 // replaces the cached one for OnClick; the card is then left untouched.
                 XmlActivityDungeon xmlVo =  GetDungeonXmlByType(vo.dungeon_id);
                 mCurXmlDungeon = xmlVo;
                 if(xmlVo == null){
                	 return;
                 }
                 // Below open_lv the placeholder cover and a centred level text replace the cover
                 // and the proc count.
                 if (GlobalModel.GetUser().level < xmlVo.open_lv)
                 {
                     dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
                     surplusCount.gameObject.SetActive(false);
                     enterCondition.gameObject.SetActive(true);
                     enterCondition.pivot = UIWidget.Pivot.Center;
                     enterCondition.text = "需要" + xmlVo.open_lv + "級開放";
                 }
                 else
                 {
                     dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(xmlVo.cover_image));
                     surplusCount.gameObject.SetActive(true);
                     surplusCount.text = "今日剩餘次數：" + vo.proc;
                     enterCondition.gameObject.SetActive(false);
                 }
                
                 nameBackground.spriteName = "blue_namebg";
                 pass.gameObject.SetActive(false);
                 star.gameObject.SetActive(false);

                // Only activity dungeon 1 shows this extra line, with the count held in
                // GlobalModel direct entry 12086, or 0 when there is none.
                if (vo.dungeon_id == 1)
                {
                    strength.gameObject.SetActive(true);
                    GlobalModel gm = ModelManager.GetModel<GlobalModel>();
                    DirectValue d = gm.GetDirectByID(12086);
                    if (d != null)
                    {
                        strength.text = "[00ff00]可使用[ff00ff]聚財牌[00ff00]強行約會(擁有:" + d.num + ")";
                    }
                    else
                    {
                        strength.text = "[00ff00]可使用[ff00ff]聚財牌[00ff00]強行約會(擁有:0)";
                    }
                }
                else
                {
                    strength.gameObject.SetActive(false);
                }

                // cost_energy 2 overrides the level branch above: the extra line and run count are
                // hidden, and the condition shows the weekday from open_day.
                if (vo.cost_energy == 2)
                {
                    strength.gameObject.SetActive(false);
                    surplusCount.gameObject.SetActive(false);
                    enterCondition.gameObject.SetActive(true);
                    enterCondition.pivot = UIWidget.Pivot.Center;
                    enterCondition.text = "周" + TimeHelper.GetWeekString(xmlVo.open_day) + "開啟";
                }
                dungeonDesc.gameObject.SetActive(false);
                limitEnter.gameObject.SetActive(false);
                // Shown only when cost_energy is 1 and proc is above zero.
                redPoint.gameObject.SetActive(vo.cost_energy == 1 && vo.proc > 0);
                dungeonName.text = xmlVo.name;

                
             }  
        }
       
    }

    /// <summary>
    /// Linear scan returning the first entry whose new_type equals type, or null when none does.
    /// </summary>
    private XmlActivityDungeon GetDungeonXmlByType(int  type)
    {
        XmlActivityDungeon xmlVo = null;
        List<XmlActivityDungeon> l  = XmlModel.GetAll<XmlActivityDungeon>();
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].new_type == type)
            {
                xmlVo = l[i];
                break;
            }
        }
        return xmlVo;
    }
}
