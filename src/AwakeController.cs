/*
 * Runs the awakening screen: it wires five child UI behaviours to one awaken model, turns their
 * trigger events into model requests, and passes model results back to the right child. Control
 * runs in a loop: a child calls onTrigger, a handler here builds an ASObject and calls a
 * Do...Request method on mModel, and the model later raises an AwakeEventType observer that this
 * class forwards to a child through Data or Call. mHeroTid is set only by OnAwakeHeroInfo and is
 * the hero id most requests send, so hero info must arrive before skill or equip requests carry a
 * real hero. Observers added in Start are removed in OnDestroy.
 */
using UnityEngine;

public class AwakeController : Controller
{
    private IAwakeModel mModel;

    private UIScriptBehaviour mAwakeCanvas;
    private UIScriptBehaviour mAwakeSkillRandomCanvas;
    private UIScriptBehaviour mAwakeSkillChooseCanvas;
    private UIScriptBehaviour mAwakeBagCanvas;
    private UIScriptBehaviour mAwakeSkillPopup;

    /// <summary>
    /// Id of the hero now shown. It stays 0 until OnAwakeHeroInfo runs, and wash, replace, dress,
    /// buy and awaken requests all send this value.
    /// </summary>
    private int mHeroTid;
    /// <summary>
    /// Last hero info object received, kept so OnCloseStoreResult can apply it to the screen again.
    /// </summary>
    private object mAHero;

    protected override void Start()
    {
        // The model is fetched by name and cast with as, so every later use assumes the registered
        // model implements IAwakeModel.
        mModel = ModelManager.GetModel("AwakeModel") as IAwakeModel;


        // A nonzero HeroTid set on the model before this screen opened preselects that hero. The
        // add request asks for its awaken info, which then arrives through the AWAKE_HERO_INFO
        // observer.
        if (mModel.HeroTid != 0)
        {
            ASObject data = new ASObject();
            data["etid"] = mModel.HeroTid;
            mModel.DoAddAwakenHeroRequest(data);
        }



        // These seven registrations must match the seven removals in OnDestroy one for one, or the
        // model keeps calling handlers on a destroyed controller.
        mModel.AddObserver(AwakeEventType.AWAKE_HERO_INFO, OnAwakeHeroInfo);
        mModel.AddObserver(AwakeEventType.WASH_AWAKEN_SKILL_RESULT, OnWashAwakenSkillResult);
        mModel.AddObserver(AwakeEventType.DRESS_AWAKEN_ITEM_RESULT, OnDressAwakenItemResult);
        mModel.AddObserver(AwakeEventType.HERO_AWAKEN_RESULT, OnHeroAwakenResult);
        mModel.AddObserver(AwakeEventType.REPLACE_AWAKEN_SKILL_RESULT, OnReplaceAwakenSkillResult);
        mModel.AddObserver(AwakeEventType.ON_CLOSE_STORE, OnCloseStoreResult);
        mModel.AddObserver(AwakeEventType.ON_OPEN_AWAKEN_SKILL_WASH, OnOpenAwakenSkillWashResult);



        GameObject AwakeCanvas = UnityHelper.GetObject(transform, "AwakeCanvas");
        mAwakeCanvas = ScriptManager.AddScript(AwakeCanvas, "AwakeCanvas");
        // Each child canvas is shifted down by half the real screen height, so a RealHeight of
        // 1136 puts it at y = -568. Every child but the main canvas starts hidden.
        mAwakeCanvas.transform.localPosition = new Vector3(0.0f, -Config.RealHeight / 2.0f);
        mAwakeCanvas.onTrigger = OnAwakeCanvas;



        GameObject AwakeSkillRandomCanvas = UnityHelper.GetObject(transform, "AwakeSkillRandomCanvas");
        mAwakeSkillRandomCanvas = ScriptManager.AddScript(AwakeSkillRandomCanvas, "AwakeSkillRandomCanvas");
        mAwakeSkillRandomCanvas.transform.localPosition = new Vector3(0.0f, -Config.RealHeight / 2.0f);
        mAwakeSkillRandomCanvas.onTrigger = OnAwakeSkillRandomCanvas;
        mAwakeSkillRandomCanvas.gameObject.SetActive(false);


        GameObject AwakeSkillChooseCanvas = UnityHelper.GetObject(transform, "AwakeSkillChooseCanvas");
        mAwakeSkillChooseCanvas = ScriptManager.AddScript(AwakeSkillChooseCanvas, "AwakeSkillChooseCanvas");
        mAwakeSkillChooseCanvas.transform.localPosition = new Vector3(0.0f, -Config.RealHeight / 2.0f);
        // The choose canvas reports through the same handler as the random canvas, so both panels
        // raise the same skill event types.
        mAwakeSkillChooseCanvas.onTrigger = OnAwakeSkillRandomCanvas;
        mAwakeSkillChooseCanvas.gameObject.SetActive(false);


        GameObject AwakeBagCanvas = UnityHelper.GetObject(transform, "BagCanvas");
        // The scene object is named BagCanvas, but the script attached to it is
        // AwakeEquipBagCanvas, which shows either a hero picker or the equipment bag.
        mAwakeBagCanvas = ScriptManager.AddScript(AwakeBagCanvas, "AwakeEquipBagCanvas");
        mAwakeBagCanvas.transform.localPosition = new Vector3(0.0f, -Config.RealHeight / 2.0f);
        mAwakeBagCanvas.onTrigger = OnAwakeBagCanvas;
        mAwakeBagCanvas.gameObject.SetActive(false);


        // The skill popup gets no onTrigger and only receives data and visibility from this
        // controller.
        GameObject AwakeSkillPopup = UnityHelper.GetObject(transform, "AwakeSkillPopup");
        mAwakeSkillPopup = ScriptManager.AddScript(AwakeSkillPopup, "AwakeSkillPopup");
        mAwakeSkillPopup.transform.localPosition = new Vector3(0.0f, -Config.RealHeight / 2.0f);
        mAwakeSkillPopup.gameObject.SetActive(false);



        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Normal);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(AwakeEventType.AWAKE_HERO_INFO, OnAwakeHeroInfo);
            mModel.RemoveObserver(AwakeEventType.WASH_AWAKEN_SKILL_RESULT, OnWashAwakenSkillResult);
            mModel.RemoveObserver(AwakeEventType.DRESS_AWAKEN_ITEM_RESULT, OnDressAwakenItemResult);
            mModel.RemoveObserver(AwakeEventType.HERO_AWAKEN_RESULT, OnHeroAwakenResult);
            mModel.RemoveObserver(AwakeEventType.REPLACE_AWAKEN_SKILL_RESULT, OnReplaceAwakenSkillResult);
            mModel.RemoveObserver(AwakeEventType.ON_CLOSE_STORE, OnCloseStoreResult);
            mModel.RemoveObserver(AwakeEventType.ON_OPEN_AWAKEN_SKILL_WASH, OnOpenAwakenSkillWashResult);

            // Clearing HeroTid stops the next opening of this screen from preselecting the same
            // hero in Start.
            mModel.HeroTid = 0;
            mModel = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Applies the cached hero info again. If no hero info has arrived yet, mAHero is null and
    /// OnAwakeHeroInfo ignores it.
    /// </summary>
    private void OnCloseStoreResult(object data)
    {
        OnAwakeHeroInfo(mAHero);
    }
    private void OnOpenAwakenSkillWashResult(object data)
    {
        mAwakeSkillRandomCanvas.Call("OnOpenSkillResult", data);
    }

    /// <summary>
    /// The replace result goes to both the popup and the random canvas. If the choose canvas is
    /// open, it is swapped back to the random canvas so the user returns to the wash view.
    /// </summary>
    private void OnReplaceAwakenSkillResult(object data)
    {
        mAwakeSkillPopup.Data = data;

        mAwakeSkillPopup.gameObject.SetActive(true);
        mAwakeSkillRandomCanvas.Data = data;

        if (mAwakeSkillChooseCanvas.gameObject.activeSelf)
        {
            mAwakeSkillChooseCanvas.gameObject.SetActive(false);
            mAwakeSkillRandomCanvas.gameObject.SetActive(true);
        }
    }

    private void OnHeroAwakenResult(object data)
    {
        mAwakeCanvas.Call("PlayEffect", data);
    }

    private void OnDressAwakenItemResult(object data)
    {
        mAwakeCanvas.Call("OnClearAwakeEquip", data);
    }


    /// <summary>
    /// Callback from AwakeEquipPopup. The equip action dresses the bag item on the current hero,
    /// and the buy action sends the slot together with the current hero id in the etid field rather
    /// than the bag entry's own etid.
    /// </summary>
    private void OnAwakeEquipPopup(string type, object data)
    {
        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP_TO_AWAKE)
        {
            AwakeBagValue bagData = (AwakeBagValue)data;
            ASObject ASdata = new ASObject();
            ASdata["place"] = bagData.place;
            ASdata["etid"] = bagData.etid;
            ASdata["htid"] = mHeroTid;
            mModel.DoDressAwakenItemRequest(ASdata);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP_TO_BUY)
        {
            AwakeBagValue bagData = (AwakeBagValue)data;
            ASObject ASdata = new ASObject();
            ASdata["place"] = bagData.place;
            ASdata["etid"] = mHeroTid;
            mModel.DoBuyDressAwakenItem(ASdata);
        }
    }
    /// <summary>
    /// ON_CLICK_AWAKEN_HERO_TO_AWAKE means something different here than in OnAwakeCanvas. Coming
    /// from the bag canvas it picks a new hero, requests that hero's awaken info and closes the
    /// picker.
    /// </summary>
    private void OnAwakeBagCanvas(string type, object data)
    {
        if (type == AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE)
        {
            HeroValue value = (HeroValue)data;
            ASObject ASdata = new ASObject();
            ASdata["etid"] = value.htid;
            mModel.DoAddAwakenHeroRequest(ASdata);
            mAwakeBagCanvas.gameObject.SetActive(false);
        }


        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP_SELL)
        {
            // Selling opens the shared quantity window, and the chosen amount comes back through
            // OnSellAwakeEquip.
            BagUseWindowController.Show(data, OnSellAwakeEquip);
        }
    }

    /// <summary>
    /// Expects an ASObject with an int under num and the AwakeBagValue under data, then sends a
    /// melting request for that many items of that etid.
    /// </summary>
    private void OnSellAwakeEquip(object data)
    {
        ASObject aSo = (ASObject)data;

        int num = (int)aSo["num"];
        AwakeBagValue value = (AwakeBagValue)aSo["data"];


        ASObject ASdata = new ASObject();
        ASdata["num"] = num;
        ASdata["etid"] = value.etid;
        mModel.DoMeltingAwakenItemRequest(ASdata);
    }

    /// <summary>
    /// Handles both skill panels. Wash sends op 1 for the slot, change and choose both send a
    /// replace request with the picked skill id, and to-choose swaps from the random canvas to the
    /// choose canvas with the skill passed along.
    /// </summary>
    private void OnAwakeSkillRandomCanvas(string type, object data)
    {
        if (type == AwakeEventType.ON_CLICK_AWAKEN_SKILL_WASH)
        {
            AwakenSkillVO value = (AwakenSkillVO)data;
            ASObject ASdata = new ASObject();
            ASdata["place"] = value.place;
            ASdata["etid"] = mHeroTid;
            ASdata["op"] = 1;
            mModel.DoWashAwakenSkillRequest(ASdata);
        }

        if (type == AwakeEventType.ON_CLICK_CHANGE_AWAKEN_SKILL)
        {
            AwakenSkillVO value = (AwakenSkillVO)data;
            ASObject ASdata = new ASObject();
            ASdata["place"] = value.place;
            ASdata["etid"] = mHeroTid;
            ASdata["skid"] = value.skid;
            mModel.DoReplaceAwakenSkillRequest(ASdata);

        }

        if (type == AwakeEventType.ON_CLICK_TO_CHOOSE_AWAKEN_SKILL)
        {
            AwakenSkillVO value = (AwakenSkillVO)data;
            mAwakeSkillChooseCanvas.Data = data;
            mAwakeSkillChooseCanvas.gameObject.SetActive(true);
            mAwakeSkillRandomCanvas.gameObject.SetActive(false);
        }

        if (type == AwakeEventType.ON_CLICK_CHOOSE_AWAKEN_SKILL)
        {
            AwakenSkillVO value = (AwakenSkillVO)data;
            ASObject ASdata = new ASObject();
            ASdata["place"] = value.place;
            ASdata["etid"] = mHeroTid;
            ASdata["skid"] = value.skid;
            mModel.DoReplaceAwakenSkillRequest(ASdata);
        }
    }

    /// <summary>
    /// Wash results go only to the random canvas, where OnSkillResult shows the new rolled skill.
    /// </summary>
    private void OnWashAwakenSkillResult(object data)
    {
        mAwakeSkillRandomCanvas.Call("OnSkillResult", data);
    }

    /// <summary>
    /// Central handler for the main awaken canvas. Each if checks one event type, and at most one
    /// matches per call, so their order does not matter.
    /// </summary>
    private void OnAwakeCanvas(string type, object data)
    {
        if (type == AwakeEventType.ON_CLICK_AWAKE_BAG)
        {
            ASObject aSob = new ASObject();
            aSob["data"] = data;
            // bid selects the bag canvas mode: 15 makes AwakeEquipBagCanvas list awaken equipment,
            // and 7 makes it list eligible heroes.
            aSob["bid"] = 15;
            mAwakeBagCanvas.Data = aSob;
            mAwakeBagCanvas.gameObject.SetActive(true);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKEN_HERO)
        {
            ASObject aSo = new ASObject();
            aSo["data"] = data;
            aSo["bid"] = 7;
            mAwakeBagCanvas.Data = aSo;
            mAwakeBagCanvas.gameObject.SetActive(true);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP)
        {
            AwakeEquipPopup.Show(data, OnAwakeEquipPopup);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE)
        {
            ASObject ASdata = new ASObject();
            ASdata["etid"] = mHeroTid;
            mModel.DoHeroAwakenRequest(ASdata);
        }

        // Opening a skill slot shows the random canvas first, then sends a wash request with op 0
        // for that slot. The result comes back through ON_OPEN_AWAKEN_SKILL_WASH, while washes
        // started from the random canvas send op 1.
        if (type == AwakeEventType.ON_CLICK_AWAKEN_SKILL)
        {
            mAwakeSkillRandomCanvas.Data = data;
            mAwakeSkillRandomCanvas.gameObject.SetActive(true);
            AwakenSkillVO value = (AwakenSkillVO)data;
            ASObject ASdata = new ASObject();
            ASdata["place"] = value.place;
            ASdata["etid"] = mHeroTid;
            ASdata["op"] = 0;
            mModel.DoWashAwakenSkillRequest(ASdata);
        }

        if (type == AwakeEventType.AWAKE_HERO_INFO)
        {
            OnAwakeHeroInfo(data);
        }

        if (type == AwakeEventType.HERO_AWAKEN_CLEAR)
        {
            mAwakeSkillPopup.gameObject.SetActive(true);
            mAwakeSkillPopup.Data = data;
        }


        // The store dialog is loaded from another module and added under this screen's object.
        // OnCloseStoreResult later reapplies the cached hero info.
        if (type == AwakeEventType.ON_CLICK_STORE)
        {
            GameObject dialog = LoadAtModule("GroupWarStore", "GroupWar");
            NGUITools.AddChild(gameObject, dialog);
        }
    }

    /// <summary>
    /// Null data is ignored. Otherwise the AwakeVO updates the main canvas, sets the hero id used
    /// by later requests, is cached for store close, and pushes the hero's info into the global
    /// model.
    /// </summary>
    private void OnAwakeHeroInfo(object data)
    {
        if (data != null)
        {
            AwakeVO aSo = (AwakeVO)data;
            mAwakeCanvas.Data = aSo;

            mHeroTid = aSo.heroinfo.htid;

            mAHero = data;

            GlobalModel gModel = ModelManager.GetModel<GlobalModel>();
            gModel.UpdateHero(aSo.heroinfo);
        }
    }

}
