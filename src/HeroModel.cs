/*
 * Holds the client side of hero actions: the Do methods push requests over the socket, and
 * callbacks registered in the constructor for the same message pairs handle the replies, merge
 * heroes into GlobalModel and notify observers such as HeroController. Three ListCollection
 * caches, built on first use, back the hero list, the debris list and the sell list; callbacks
 * either patch items in place or null a cache so the next getter rebuilds it from GlobalModel.
 * GlobalModel's UpdateHero notification also patches the hero cache, and Clear empties and drops
 * all three caches.
 */
using System.Collections.Generic;

/// <summary>
/// Model of hero
/// </summary>
public class HeroModel : Model
{
    private SocketManager mSocketManager;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Null means not built yet; the Get methods build them, and Clear or callbacks that change
    /// many entries discard them.
    /// </summary>
    private ListCollection mHeroCollection;
    private ListCollection mHeroDebrisCollection;
    private ListCollection mHeroSellCollection;
    
    public HeroModel()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateHero", OnUpdateHero);

        mSocketManager = SocketManager.GetInstance();
        // Each registration pairs with a Do method using the same two numbers, e.g. DoCombineHero
        // pushes 2,3 and CombineCallback handles its reply; DoStrengthen and DoSoulStrengthen
        // share 2,10.
        mSocketManager.RegisterCallback(2, 3, CombineCallback, true);
        mSocketManager.RegisterCallback(2, 9, ReliveCallback, true);
        mSocketManager.RegisterCallback(2, 10, StrengthenCallback, true);
        mSocketManager.RegisterCallback(3, 5, SellHeroCallback, true);
        mSocketManager.RegisterCallback(3, 8, ExpandHeroCallback, true);
    }

    #region Callback

    /// <summary>
    /// Update hero from UpdateHero
    /// </summary>
    /// <param name="data"></param>
    private void OnUpdateHero(object data)
    {
        HeroValue hero = data as HeroValue;
        UpdateHero(hero.htid);
    }

    /// <summary>
    /// Callback of combine hero successfully
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void CombineCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            // Combining changes both debris counts and the hero roster, so both caches are dropped
            // rather than patched.
            mHeroDebrisCollection = null;
            mHeroCollection = null;
            NotifyAnObserver("ComposeSucceed");
        }
    }

    /// <summary>
    /// Callback of relive hero successfully
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void ReliveCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            HeroValue hero = ObjectHelper.Get<HeroValue>(response["heroinfo"]);
			// The instance returned by GlobalModel is the one patched into the cache and passed to
			// observers.
			hero = mGlobalModel.UpdateHero(hero);
            if (mHeroCollection != null)
            {
                mHeroCollection.UpdateItem(hero);
            }

            // A hero with hpos 1 also triggers HandUpModel's owner-hero update when that model
            // exists.
            if (hero.hpos == 1)
            {
                HandUpModel handUpModel = ModelManager.GetModel<HandUpModel>();
                if (handUpModel != null)
                {
                    handUpModel.NotifyAnObserver("UpdateHandUpOwnerHero");
                }
            }
            NotifyAnObserver("ReliveSucceed", hero);
        }
    }

    /// <summary>
    /// Callback of strength hero successfully
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void StrengthenCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            ASObject args = new ASObject();
            HeroValue hero = ObjectHelper.Get<HeroValue>(response["heroinfo"]);
            hero = mGlobalModel.UpdateHero(hero);
            // The hero cache is dropped rather than patched, so the next GetAllHero rebuilds and
            // resorts it from GlobalModel.
            mHeroCollection = null;
            args["hero"] = hero;
            // HeroController passes this type value straight to HeroStrengthenPopup.ShowEffect.
            args["type"] = 2;
            NotifyAnObserver("StrengthenSucceed", args);
        }
        else
        {
            // On failure observers receive the original request rather than a hero.
            NotifyAnObserver("StrengthenFailed", request);
        }
    }

    /// <summary>
    /// Callback of sell hero successfully
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void SellHeroCallback(ASObject response, ASObject request)
    {
        int bagType = (int)request["bid"];
        // Replies for any bag id other than 7, the id DoSellHero sends, are ignored.
        if (bagType != 7)
        {
            return;
        }
        if (ActionResult.Check(response, true))
        {
            string istr = (string)request["istr"];
            if (bagType == 7)
            {
                string[] infos = istr.Split('|');
                // istr ends with a pipe, so the last split piece is empty and skipped, e.g.
                // 3:1|8:2| splits into 3:1, 8:2 and an empty string and only the first two are
                // parsed.
                for (int i = 0; i < infos.Length - 1; i++)
                {
                    string[] idAndNum = infos[i].Split(':');
                    int htid = int.Parse(idAndNum[0]);
                    // Only the htid is read; each listed hero is rechecked in both caches, which
                    // drop it once its num is zero.
                    UpdateHero(htid);
                    UpdateHeroForSell(htid);
                }
                NotifyAnObserver("SellSucceed");
            }
        }
    }

    /// <summary>
    /// Callback of expand hero successfully
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void ExpandHeroCallback(ASObject response, ASObject request)
    {
        int bagType = (int)request["bid"];
        if (bagType != 7)
        {
            return;
        }
        if (ActionResult.Check(response, true))
        {
            XmlBagAdd xmlBagAdd = XmlModel.Get<XmlBagAdd>(7);
            // max_hero is raised locally by the template's each, the same step OnClickExpand
            // quoted when asking.
            mGlobalModel.User.max_hero += xmlBagAdd.each;
            NotifyAnObserver("ExpandSucceed");
        }
    }

    #endregion Callback

    /// <summary>
    /// Update single hero
    /// </summary>
    private void UpdateHero(int tid)
    {
        if (mHeroCollection == null)
        {
            return;
        }
        // Walks backwards so Remove does not shift unvisited entries; a matching hero with num 0
        // is removed and others are refreshed in place, and nothing happens before the cache is
        // built.
        for (int i = mHeroCollection.Count - 1; i >= 0; i--)
        {
            HeroValue hero = mHeroCollection[i] as HeroValue; 
            if (hero.htid == tid)
            {
                if (hero.num == 0)
                {
                    mHeroCollection.Remove(hero);
                }
                else
                {
                    mHeroCollection.UpdateItem(hero);
                }
            }
        }
    }

    /// <summary>
    /// Update single hero selled
    /// </summary>
    private void UpdateHeroForSell(int tid)
    {
        if (mHeroSellCollection == null)
        {
            return;
        }
        for (int i = mHeroSellCollection.Count - 1; i >= 0; i--)
        {
            HeroCheckValue heroCheck = mHeroSellCollection[i] as HeroCheckValue;
            if (heroCheck.hero.htid == tid)
            {
                if (heroCheck.hero.num == 0)
                {
                    mHeroSellCollection.Remove(heroCheck);
                }
                else
                {
                    mHeroSellCollection.UpdateItem(heroCheck);
                }
            }
        }
    }

    public void DoCombineHero(int tid)
    {
        ASObject sendObject = new ASObject();
        sendObject["etid"] = tid;
        mSocketManager.PushMessage(2, 3, sendObject);
    }

    public void DoRelive(int tid)
    {
        ASObject sendObject = new ASObject();
        sendObject["htid"] = tid;
        mSocketManager.PushMessage(2, 9, sendObject);
    }

    public void DoStrengthen(int tid, string istr)
    {
        ASObject sendObject = new ASObject();
        sendObject["htid"] = tid;
        sendObject["stype"] = 1;
        sendObject["istr"] = istr;
        mSocketManager.PushMessage(2, 10, sendObject);
    }

    /// <summary>
    /// Sends only htid and num, without the stype that DoStrengthen adds, over the same message
    /// pair.
    /// </summary>
    public void DoSoulStrengthen(int tid, int count,int force=0)
    {
        ASObject sendObject = new ASObject();
        sendObject["htid"] = tid;
        sendObject["num"] = count;
        mSocketManager.PushMessage(2, 10, sendObject);
    }

    public void DoSellHero(string istr)
    {
        ASObject sendObject = new ASObject();
        sendObject["bid"] = 7;
        sendObject["istr"] = istr;
        mSocketManager.PushMessage(3, 5, sendObject);
    }

    public void DoExpandHero()
    {
        ASObject sendObject = new ASObject();
        sendObject["bid"] = 7;
        mSocketManager.PushMessage(3, 8, sendObject);
    }

    /// <summary>
    /// Get all heroes
    /// </summary>
    /// <returns></returns>
    public ListCollection GetAllHero()
    {
        // Built once from GlobalModel.Heroes and sorted with HeroComparer; later calls return the
        // same collection until a callback or Clear nulls it.
        if (mHeroCollection == null)
        {
            List<HeroValue> heros = mGlobalModel.Heroes;
            mHeroCollection = new ListCollection(heros);
            mHeroCollection.Sort(HeroComparer.Instance);
        }
        return mHeroCollection;
    }

    /// <summary>
    /// Get all debris
    /// </summary>
    /// <returns></returns>
    public ListCollection GetAllDebris()
    {
        if (mHeroDebrisCollection == null)
        {
            List<HeroDebrisValue> debris = mGlobalModel.HeroDebris;
            mHeroDebrisCollection = new ListCollection(debris);
            mHeroDebrisCollection.Sort(HeroDebrisComparer.Instance);
        }
        return mHeroDebrisCollection;
    }

    /// <summary>
    /// Get all heroes for sell
    /// </summary>
    /// <returns></returns>
    public ListCollection GetAllHeroForSell()
    {
        if (mHeroSellCollection == null)
        {
            List<HeroValue> heros = mGlobalModel.GetBackupHeroes();
            heros.Sort(HeroValueComparer.Instance);
            mHeroSellCollection = new ListCollection();
            for (int i = 0; i < heros.Count; i++)
            {
                XmlHero templete = XmlModel.Get<XmlHero>(heros[i].hero_id);
                // Only templates with quality up to 4 and sell_able 1, for heroes still at
                // hero_level 1, are offered, each wrapped unselected.
                if (templete.quality <= 4 && templete.sell_able == 1 && heros[i].hero_level == 1)
                {
                    HeroCheckValue heroCheck = new HeroCheckValue();
                    heroCheck.hero = heros[i];
                    heroCheck.isSelected = false;
                    mHeroSellCollection.Add(heroCheck);
                }
            }
        }
        else
        {
            // On reuse, entries whose num fell to 0 are removed and the rest are unticked, so the
            // popup opens with nothing selected; walking backwards keeps RemoveAt indices valid.
            for (int i = mHeroSellCollection.Count - 1; i >= 0; i--)
            {
                HeroCheckValue heroCheck = mHeroSellCollection[i] as HeroCheckValue;
                if (heroCheck.hero.num == 0)
                {
                    mHeroSellCollection.RemoveAt(i);
                }
                else
                {
                    heroCheck.isSelected = false;
                }
            }
        }
        return mHeroSellCollection;
    }

    /// <summary>
    /// Called from HeroController.OnDestroy; each built collection is emptied before its reference
    /// is dropped, so every getter rebuilds on next use.
    /// </summary>
    public void Clear()
    {
        if(mHeroCollection != null)
        {
            mHeroCollection.Clear();
            mHeroCollection = null;
        }
        if (mHeroDebrisCollection != null)
        {
            mHeroDebrisCollection.Clear();
            mHeroDebrisCollection = null;
        }
        if (mHeroSellCollection != null)
        {
            mHeroSellCollection.Clear();
            mHeroSellCollection = null;
        }
    }
}
