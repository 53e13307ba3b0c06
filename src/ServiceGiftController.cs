/*
 * Drives a two-tab daily gift popup built on the level-gift view. Start clones that view, restyles
 * it and wires the two tab buttons, and the model's four notifications then feed the list. Info
 * results become rows in CommitData. While type is 0, every entry received is also collected into
 * mAllLst, which drives the red dots and the city flag. Clicking a row sends an award request, and
 * the award result updates the row's flag and mAllLst before CheckFlag runs. The type field
 * decides which info result is shown: 0 for the normal tab, and 1 once the special tab has been
 * chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

public class ServiceGiftController : LevelGiftController
{
    private ServiceGiftModel mServiceGiftModel;

    /// <summary>
    /// Entries of whichever info result is currently shown; CommitData turns them into rows.
    /// </summary>
    private List<ServiceGiftVO> mData;

    private UILabel mLblDesc;
    private UIButton mBtnNormal;
    private UISprite mNormalRedDot;
    private UIButton mBtnSpecial;
    private UISprite mSpecialRedDot;
    private Transform mNTittle;

    /// <summary>
    /// Tab state: 0 until the special tab is clicked, then 1, and OnClickNormal does not set it
    /// back. The info handlers use it to decide whether a result is shown or only collected.
    /// </summary>
    private int type;

    /// <summary>
    /// Entries gathered from both info results while type is 0, so the red dots and CheckFlag can
    /// see both tabs' flags at once. Entries are appended, so a repeated response adds its entries
    /// again.
    /// </summary>
    private List<ServiceGiftVO> mAllLst;

    protected override void Start ()
    {
        // The level-gift layout is cloned under this object, and InitView then binds this class to
        // the clone's widgets.
        GameObject skeleton = AssetManager.LoadAtModule("LevelGiftModule", "LevelGift");
        GameObject go = Instantiate(skeleton) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        // The clone carries its own LevelGiftController; removing it leaves this subclass as the
        // only controller of the nested view.
        Destroy(go.GetComponent<LevelGiftController>());

        mServiceGiftModel = ModelManager.GetModel<ServiceGiftModel>();
        // Registered before OnClickNormal sends the first requests; OnDestroy removes the same
        // four.
        mServiceGiftModel.AddObserver("NewServerInfoResult", new NotificationObserver(OnNewServerInfoResult));
        mServiceGiftModel.AddObserver("NewServerAwardResult", new NotificationObserver(OnNewServerAwardResult));
        mServiceGiftModel.AddObserver("LuxuryAwardResult", new NotificationObserver(OnLuxuryAwardResult));
        mServiceGiftModel.AddObserver("LuxuryInfoResult", new NotificationObserver(OnLuxuryInfoResult));

        InitView(go.transform);

        // The background is 80 shorter and moved down 50, and the reward panel below is shrunk and
        // moved to match. This makes room above for the label and the two tab buttons placed at y
        // 260 and 315.
        UISprite bg = UnityHelper.GetSprite(go, "Popup/Sprite");
        bg.height -= 80;
        bg.transform.localPosition = new Vector3(0f, bg.transform.localPosition.y - 50f);

        // An NGUI clip region is (centre x, centre y, width, height), so setting y to -w/2 keeps
        // the top edge at the panel origin. Example: a panel height of 600 gives w 520 and y -260.
        Vector4 vector4 = mPnlReward.baseClipRegion;
        vector4.w = mPnlReward.height - 80f;
        vector4.y = -vector4.w / 2;
        mPnlReward.baseClipRegion = vector4;
        mPnlReward.transform.localPosition = new Vector3(0f, mPnlReward.transform.localPosition.y - 90f, 0f);

        Transform tran = UnityHelper.Get<Transform>(go,"Popup");

        mNTittle = UnityHelper.Get<Transform>(go, "Popup/Tittle");
        mNTittle.gameObject.SetActive(false);

        // The label and tab buttons come from this object's own hierarchy and are moved under the
        // cloned Popup so they sit with its widgets.
        mLblDesc = UnityHelper.GetLabel(transform, "Label");
        mLblDesc.transform.parent = tran;
        // OnClickNormal below replaces this text straight away.
        mLblDesc.text = "每天儲值60元寶或以上，即可領取豪華獎勵";
        mLblDesc.MakePixelPerfect();
        mLblDesc.transform.localPosition = new Vector3(0f, 260);

        mBtnNormal = UnityHelper.GetButton(transform, "BtnNormal");
        mBtnNormal.transform.parent = tran;
        mBtnNormal.transform.localPosition = new Vector3(-150f, 315);
        EventDelegate.Add(mBtnNormal.onClick, OnClickNormal);

        mBtnSpecial = UnityHelper.GetButton(transform, "BtnSpecial");
        mBtnSpecial.transform.parent = tran;
        mBtnSpecial.transform.localPosition = new Vector3(150f, 315);
        EventDelegate.Add(mBtnSpecial.onClick, OnClickSpecial);
        // Rows use this prefab on the normal tab; OnClickSpecial swaps in a different renderer.
        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ServiceGiftItemRenderer","ServiceGift");
        mListContent.itemSize = 200;
        mListContent.childrenCount = 6;
        // Row clicks arrive in OnClickReward along with the renderer's event name.
        mListContent.eventHandler = OnClickReward;

        // Both red dots stay hidden until OnSetRedDot finds an entry with flag 2.
        mNormalRedDot = UnityHelper.GetSprite(mBtnNormal, "Sprite");
        mNormalRedDot.gameObject.SetActive(false);

        mSpecialRedDot = UnityHelper.GetSprite(mBtnSpecial, "Sprite");
        mSpecialRedDot.gameObject.SetActive(false);

        type = 0;

        // Opens on the normal tab. With type 0 this also requests the luxury list, so both sets
        // reach mAllLst.
        OnClickNormal();

        mListCollection = new ListCollection();

        mAllLst = new List<ServiceGiftVO>();
    }

    private void OnClickNormal()
    {
        mLblDesc.text = "每天登入即可領取相應登入天數的獎勵";
        mLblDesc.MakePixelPerfect();
        // Disabling the active tab's button marks it as selected and blocks a second click on it.
        mBtnSpecial.isEnabled = true;
        mBtnNormal.isEnabled = false;

        // The scroll position is reset and the renderer swapped before the new rows arrive, so
        // they draw with the normal-tab prefab.
        mListContent.ResetPosition();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ServiceGiftItemRenderer", "ServiceGift");

        // The normal info result is always shown. The luxury request is added only while type is
        // 0, and its result then goes into mAllLst instead of the list.
        mServiceGiftModel.DoNewServerInfoRequest();
        if (type==0)
        {
            mServiceGiftModel.DoLuxuryInfoRequest();
        }
    }

    private void OnClickSpecial()
    {
        // From here on, luxury info results are shown and normal info results are no longer
        // collected into mAllLst.
        type = 1;
        // The required amount comes from entry 1 of XmlNewServer2 and is shown inside a colour
        // tag.
        mLblDesc.text = "每天儲值[00ff00]" + XmlModel.Get<XmlNewServer2>(1).need_to_buy + "元寶或以上[-]，即可領取豪華獎勵";
        mLblDesc.MakePixelPerfect();
        mBtnNormal.isEnabled = true;
        mBtnSpecial.isEnabled = false;

        mListContent.ResetPosition();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("NewServiceGiftItemRenderer", "ServiceGift");
        mServiceGiftModel.DoLuxuryInfoRequest();
        
    }

    private void OnLuxuryInfoResult(object data)
    {
        // On the special tab the result replaces the shown rows; otherwise it is only kept for the
        // red dots.
        if (type==1)
        {
            mData = (List<ServiceGiftVO>) data;
            CommitData();
        }
        else
        {
            List<ServiceGiftVO> lst = (List<ServiceGiftVO>) data;

            for (int i = 0; i < lst.Count; i++)
            {
                mAllLst.Add(lst[i]);
            }
        }
        OnSetRedDot();
    }

    /// <summary>
    /// Both dots are cleared and then relit from mAllLst. An entry with flag 2 lights the normal
    /// dot when its type is 1 and the special dot when its type is 2. Example: entries (type 1,
    /// flag 1) and (type 2, flag 2) leave only the special dot on.
    /// </summary>
    private void OnSetRedDot()
    {
        mNormalRedDot.gameObject.SetActive(false);
        mSpecialRedDot.gameObject.SetActive(false);

        for (int i = 0; i < mAllLst.Count; i++)
        {
            ServiceGiftVO vo = mAllLst[i];

            if (vo.flag==2)
            {
                if (vo.type==1)
                {
                    mNormalRedDot.gameObject.SetActive(true);
                }
                if (vo.type==2)
                {
                    mSpecialRedDot.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// data is the claimed day, passed on from the model's award handler.
    /// </summary>
    private void OnLuxuryAwardResult(object data)
    {
        // Rows whose val equals that day get flag 1 and are redrawn. Every mAllLst entry with that
        // day and the row's type also gets flag 1, so the red dots and CheckFlag see the claim.
        for (int i = 0; i < mListCollection.Count; i++)
        {
            ASObject o = (ASObject)mListCollection[i];
            if ((int)o["val"] == (int)data)
            {
                o["flag"] = 1;
                mListContent.DataProvider.UpdateItem(o);
            }
            for (int j = 0; j < mAllLst.Count; j++)
            {
                if ((int)o["type"] == mAllLst[j].type && (int)data==mAllLst[j].day)
                {
                    mAllLst[j].flag = 1;
                }
            }
        }
        CheckFlag();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (mServiceGiftModel != null)
        {
            // Mirrors the four registrations in Start. Clearing the model reference keeps a second
            // call from removing them again.
            mServiceGiftModel.RemoveObserver("NewServerInfoResult", new NotificationObserver(OnNewServerInfoResult));
            mServiceGiftModel.RemoveObserver("NewServerAwardResult", new NotificationObserver(OnNewServerAwardResult));
            mServiceGiftModel.RemoveObserver("LuxuryAwardResult", new NotificationObserver(OnLuxuryAwardResult));
            mServiceGiftModel.RemoveObserver("LuxuryInfoResult", new NotificationObserver(OnLuxuryInfoResult));
            mServiceGiftModel = null;
        }
    }

    protected override void OnClickClose()
    {
        // Destroying the object runs OnDestroy, which unregisters the observers.
        Destroy(gameObject);
    }

    /// <summary>
    /// Normal-tab rows raise clickReward and luxury rows raise clickNewReward. Either way the
    /// request carries the row's val as day, which the model later uses to pick Rewards[day - 1].
    /// </summary>
    protected override void OnClickReward(string type, object data)
    {
        if (type == "clickReward")
        {
            ASObject o = (ASObject)data;
            ASObject request = new ASObject();
            request["day"] = o["val"];
            mServiceGiftModel.DoNewServerAwardRequest(request);
        }
        if (type == "clickNewReward")
        {
            ASObject o = (ASObject) data;

            // A luxury row with flag 3 sends the player to recharge and hides this module instead
            // of requesting an award.
            if ((int)o["flag"] == 3)//去儲值
            {
                RechargePopup.Show(1);
                ModuleManager.Hide(gameObject);
                return;
            }
            ASObject request = new ASObject();
            request["day"] = o["val"];
            mServiceGiftModel.DoLuxuryAwardRequest(request);
        }
    }

    /// <summary>
    /// Switches to the luxury tab.
    /// </summary>
    private void OnClickRecharge(object sender)
    {
        OnClickSpecial();
    }

    private void OnNewServerAwardResult(object data)
    {
        // Stays true only if no row after day 1 still has flag 1 or 2 once the claimed row has
        // been updated.
        bool allGive = true;

        for (int i = 0; i < mListCollection.Count; i++)
        {
            ASObject o = (ASObject)mListCollection[i];
            if ((int)o["val"] == (int)data)
            {
                o["flag"] = 1;
                mListContent.DataProvider.UpdateItem(o);
                for (int j = 0; j < mAllLst.Count; j++)
                {
                    if ((int)o["type"] == mAllLst[j].type && (int)data == mAllLst[j].day)
                    {
                        mAllLst[j].flag = 1;
                    }
                }
            }
            // Example: rows for days 1 to 3 with flags 1, 3 and 3 keep allGive true; a flag of 2
            // on day 2 clears it.
            if ((int)o["val"] > 1)
            {
                if ((int)o["flag"] == 1 || (int)o["flag"] == 2) allGive = false;
            }
        }

        CheckFlag();

        // The prompt image appears only for a day 1 claim when allGive holds and the user's
        // ext_icon has at least 23 elements with element 22 equal to 0. The length test guards the
        // index, and the prompt is looked up by that element's value.
        if ((int)data == 1 && allGive &&
            GlobalModel.GetUser().ext_icon.Length >= 23 &&
            GlobalModel.GetUser().ext_icon[22] == 0)
        {
            XmlLoginPrompt promptData = XmlModel.Get<XmlLoginPrompt>(GlobalModel.GetUser().ext_icon[22]);
            if (promptData != null)
            {
                ImagePopup.Show(promptData.image);
            }
        }
    }

    private void OnNewServerInfoResult(object obj)
    {
        // Collected into mAllLst only while type is 0, but always shown below, whichever tab is
        // active.
        if (type==0)
        {
            List<ServiceGiftVO> lst = (List<ServiceGiftVO>) obj;

            for (int i = 0; i < lst.Count; i++)
            {
                mAllLst.Add(lst[i]);
            }
        }


        mData = (List<ServiceGiftVO>)obj;

        CommitData();
    }

    /// <summary>
    /// Builds one row per entry, in entry order: val holds the day, round a label built from the
    /// day, plus type, the reward list and flag. A parallel list of raw awards goes to the model's
    /// Rewards, where the award handlers read Rewards[day - 1], so row n must hold day n + 1. A
    /// null mData leaves the list unchanged.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mListCollection.Clear();
            List<List<ResourceValue>> lstAward = new List<List<ResourceValue>>();
            for (int i = 0; i < mData.Count; i++)
            {
                ASObject item = new ASObject();

                item["val"] = mData[i].day;

                item["round"] = "登入第" + mData[i].day + "天";
                item["type"] = mData[i].type;

                ArrayList resourceList = new ArrayList();
                List<ResourceValue> list = new List<ResourceValue>();
                for (int j = 0; j < mData[i].award.Count; j++)
                {
                    // Awards with bid 9 get ctype resource before ToValue converts them.
                    if (mData[i].award[j].bid==9)
                    {
                        mData[i].award[j].ctype = "resource";
                    }
                    resourceList.Add(mData[i].award[j].ToValue());
                    list.Add(mData[i].award[j]);
                }

                item["rewardList"] = resourceList;

                item["flag"] = mData[i].flag;

                mListCollection.Add(item);
                lstAward.Add(list);
            }

            mListContent.DataProvider = mListCollection;

            mServiceGiftModel.Rewards = lstAward;

            // Runs after the data provider is set, so the scroll target exists.
            GetListFlag();
        }
    }

    /// <summary>
    /// Refreshes the red dots first. Any entry with flag 2 returns early and leaves the city flag
    /// as it is. Otherwise the city ServiceGift flag is cleared, and the entry is hidden as well
    /// when every entry has flag 1. Example: 7 entries all with flag 1 hide it, while six with flag
    /// 1 and one with flag 0 only clear the flag. An empty mAllLst gives 0 == 0 and hides it.
    /// </summary>
    private void CheckFlag()
    {
        OnSetRedDot();

        int flag = 0;
        for (int i = 0; i < mAllLst.Count; i++)
        {
            if (mAllLst[i].flag == 2)
            {
                return;
            }
            if (mAllLst[i].flag == 1)
            {
                flag++;
            }
            
        }

        CityModel model = ModelManager.GetModel<CityModel>();

        model.UpdateFlag("ServiceGift", false);

        if (flag == mAllLst.Count)
        {
            model.UpdateVisible("ServiceGift", false);
        }
    }

    /// <summary>
    /// Scrolls to the first row whose flag is 2 or 3; if no row has either, the position is left as
    /// it is.
    /// </summary>
    protected override void GetListFlag()
    {
        for (int i = 0; i < mListCollection.Count; i++)
        {
            if ((int)(mListCollection[i] as ASObject)["flag"] == 2)
            {
                SetListPos(mListCollection, i);
                return;
            }
            if ((int)(mListCollection[i] as ASObject)["flag"] == 3)
            {
                SetListPos(mListCollection, i);
                return;
            }
        }
    }

    /// <summary>
    /// Picks a banner text by day range: up to 2, 3 to 7, and 8 to 30, so i = 5 picks the second
    /// text. Values above 30 keep the current text.
    /// </summary>
    private void CreateDesc(int i)
    {
        if (i<=2)
        {
            mLblDesc.text = "[651f01]登入第[009900]二[651f01]天，就送極品5星英雄[D98200]“齊天大聖”";
        }
        if (i <= 7&&i>2)
        {
            mLblDesc.text = "[651f01]登入第[009900]七[651f01]天，就送極品5星英雄[D98200]“朱雀”";
        }
        if (i <= 30&&i>7)
        {
            mLblDesc.text = "[651f01]登入第[009900]三十[651f01]天，就送極品5星法寶[D98200]“芭蕉扇”";
        }
        mLblDesc.MakePixelPerfect();
    }
}
