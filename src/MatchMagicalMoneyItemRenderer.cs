/*
 * Renders one betting option. Start finds the amount label, bonus label and selection sprite, and
 * clicks are sent to the owner as "checkSelect" with the item's data. CommitData casts mData to
 * MagicBattleSupport and shows its num, its bonus with a text suffix, and the selection mark when
 * select is 1.
 */
using UnityEngine;

public class MatchMagicalMoneyItemRenderer : UIItemRenderer
{
    private UILabel mLabelMoney;
    private UILabel mLabelBack;
    private UISprite mImgSelect;

    protected override void Start()
    {
      UnityEngine.Transform Bet=UnityHelper.Get<UnityEngine.Transform>(transform, "Bet");
        // The amount label sits under the "Bet" child, while the bonus label and the selection
        // sprite are direct children of this item.
        mLabelMoney = UnityHelper.Get<UILabel>(Bet, "LabelMoney");
        mLabelBack = UnityHelper.Get<UILabel>(transform, "LabelBack");
        mImgSelect = UnityHelper.Get<UISprite>(transform, "ImgSelect");
        UIEventListener.Get(gameObject).onClick = OnChickSelect;
        base.Start();
    }

    private void OnChickSelect(GameObject go)
    { 
        eventHandler("checkSelect", mData);
    }

    protected override void CommitData()
    {
        MagicBattleSupport magicBattleSupport = (MagicBattleSupport)mData;

        mLabelMoney.text = magicBattleSupport.num.ToString();
        mLabelMoney.MakePixelPerfect();
        mLabelBack.text = magicBattleSupport.bonus+ "元寶分紅";
        mLabelBack.MakePixelPerfect();

        // Any select value other than 1, including 0, hides the selection mark.
        if (magicBattleSupport.select == 1)
        {
            mImgSelect.gameObject.SetActive(true);
        }
        else
        { 
            mImgSelect.gameObject.SetActive(false);
        }
    }
}
