/*
 * Holds the building list, the gold and silver labels and the list panel. Start fetches the
 * CityModel, and OpenBuildInfoBack refreshes the labels and returns the list to its saved scroll
 * position.
 */
using ASGame;
using UnityEngine;

public class ProcessUpgradeController
{

	private UIListLayoutTiled mBuildList;

	private CityModel mCityModel;

    private ListCollection mList;
	private UILabel mLblGold;
	private UILabel mLblBao;
    private float mLastListPosY;			//记录上次state的posY
    private GameObject mListPanel;
	private UIButton mBtnAddTeam;
    private UILabel mLblTimes;		//剩余增加时间次数

	protected void Start ()
	{
		mCityModel = ModelManager.GetModel<CityModel>();
	}

	protected void OnDestroy(){
		if(mCityModel != null){
		}
	}
		
	void OnClickHead(string type, object data){
	}

    void ClickAddTeam()
    {	
    }

    void CheckHasGold(int cost)
    {
    }

    void ClearOrAddColdTimeBack(object data){
    }

    //选择建筑
    void OpenBuildInfoBack(object data){	
    	mLblGold.text = GlobalModel.GetUser().silver.ToString();
    	mLblBao.text = GlobalModel.GetUser().gold.ToString();
    	// The panel springs back to the saved Y only when it was at 300 or more; smaller offsets
    	// leave it where it is.
    	if(mLastListPosY >= 300) {
            SpringPanel.Begin(mListPanel, new Vector3(mListPanel.transform.localPosition.x, mLastListPosY), 200000);
        }
    }

    void UpLevelBack(object data){
    }

}
