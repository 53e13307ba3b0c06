/*
 * Shows one family building with its name, level, a level-up button and a marker flag on its
 * title. The level-up button appears only for players whose family_place is 1 or 2, once the
 * family's allscore reaches the building's max. The condition that sets the flag depends on the
 * GameObject's name. SetFlag adds or removes a NumberFlag child under the title sprite to match.
 */
using UnityEngine;

public class UIArmyBuildItemRenderer : UIItemRenderer
{

    public UIButton buildBtn;
    public UILabel buildName;
    public UILabel lvLabel;
    public UIButton lvUpBtn;
    UISprite mTittle;
    protected override void Start()
    {
        mTittle = UnityHelper.GetSprite(transform, "Title");
        EventDelegate.Add(buildBtn.onClick, OnBuild);
        EventDelegate.Add(lvUpBtn.onClick, OnLvUp);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyTeachInfoValue vo = mData as FamilyTeachInfoValue;
            // The display name comes from the XmlBpBexp entry for vo.tid; lv 3 shows as Lv.3.
            buildName.text = XmlModel.Get<XmlBpBexp>(vo.tid).name;
            lvLabel.text = "Lv." + vo.lv;

            ArmyGroupModel armyGroupModel = ModelManager.GetModel<ArmyGroupModel>();
            // Example: place 2, allscore 5000 and max 4000 shows the button, while max 0 hides it
            // whatever the score.
            if ( (GlobalModel.GetUser().family_place < 3 && GlobalModel.GetUser().family_place > 0) && armyGroupModel.MyFamilyData.familyInfo.allscore >= vo.max && vo.max != 0)
            {
                lvUpBtn.gameObject.SetActive(true);
            }
            else
            {
                lvUpBtn.gameObject.SetActive(false);
            }
            // Names not listed here leave any existing flag untouched.
            switch (gameObject.name)
            {
                case "200005":
                    int daysum = TimeHelper.Week();
                    DirectValue value = ModelManager.GetModel<GlobalModel>().GetDirectByID(12137);
                    // Any one of these is enough: ext_icon[25] above 0, a positive count on direct
                    // 12137, a vo.status of 1, or TimeHelper.Week() returning 1 at an hour of 17
                    // or earlier.
                    if (GlobalModel.GetUser().ext_icon[25] > 0 || ((value != null && value.num > 0)||(vo.status == 1) || (daysum == 1 && System.DateTime.Now.Hour <= 17)))
                    {
                        SetFlag(true, 0);
                    }
                    else
                    {
                        SetFlag(false, 0);
                    }
                    break;
                case "200002":
                    if (GlobalModel.GetUser().ext_icon[0] == 0)
                        SetFlag(true, 0);
                    else
                        SetFlag(false, 0);
                    break;
                case "200001":
                    if (GlobalModel.GetUser().ext_icon[24] == 0)
                        SetFlag(true, 0);
                    else
                        SetFlag(false, 0);
                    break;
                case "200003":
                    if (GlobalModel.GetUser().ext_icon[1] > 0)
                    {
                        SetFlag(true, 0);
                    }
                    else
                    {
                        SetFlag(false, 0);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private void OnBuild()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Open_building_win", mData);
    }

    void OnLvUp()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Upgrade_building", mData);
    }


    /// <summary>
    /// Showing a flag that already exists does nothing, so its number is not updated; hiding with
    /// no flag present also does nothing. Every call in this file passes 0, which leaves the number
    /// label as the prefab has it.
    /// </summary>
    public void  SetFlag(bool flag,int num)
    {
        GameObject go = gameObject;
        if (go != null)
        {
            Transform tback = mTittle.transform.Find("NumberFlag");
            if (flag)
            {
                if (tback == null)
                {
                    //加号动画
                    var flagGo = AssetManager.LoadAtModule("NumberFlag", "City");
                    GameObject showGo = GameObject.Instantiate(flagGo) as GameObject;
                    showGo.name = "NumberFlag";
                    showGo.transform.parent = mTittle.transform;
                    showGo.transform.localScale = Vector3.one;
                    showGo.transform.localPosition = new Vector3(-8, 15, 0);

                    var bg = go.GetComponent<UISprite>();


                    var sprite = showGo.GetComponent<UISprite>();

                    if (bg != null)
                    {
                        // One above the GameObject's own sprite, so the flag draws in front of it.
                        sprite.depth = bg.depth + 1;
                    }

                    //显示数字
                    if (num>0)
                    {
                        UILabel label = showGo.GetComponentInChildren<UILabel>();
                        label.text = num.ToString();
                        label.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                if (tback != null)
                {
                    GameObject.Destroy(tback.gameObject);
                }
            }
        }
    }

}
