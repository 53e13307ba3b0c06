/*
 * Lets the player name a new family and pay for it with one of the listed currencies. Cost entries
 * arrive through Data and are applied to the buttons on the next Update. Each button is renamed to
 * its entry's type, so a click can be matched back to its cost. A click checks the name and asks
 * for confirmation; on confirmation, the chosen ctype and the name go to
 * ArmyGroupModel.OnCreateFamily. Closing passes the same data back to CloseHandler.
 */
using UnityEngine;

public class CreateArmyGroupWin : MonoBehaviour {

    public UIInput input;
    public UIButton[] buttons;
    public UIButton closeBtn;

    public UISprite[] icons;
    public UILabel[] spendLabels;

    /// <summary>
    /// Set by the Data setter and cleared by Update, so the display is rebuilt once on the next
    /// frame after new data arrives, by which time Start has wired the buttons and fetched the
    /// model.
    /// </summary>
    private bool mInvalidData;
    private object mData;
    private EventHandler mCloseHandler;
    private ArmyGroupModel mModel;

    /// <summary>
    /// 0 for gold and 1 for silver; set by the button click and read later by OnOK as the ctype
    /// parameter.
    /// </summary>
    private int mCtype = 0;
 
    void Start()
    {
        EventDelegate.Add(closeBtn.onClick, OnClose);
        for (int i = 0; i < buttons.Length; i++)
        {
            EventDelegate.Add(buttons[i].onClick, OnClickButton);
        }

        mModel = ModelManager.GetModel<ArmyGroupModel>();
    }


    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            // mData is read as an array of BuildSpendValue, and entry i drives button, icon and
            // cost label i; entry types other than gold or silver only rename the button.
            for (int i = 0; i < (mData as System.Array).Length; i++)
            {
                BuildSpendValue vo = (mData as System.Array).GetValue(i) as BuildSpendValue;
                if (i < buttons.Length)
                {
                    // Naming the button after the type is what lets OnClickButton find the
                    // matching entry through UIButton.current.
                    buttons[i].gameObject.name = vo.type;
                }
                if (i < icons.Length && i < spendLabels.Length)
                {
                    switch (vo.type)
                    {
                        case "gold":
                            buttons[i].GetComponentInChildren<UILabel>().text = "元寶創建";
                            icons[i].spriteName = "gold";
                            spendLabels[i].text = "[ffff00]" + vo.num + "[-]";
                            break;
                        case "silver":
                            buttons[i].GetComponentInChildren<UILabel>().text = "銀幣創建";
                            icons[i].spriteName = "coin_silver";
                            spendLabels[i].text = "[ffff00]" + vo.num + "[-]";
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }


    void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    void OnClickButton()
    {
        AudioManager.PlayButtonSound();
        // An empty name stops here with a prompt, before any cost is looked up.
        if (input.value == null || input.value == string.Empty)
        {
            Alert.Show("請先輸入幫派名字", string.Empty, 1u, null, null);
            return;
        }

        for (int i = 0; i < (mData as System.Array).Length; i++)
        {
            BuildSpendValue vo = (mData as System.Array).GetValue(i) as BuildSpendValue;
            if (UIButton.current.gameObject.name == vo.type)
            {
                switch (UIButton.current.gameObject.name)
                {
                    case "gold":
                        mCtype = 0;
                        Alert.Show("確實花費[ffff00]" + vo.num + "[-][ffffff]元寶[-]創建" + input.value + "幫派嗎？", "提示", 15u, null, OnOK); 
                        break;
                    case "silver":
                        mCtype = 1;
                        Alert.Show("確實花費[ffff00]" + vo.num + "[-][ffffff]銀幣[-]創建"  + input.value + "幫派嗎？", "提示", 15u, null, OnOK);
                        break;
                    default:
                        break;
                }
            }
        }
    }


    /// <summary>
    /// Callback for the confirmation alert; only a detail of 1 sends the request, and any other
    /// value leaves the window as it is.
    /// </summary>
    void OnOK(uint detail)
    {
        if (detail == 1u)
        {
            ASObject param = new ASObject();
            param["ctype"] = mCtype;
            param["family_name"] = input.value;
            mModel.OnCreateFamily(param);
        }
    }


}
