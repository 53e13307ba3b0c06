/*
 * Holds the forge screen's state and handles its server traffic. The constructor registers socket
 * handlers for three message pairs, and the Do methods send the matching requests. The replies
 * update mData, the loop flag and the red diamond flag, and forge results are pushed to observers
 * as "InitSucceed" or "ForgeEquipSucceed" with the parsed data. Views read the selected equipment,
 * the forgeable equipment list and these flags through the properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class ForgeEquipModel : Model, IModel, IForgeEquipModel
{
    #region 成员变量
    private SocketManager         mSocket;
    private GlobalModel mGlobalModel;
    #endregion

    private bool isSelectedEquip;
    private EquipValue selectedEquip;
    private ForgeEquipBaseValue mData;
    private bool mRedDiamondOpen;

    #region 构造函数
    public ForgeEquipModel()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSocket    = SocketManager.GetInstance();
        selectedEquip = new EquipValue();
        // Replies on 3/33 and 3/34 answer DoInitialize and DoForgeEquip; 39/1 answers
        // DoGetDiamondBattleInfoRequest.
        mSocket.RegisterCallback(3, 33, InitCallback, true);
        mSocket.RegisterCallback(3, 34, ForgeEquipCallback, true);
        mSocket.RegisterCallback(39, 1, GetDiamondBattleInfoCallback, true);
    }
    #endregion

    #region 异步请求
    /// <summary>
    /// Starts true. After each forge reply it stays true only if the call succeeded and the reply's
    /// evolve experience is nonzero.
    /// </summary>
    private bool mIsCanLoop = true;
    private void InitCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // A failed check leaves mData unchanged and notifies no observer.
            mData = ObjectHelper.Get<ForgeEquipBaseValue>(response);
            NotifyAnObserver("InitSucceed", mData);
        }
    }

    private void ForgeEquipCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mData = ObjectHelper.Get<ForgeEquipBaseValue>(response);
            NotifyAnObserver("ForgeEquipSucceed", mData);
            if (mData.item_evolve.evolve_exp == 0)
            {
                mIsCanLoop = false;
            }
            else
            {
                mIsCanLoop = true;
            }
        }
        else
        {
            mIsCanLoop = false;
        }
    }

    private void GetDiamondBattleInfoCallback(ASObject response, ASObject request)
    {
        // Replies whose request carried no activity key are ignored; requests from
        // DoGetDiamondBattleInfoRequest always include it.
        if (!request.ContainsKey("activity"))
        {
            return;
        }
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult, false))
        {
            DiamondBattleInfoValue info = ObjectHelper.Get<DiamondBattleInfoValue>(response);
            // A ctime of 0 marks the red diamond as open; any other value marks it closed.
            mRedDiamondOpen = (info.ctime == 0);
        }
    }

    public ListCollection GetEquipsList()
    {
        List<EquipValue> collection = mGlobalModel.Equips;
        ListCollection listCollection = new ListCollection();

        for (int i = 0; i < collection.Count; i++)
        {
            XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(collection[i].item_id);
            // Only equipment whose XML entry has a positive evolve id is kept, and the result is
            // sorted with EquipComparer.
            if (xmlItemArm.evolve_id > 0)
            {
                listCollection.Add(collection[i]);
            }
        }
        listCollection.Sort(EquipComparer.Instance);
        return listCollection;
    }
    #endregion

    #region 业务逻辑
    public ListCollection EquipsListCollection
    {
        get
        {
            // Each read builds and sorts a new collection from the current global equipment list.
            return GetEquipsList();
        }
    }

    public void DoInitialize(int etid)
    {
        ASObject request = new ASObject();
        request["etid"] = etid;
        mSocket.PushMessage(3, 33, request);
    }

    public void DoForgeEquip(int etid,int type)
    {
        ASObject request = new ASObject();
        request["etid"] = etid;
        request["type"] = type;
        mSocket.PushMessage(3, 34, request);
    }

    public void DoGetDiamondBattleInfoRequest()
    {
        ASObject request = new ASObject();
        request["activity"] = 1;
        mSocket.PushMessage(39, 1, request);
    }

    public EquipValue SelectedEquip
    {
        get
        {
            return selectedEquip;
        }
        set
        {
            selectedEquip = value;
        }
    }
    public bool IsSelectedEquip
    {
        get
        {
            return isSelectedEquip;
        }
        set 
        {
            isSelectedEquip = value;
        }
    }
    public bool IsCanLoop
    {
        get
        {
            return mIsCanLoop;
        }
        set
        {
            mIsCanLoop = value;
        }
    }
    public ForgeEquipBaseValue Data
    {
        get
        {
            return mData;
        }
    }
    public bool RedDiamondOpen
    {
        get { return mRedDiamondOpen; }
    }
    #endregion
}
