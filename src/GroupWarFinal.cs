using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Final stage of the guild war; type picks the stage: 1 the cities, 2 the strongholds, 3 the
/// palace. Opening asks for the stage overview (round 0) and lists every building with the guild
/// that holds it, one line each; for the palace the holder also goes to the GroupWarPalaceInfo child
/// ("PalaceInfo"). "Back" closes the panel.
/// </summary>
public class GroupWarFinal : UIScriptBehaviour
{
    public int type = 1;

    private GroupWarModel mModel;
    private UILabel mList;
    private GroupWarPalaceInfo mPalaceInfo;

    protected override void Start()
    {
        mList = UnityHelper.GetLabel(transform, "Center/List");
        mPalaceInfo = UnityHelper.Get<GroupWarPalaceInfo>(transform, "PalaceInfo");
        mPalaceInfo.gameObject.SetActive(type == 3);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Top/Back").onClick, OnBack);
        mModel = ModelManager.GetModel<GroupWarModel>();
        mModel.AddObserver("GetCityMasterSucceed", OnMasters);
        mModel.AddObserver("GetStrongholdMasterSucceed", OnMasters);
        mModel.AddObserver("GetPalaceMasterSucceed", OnMasters);
        if (type == 1)
        {
            mModel.DoGetFinal1(0, 0, 1, string.Empty, string.Empty);
        }
        else if (type == 2)
        {
            mModel.DoGetFinal2(0, 0, 1);
        }
        else
        {
            mModel.DoGetFinal3(0, 1, 0);
        }
        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetCityMasterSucceed", OnMasters);
            mModel.RemoveObserver("GetStrongholdMasterSucceed", OnMasters);
            mModel.RemoveObserver("GetPalaceMasterSucceed", OnMasters);
        }
    }

    private void OnMasters(object data)
    {
        mData = data;
        InvalidNow();
    }

    protected override void CommitData()
    {
        List<GroupWarBuildingInfoValue> citys = mData as List<GroupWarBuildingInfoValue>;
        if (citys == null)
        {
            return;
        }
        string text = string.Empty;
        for (int i = 0; i < citys.Count; i++)
        {
            string holder = string.IsNullOrEmpty(citys[i].family_name) ? "?" : citys[i].family_name;
            text += citys[i].cityid + ": " + holder + "\n";
        }
        mList.text = text;
        if (type == 3 && citys.Count > 0)
        {
            mPalaceInfo.Data = citys[0];
        }
    }

    private void OnBack()
    {
        AudioManager.PlayButtonSound();
        Destroy(gameObject);
    }
}
