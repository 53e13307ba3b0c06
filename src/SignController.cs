/*
 * Turns the level gift panel into a sign-in reward panel. It instantiates the LevelGift prefab as
 * a child, strips that prefab's own gift controller and width adjustor so this subclass drives the
 * view, and hides or reshapes parts of the layout. The SinginInfoResult notification fills mData,
 * and CommitData builds one list item per day plus a matching reward list handed back to
 * SignModel. Clicking a day sends an award request, and SigninAwardResult marks that day claimed.
 * A timer counts mData.ctime down on the label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SignController : LevelGiftController {

    private SignModel mSignModel;
    private SignGiftVO mData;
	private UILabel mLblDesc;

	protected override void Start () {
		GameObject go = AssetManager.LoadAtModule("LevelGiftModule","LevelGift");
		GameObject instance = Instantiate(go) as GameObject;
		instance.transform.parent = gameObject.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		//移除礼包的脚本
		Destroy(instance.GetComponent<LevelGiftController>());
		Destroy(instance.GetComponent<UIFullWidthAdjustor>());
        mSignModel = ModelManager.GetModel<SignModel>();
        mSignModel.DoSinginInfoRequest();
        mSignModel.AddObserver("SinginInfoResult", OnSinginInfoResult);
        mSignModel.AddObserver("SigninAwardResult", OnSigninAwardResult);
		InitView(instance.transform);
		instance.GetComponent<UIPanel>().depth = 26;
		//popup anchor
		Transform pop = UnityHelper.Get<Transform>(instance.transform,"Popup");
		Destroy(pop.gameObject.GetComponent<UIModuleAnchor>());
		//popup
		pop.transform.localPosition = new Vector3(0f, -233f);

		Vector4 dragSize = mPnlReward.baseClipRegion;
		// The visible list height is RealHeight minus a fixed 333. With RealHeight 960 the clip
		// height is 627 and its centre y is -313.5, so the region hangs below the panel origin.
		dragSize.w = Config.RealHeight - 120f - 50f - 135f - 58f  + 30f;
		dragSize.y = -dragSize.w / 2;
		mPnlReward.baseClipRegion = dragSize;

		mPnlReward.transform.localPosition = Vector3.zero;

		UnityHelper.Get<Transform>(instance.transform,"Popup/BtnPanel").gameObject.SetActive(false);

		UnityHelper.Get<Transform>(instance.transform,"Popup/RewardTipBg").gameObject.SetActive(false);
		//选中文字显示
		Transform selectedBg = UnityHelper.Get<Transform>(instance.transform,"Popup/Sprite");
		Destroy(selectedBg.gameObject.GetComponent<UISprite>());
		//背景图
		UnityHelper.Get<Transform>(instance.transform,"Background").gameObject.SetActive(false);
		//标的隐藏
		UnityHelper.Get<Transform>(instance.transform,"Popup/Tittle/").gameObject.SetActive(false);
		//添加选中之后的背景半透明显示
		UIWidget widget = selectedBg.gameObject.AddComponent<UIWidget>();
		widget.width = 640;
		widget.height = (int)Config.RealHeight;

		mLblDesc = UnityHelper.GetLabel(transform,"Label");
		mLblDesc.transform.localPosition = new Vector3 (-283f,-175f);

		InitList();
	}


    protected override void OnDestroy()
    {
		base.OnDestroy();
        // Observers and the timer are removed only while the model reference is still set, so this
        // cleanup runs once.
        if (mSignModel != null)
        {
            mSignModel.RemoveObserver("SinginInfoResult", OnSinginInfoResult);
            mSignModel.RemoveObserver("SigninAwardResult", OnSigninAwardResult);
            mSignModel = null;

			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    protected override void OnClickClose()
    {
        Destroy(gameObject);
    }


    protected override void OnClickReward(string type, object data)
    {
        if (type == "clickReward")
        {
            ASObject obj = (ASObject) data;
            ASObject request = new ASObject();
            // The day number stored in the item's val is what SignModel later uses to pick
            // Rewards[day - 1].
            request["day"] = obj["val"];
            mSignModel.DoSigninAwardRequest(request);
        }
    }


    private void OnSigninAwardResult(object data)
    {
        // data is the claimed day; every item with that val is set to flag 1 and redrawn in place.
        for (int i = 0; i < mListCollection.Count; i++)
        {
            ASObject obj = (ASObject) mListCollection[i];
            if ((int) obj["val"] == (int) data)
            {
                obj["flag"] = 1;
                mListContent.DataProvider.UpdateItem(obj);
            }
        }
    }

    private void OnSinginInfoResult(object obj)
    {
        mData = (SignGiftVO) obj;
        CommitData();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mTittle.text = "簽到獎勵";
            mTittle.MakePixelPerfect();

            mListCollection = new ListCollection();
            var rewards = new List<List<ResourceValue>>();
            for (int i = 0; i < mData.dayAwardList.Count; i++)
            {
                ASObject obj = new ASObject();
					obj["val"] = mData.dayAwardList[i].day;
                obj["round"] = "簽到第" + mData.dayAwardList[i].day + "天";

                var temp = new ArrayList();
                var temp1 = new List<ResourceValue>();
                for (int j = 0; j < mData.dayAwardList[i].award.Count; j++)
                {
					//小木槌的这个宝物奖励比较特殊，改一下
					if(mData.dayAwardList[i].award[j].bid == 9)
					{
						// The type is changed in mData itself, before the award is converted for
						// display and copied into the reward list.
						mData.dayAwardList[i].award[j].ctype = "resource";
					}
                    temp.Add(mData.dayAwardList[i].award[j].ToValue());
                    temp1.Add(mData.dayAwardList[i].award[j]);
                }
                obj["rewardList"] = temp;
                obj["flag"] = mData.dayAwardList[i].flag;

                mListCollection.Add(obj);
                // rewards follows the same order as the list items, so Rewards[day - 1] matches
                // only when the days run 1, 2, 3 in list order.
                rewards.Add(temp1);
            }
            mListContent.DataProvider = mListCollection;
            mSignModel.Rewards = rewards;

			GetListFlag();

			mLblDesc.text = "[10e300]活動剩餘時間: "+RemainTime.SetDayLeftTime(mData.ctime)+"[-]\n連續簽到中斷後，將從第一天重新計算！";
			mLblDesc.MakePixelPerfect();

			// Any previous timer is removed first so that repeated CommitData calls do not stack
			// handlers. A new timer starts only while ctime is positive.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(mData.ctime > 0)
			{
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1, -1);
			}
        }
    }

    private void CheckFlag()
    {
        for (int i = 0; i < mListCollection.Count; i++)
        {
            ASObject obj = (ASObject) mListCollection[i];
            // If any item is still at flag 2, the Sign navigation flag is kept; otherwise it is
            // removed.
            if ((int) obj["flag"] == 2)
                return;
        }
        NavigationHelper.RemoveFlag("Sign");
    }

	private void TimeHandler()
	{
		// Each tick lowers ctime by one and redraws the label. The handler stops after the tick
		// that takes ctime below zero, so ctime 1 shows 0 and then -1 before stopping.
		mData.ctime--;
		mLblDesc.text = "[10e300]活動剩餘時間: "+RemainTime.SetDayLeftTime(mData.ctime)+"[-]\n連續簽到中斷後，將從第一天重新計算！";
		mLblDesc.MakePixelPerfect();
		if(mData.ctime < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
		}
	}
}
