/*
 * Client-side state for the secret store. It talks to the socket layer on message group 22: 5
 * opens the store, 6 buys an item and 7 refreshes. Replies to these come back to callbacks
 * registered in the constructor. A successful open stores the parsed SecretStoreValue and notifies
 * observers. A buy or refresh success sends a new open request, so the view is redrawn from the
 * fresh store state.
 */
using System.Collections.Generic;

public class SecretStoreModel : Model
{
    SocketManager mSocketManager;
    ListCollection mSecretStoreItemCollection;
    public SecretStoreValue secretStoreValue;
    public SecretStoreItemValue selectedItem;

    public SecretStoreModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // Each push in Do* uses the same (22, n) pair as one of these registrations, which pairs
        // every request with its reply handler.
        mSocketManager.RegisterCallback(22, 5, OnOpenSecretStoreCallback, true);
        mSocketManager.RegisterCallback(22, 6, OnBuySecretStoreItemCallback, true);
        mSocketManager.RegisterCallback(22, 7, OnRefreshSecretStoreItemCallback, true);
    }

    void OnOpenSecretStoreCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            secretStoreValue = ObjectHelper.Get<SecretStoreValue>(response);
            NotifyAnObserver("open_secret_store_succeed", null);
        }
    }

    void OnBuySecretStoreItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // Marks the entry chosen through UpdateSelected as owned, so its buy button turns off
            // once the collection is rebound.
            if (selectedItem != null)
            {
                selectedItem.has = 1;
                mSecretStoreItemCollection.UpdateItem(selectedItem);
            }

            // The state is fetched again, so the open callback's notification is what redraws the
            // screen.
            DoOpenSecretStore();
            LabelAlert.Show("兌換成功!", null);
            NotifyAnObserver("buy_secret_store_item_succeed", null);
        }
    }

    void OnRefreshSecretStoreItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            DoOpenSecretStore();
            LabelAlert.Show("重新整理成功!", null);
        }
    }

    /// <summary>
    /// Builds a fresh collection on every call and clears the previous one. The shopList entries
    /// are changed in place. Returns null until an open reply has arrived.
    /// </summary>
    public ListCollection GetStoreItemListCollection()
    {
        if (secretStoreValue == null)
        {
            return null;
        }

        if (mSecretStoreItemCollection != null)
        {
            mSecretStoreItemCollection.Clear();
            mSecretStoreItemCollection = null;
        }

        List<SecretStoreItemValue> tmpList = secretStoreValue.shopList;

        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        mSecretStoreItemCollection = new ListCollection();
        for (int i = 0; i < tmpList.Count; i++)
        {
            int flag = 0;
            // For bid 7 the id is looked up as a hero, and for bid 8 as a hero shard, through the
            // hero it composes. IsPartnerOrLineup gives 1 for a hero in the lineup and 2 for a
            // partner. Any other result sets neither flag.
            if (tmpList[i].bid == 7)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(tmpList[i].id);
                flag = global.IsPartnerOrLineup(hero.id);
            }
            else if (tmpList[i].bid == 8)
            {
                XmlHerosDebris debris = XmlModel.Get<XmlHerosDebris>(tmpList[i].id);
                flag = global.IsPartnerOrLineup(debris.compose_hero_id);
            }
            tmpList[i].isOnline = (flag == 1);
            tmpList[i].isPartner = (flag == 2);

            mSecretStoreItemCollection.Add(tmpList[i]);
        }
        return mSecretStoreItemCollection;
    }

    public void DoOpenSecretStore()
    {
        mSocketManager.PushMessage(22, 5, null);
    }

    public void UpdateSelected(SecretStoreItemValue value)
    {
        if (selectedItem != value)
        {
            selectedItem = value;
        }
    }

    public void DoBuySecretStoreItem(int sid, int id)
    {
        ASObject request = new ASObject();
        request["sid"] = sid;
        request["id"] = id;
        mSocketManager.PushMessage(22, 6, request);
    }

    public void DoRefreshSecretStore(int from = 0)
    {
        ASObject request = new ASObject();
        request["from"] = from;
        mSocketManager.PushMessage(22, 7, request);
    }
}
