/*
 * Shows a quantity dialog for exchanging one explore-shop entry. CommitData fills in the name and
 * sets the upper limit mMax from the entry's price and the player's funds. The step buttons and
 * typed text change the count, and Confirm sends the entry id and count to ExploreModel.DoExchange
 * before hiding the dialog. OnChange keeps the count between 1 and mMax whenever the input reports
 * a change. Start must run before data is committed so that the label and input references exist.
 */
using UnityEngine;

public class UIExploreExchange : UIScriptBehaviour
{
    private UILabel mName;
    private UIInput mInput;
    /// <summary>
    /// Upper limit for the count. CommitData keeps it between 1 and 10, and leaves the previous
    /// value in place when no price is found.
    /// </summary>
    private int mMax;
    private ExploreModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ExploreModel>();

        mName = UnityHelper.GetLabel(transform, "Form/Name");
        mInput = UnityHelper.Get<UIInput>(transform, "Form/Input");

        UIButton reduce = UnityHelper.GetButton(transform, "Form/Reduce");
        UIButton reduce10 = UnityHelper.GetButton(transform, "Form/Reduce10");
        UIButton increase = UnityHelper.GetButton(transform, "Form/Increase");
        UIButton increase10 = UnityHelper.GetButton(transform, "Form/Increase10");

        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
        UIButton cancel = UnityHelper.GetButton(transform, "Cancel");
        UIButton close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(mInput.onChange, OnChange);
        EventDelegate.Add(reduce.onClick, OnReduce);
        EventDelegate.Add(reduce10.onClick, OnReduce10);
        EventDelegate.Add(increase.onClick, OnIncrease);
        EventDelegate.Add(increase10.onClick, OnIncrease10);

        EventDelegate.Add(confirm.onClick, OnConfirm);
        EventDelegate.Add(cancel.onClick, OnCancel);
        EventDelegate.Add(close.onClick, OnClose);

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreShopValue item = mData as ExploreShopValue;
        if (item != null)
        {
            if (item.xml.purchase_type == 1) // 直購
            {
                mName.text = item.xml.name;
                mInput.value = "1";

                if(item.xml.exchange_cost != 0)
                {
                    // 計算最多可以購買的數量
                    DirectValue direct = ModelManager.GetModel<GlobalModel>().GetDirectByID(12094);
                    if (direct != null)
                    {
                        // Whole-number division, then clamped to 1..10: with 35 held and a cost of
                        // 10 this gives 3, with 5 held it gives 1, and with 200 held it gives 10.
                        mMax = Mathf.Min(Mathf.Max(direct.num / item.xml.exchange_cost, 1), 10);
                    }
                }
                else
                {
                    // When exchange_cost is 0, the price comes from exchange_costyb against the
                    // user's gold, clamped the same way.
                    mMax = Mathf.Min(Mathf.Max(GlobalModel.GetUser().gold / item.xml.exchange_costyb,1), 10);
                }
            
            }
            else
            {
                if (item.stone != null)
                {
                    XmlFushi xml = XmlModel.Get<XmlFushi>(item.stone.item_id);
                    mName.text = xml.name;

                    // exchange_costsj holds '|'-separated entries. In each entry the first comma
                    // field is a quality and the later fields are prices indexed by the stone's
                    // wash_add count, so "3,100,200,300" with a quality-3 stone that has two
                    // wash_add entries gives need 200.
                    string[] array = item.xml.exchange_costsj.Split('|');
                    for (int i = 0; i < array.Length; i++)
                    {
                        string[] cost = array[i].Split(',');
                        // Only the first entry matching the stone's quality is used. With no
                        // match, the input and mMax keep their previous values.
                        if (int.Parse(cost[0]) == xml.quality)
                        {
                            int need = int.Parse(cost[item.stone.wash_add.Length]);
                            mInput.value = "1";

                            mMax = Mathf.Min(Mathf.Max(GlobalModel.GetUser().gold / need, 1), 10);
                            break;
                        }
                    }
                }
            }
        }
    }

    private void OnChange()
    {
        int count = 0;
        // Unparseable text leaves count at 0, which the clamp below turns into 1. With mMax 10,
        // typing 15 becomes "10".
        int.TryParse(mInput.value, out count);
        mInput.value = Mathf.Max(Mathf.Min(count, mMax), 1).ToString();
    }

    private void OnReduce()
    {
        // The step buttons write the new value without a range check. The clamp to 1..mMax comes
        // from OnChange when the input raises its change event.
        int count = int.Parse(mInput.value) - 1;
        mInput.value = count.ToString();
    }

    private void OnReduce10()
    {
        int count = int.Parse(mInput.value) - 10;
        mInput.value = count.ToString();
    }

    private void OnIncrease()
    {
        int count = int.Parse(mInput.value) + 1;
        mInput.value = count.ToString();
    }

    private void OnIncrease10()
    {
        int count = int.Parse(mInput.value) + 10;
        mInput.value = count.ToString();
    }

    private void OnConfirm()
    {
        ExploreShopValue item = mData as ExploreShopValue;
        // The count is read back from the input text, so it is whatever OnChange last left there.
        int count = int.Parse(mInput.value);

        mModel.DoExchange(item.xml.id, count);
        OnClose();
    }

    private void OnCancel()
    {
        OnClose();
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }
}
