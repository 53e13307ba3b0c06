/*
 * Holds the client-side state and socket traffic for the dao heng feature. Each Do...Request
 * method pushes a message under command 27. The matching callback, registered in the constructor,
 * checks the result, updates the stored data and notifies observers by a string key. The hero list
 * is the same list object that GlobalModel holds, so both sides see changes to its entries. The
 * food list is owned here and is sorted after each list response. Game, HeroTid and IsRolling are
 * plain flags that other screens set and read.
 */
using System.Collections.Generic;

public class DaoHengModel : Model
{
    private SocketManager mSocketManager;
    private List<DaoHengHeroValue> mDaoHangHeroVO;
    private List<DaoHengFood> mDaoHengFood;
    private GlobalModel mGlobalModel;
    private int mGame;
    private int mHeroTid;
    private bool mIsRolling;

    public DaoHengModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(27, 1, OnOpenDaohengList);
        mSocketManager.RegisterCallback(27, 3, OnEatFood);
		mSocketManager.RegisterCallback(27, 4, OnEatAllFood);
        mSocketManager.RegisterCallback(27, 5, OnActivateHero);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // Only the reference is assigned; no copy is made.
        mDaoHangHeroVO = mGlobalModel.DaohengHeroes;
        mDaoHengFood = new List<DaoHengFood>();
    }

    private void OnActivateHero(ASObject response, ASObject request)
    {
        ActionResult _ActionResult = ObjectHelper.Get<ActionResult>(response);
        // Unlike the other callbacks, this one reads the result from the whole response. On
        // failure, only status 0 shows the server message; other statuses show nothing.
        if (ActionResult.Check(_ActionResult))
        {
            NotifyAnObserver("ActivateHeroResult", null);
            LabelAlert.Show("啟用成功");
        }
        else if (_ActionResult.status == 0)
        {
            LabelAlert.Show(_ActionResult.msg);
        }
    }

    /// <summary>
    /// 发送消耗道具激活道行英雄
    /// </summary>
    public void DoActivateHeroRequest(ASObject obj)
    {
        mSocketManager.PushMessage(27, 5, obj);
    }
    
    private void OnOpenDaohengList(ASObject response,ASObject request)
    {
        ActionResult _ActionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (_ActionResult.result == 1)
        {
            ObjectHelper.SetValue(mDaoHengFood, response["foodList"]);
            // Food is sorted on arrival, so every reader of DaoHengFood gets it in
            // DaoHengFoodComparer order.
            mDaoHengFood.Sort(DaoHengFoodComparer.Instance);
            NotifyAnObserver("OpenDaohengListResult", null);
        }
        else
        {
            Alert.Show(_ActionResult.msg);
        }

    }

    /// <summary>
    /// 请求道行列表
    /// </summary>
    public void DoOpenDaohengListRequest( )
    {
        mSocketManager.PushMessage(27, 1, null);
    }

    /// <summary>
    /// 消耗道具激活道行返回
    /// </summary>
    void OnEatFood(ASObject response, ASObject request)
    {
        ActionResult _ActionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (_ActionResult.result == 1)
        {
            DaoHengHeroValue _DaohengAfter = ObjectHelper.Get<DaoHengHeroValue>(response["afterEatFoodList"]);
			// Observers get the updated hero before GlobalModel.UpdateDaohengHero is called with
			// it.
			NotifyAnObserver("EetFoodResult", _DaohengAfter);
			
			//update globaldatas
			mGlobalModel.UpdateDaohengHero(_DaohengAfter) ;
		}
        else
        {
            Alert.Show(_ActionResult.msg);
        }
    }
    
    /// <summary>
    /// 发送消耗道具激活道行英雄
    /// </summary>
    public void DoEatFoodRequest(ASObject obj)
    {
        mSocketManager.PushMessage(27, 3, obj);
    }

    /// <summary>
    /// 一键激活道行返回
    /// </summary>
    void OnEatAllFood(ASObject response, ASObject request)
    {
        ActionResult _ActionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (_ActionResult.result == 1)
        {
            DaoHengHeroValue _DaohengAfter = ObjectHelper.Get<DaoHengHeroValue>(response["afterEatFoodList"]);
            NotifyAnObserver("EatAllFoodResult", _DaohengAfter);
            mGlobalModel.UpdateDaohengHero(_DaohengAfter);
        }
        else
        {
            Alert.Show(_ActionResult.msg);
        }
    }

    /// <summary>
    /// 发送一键激活道行消息
    /// </summary>
    public void DoEatAllFoodRequest(ASObject obj)
    {
        mSocketManager.PushMessage(27, 4, obj);
    }


    public List<DaoHengHeroValue> DaoHengHeroVO
    {
        get
        {
            return mDaoHangHeroVO;
        }
    }


    /// <summary>
    /// 获得已拥有的英雄
    /// </summary>
    /// <returns></returns>
    public List<DaoHengHeroValue> GetHaveHero()
    {
        List<DaoHengHeroValue> _ListHero = new List<DaoHengHeroValue>();
        // The list is re-read from GlobalModel on each call, so a list replaced there is picked
        // up.
        this.mDaoHangHeroVO = mGlobalModel.DaohengHeroes;
        foreach (DaoHengHeroValue _Daohero in mDaoHangHeroVO)
        {
            // is_on is recomputed on the shared objects. It becomes 1 only when a GlobalModel hero
            // with the same hero_id has is_on 2, and 0 otherwise. For example, hero 1001 with
            // is_on 2 marks dao heng entry 1001 as 1.
            _Daohero.is_on = 0;
            foreach (HeroValue _Hero in mGlobalModel.Heroes)
            {
                if (_Daohero.hero_id == _Hero.hero_id && _Hero.is_on == 2)
                {
                    _Daohero.is_on = 1;
                }
            }
            // Only owned entries (is_have 1) are returned, in DaoHengValueComparer order. The
            // returned list is new, but its items are the shared objects.
            if (_Daohero.is_have == 1)
            {
                _ListHero.Add(_Daohero);
            }
        }

        _ListHero.Sort(DaoHengValueComparer.Instance);

        return _ListHero;
    }

    /// <summary>
    /// 返回道行果实List
    /// </summary>
    public List<DaoHengFood> DaoHengFood
    {
        get
        {
            return mDaoHengFood;
        }
        set
        {
            mDaoHengFood = value;
        }
    }

    /// <summary>
    /// 删除果实
    /// </summary>
    public void RemoveDaoHengFood(int tid)
    {
        for (int i = 0; i < mDaoHengFood.Count; i++)
        {
            if (mDaoHengFood[i].id == tid)
            {
                // num is zeroed before removal, so any other holder of the same DaoHengFood object
                // sees it as used up. Only the first entry with a matching id is removed; with no
                // match the list is unchanged.
                mDaoHengFood[i].num = 0;
                mDaoHengFood.RemoveAt(i);
                return;
            }
        }
    }


    /// <summary>
    /// for guide
    /// </summary>
    public int Game { get { return mGame; } set { mGame = value; } }

    /// <summary>
    /// for guide
    /// </summary>
    public int HeroTid { get { return mHeroTid; } set { mHeroTid = value; } }

    public bool IsRolling { get { return mIsRolling; } set { mIsRolling = value; } }
}
