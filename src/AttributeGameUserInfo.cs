/*
 * Opponent panel for a battle route. Given an AttributeGameBattleInfoVO, it shows level, nickname,
 * family name, power, the stage rule and score, and rebuilds one hero icon for each heroId.
 * Confirm reports ON_CLICK_ATTRIBUTE_FIGHT with the current data; Cancel and Close only hide the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttributeGameUserInfo : UIScriptBehaviour
{
    private GameObject mPanel;

    private UILabel mNickname;

    private UILabel mAbility;

    private UILabel mFightLabel;

    private UILabel mLblDesc;

    private UILabel mLblScore;

    private UIButton mFightButton;

    private UIGrid mGrid;

    /// <summary>
    /// Hero icon objects made by the last CommitData. The next commit destroys and replaces them.
    /// </summary>
    private List<GameObject> mGame;
    /// <summary>
    /// 初始化操作
    /// </summary>
    protected override void Start()
    {
        this.mPanel = UnityHelper.GetObject(this.transform, "Panel");
        this.mNickname = UnityHelper.GetLabel(mPanel, "Nickname");
        this.mNickname.text = string.Empty;
        this.mNickname.MakePixelPerfect();
        this.mAbility = UnityHelper.GetLabel(mPanel, "Ability");
        this.mAbility.text = string.Empty;
        this.mAbility.MakePixelPerfect();
        this.mFightLabel = UnityHelper.GetLabel(mPanel, "Confirm/Label");
        this.mFightLabel.text = "挑戰";
        this.mFightLabel.MakePixelPerfect();
        this.mLblDesc = UnityHelper.GetLabel(mPanel, "LabelDesc");
        this.mLblDesc.text = string.Empty;
        this.mLblDesc.MakePixelPerfect();
        this.mLblScore = UnityHelper.GetLabel(mPanel, "LabeScore");
        this.mLblScore.text = string.Empty;
        this.mLblScore.MakePixelPerfect();
        this.mGrid = UnityHelper.Get<UIGrid>(mPanel, "Grid");
        this.mGame = new List<GameObject>();
        this.mFightButton = UnityHelper.GetButton(this.mPanel,"Confirm");
        EventDelegate.Add(this.mFightButton.onClick, this.OnClickFight);
        var cancle = UnityHelper.GetButton(mPanel, "Cancel");
        EventDelegate.Add(cancle.onClick, this.OnClickCancel);
        base.Start();
    }

    private void OnClickFight()
    {
        this.onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_FIGHT, this.mData);
    }

    private void OnClickCancel()
    {
        this.gameObject.SetActive(false);
    }

    #region C#代码中使用来关闭UI界面的方法
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
    #endregion

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            AttributeGameBattleInfoVO info = (AttributeGameBattleInfoVO)this.mData;
            // For example, level 30, nickname X and family Y give 'Lv.30
            // [ffff00]X[-][ff7100][Y][-]'. The family part is left off when family_name is empty.
            string levelStr = "Lv." + info.level;
            levelStr = levelStr + " [ffff00]" + info.nickName + "[-]";
            if (info.family_name != string.Empty)
            {
                levelStr = levelStr + "[ff7100][" + info.family_name + "][-]";
            }
            this.mNickname.text = levelStr;
            this.mNickname.MakePixelPerfect();

            this.mAbility.text = StringHelper.FormatNumber(info.power);

            // Only rules 0, 1 and 2 set the text; any other value leaves the previous text.
            if (info.rule == 0)
            {
                this.mLblDesc.text = string.Empty;
            }
            if (info.rule == 1)
            {
                this.mLblDesc.text = "本關規則：雙方隨機一名英雄屬性雙倍";
            }
            if (info.rule == 2)
            {
                this.mLblDesc.text = "本關規則：雙方位置隨機打亂";
            }
            this.mLblDesc.MakePixelPerfect();

            this.mLblScore.text = "積分：" + info.level_num;
            this.mLblScore.MakePixelPerfect();

            // Destroys the old icons before making new ones, so icons do not pile up across
            // opponents.
            for (int i = 0; i < mGame.Count; i++)
            {
                MonoBehaviour.Destroy(mGame[i].gameObject);
            }
            mGame.Clear();

            GameObject itemObj = AssetManager.LoadAtControls("GoodsItemRenderer");
            for (int i = 0; i < info.heroId.Length; i++)
            {
                GameObject obj = MonoBehaviour.Instantiate(itemObj) as GameObject;
                obj.transform.parent = this.mGrid.transform;
                obj.transform.localScale = Vector3.one;

                ResourceValue value = new ResourceValue();
                value.id = info.heroId[i];
                // Each hero becomes a resource with bid 7 and the hero id, converted by
                // ToValueByBID; the item's name label is hidden.
                value.bid = 7;
                UIGoodsItemRenderer item = obj.GetComponent<UIGoodsItemRenderer>();
                UnityHelper.GetLabel(obj, "Name").gameObject.SetActive(false);
                item.Data = value.ToValueByBID();
                mGame.Add(obj);
            }

            // Asks the grid to lay out the new children, then the panel shows itself.
            this.mGrid.repositionNow = true;
            this.gameObject.SetActive(true);
        }
    }

}
