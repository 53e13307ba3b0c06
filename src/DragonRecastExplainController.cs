/*
 * Recast help panel. Start fills its label with a fixed six-point rules text. The close button
 * plays the button sound and hides the panel until DragonRecastController's explain button shows
 * it again.
 */
using UnityEngine;

/// <summary>
/// 神龍重鑄說明控制器。
/// </summary>
public class DragonRecastExplainController : Controller
{
    private UIButton mBtnClose;
    private UILabel mLblDesc;
	
	protected override void Start()
	{
		base.Start();

        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");

        mLblDesc.text = "1.點選“+”進入重鑄物選擇介面，每次只可選擇1個英雄、裝備或寶物進行重鑄。\n" +
            "2.只可重鑄紫色品質和橙色品質的英雄，英雄強化等級必須達到2級以上，重鑄後返還強化消耗的銀幣與經驗、進階的消耗物品（不返還進階消耗的銀幣），英雄恢復為1級，進階等級為0階。\n" +
            "3.只可重鑄紫色品質和橙色品質的裝備，裝備強化等級必須達到2級以上，重鑄後返還所有強化消耗（不返還洗練消耗的銀幣），裝備恢復為1級及無洗練附加屬性。\n" +
            "4.只可重鑄紫色品質和橙色品質的寶物，重鑄後返還所有強化消耗，包括寶物強化經驗和精煉寶物消耗的寶物及銀幣，寶物恢復恢復為0級及還原精煉屬性。\n" +
            "5.每次重鑄需要消耗一定量的元寶。\n" +
            "6.分解鑄造過的5星裝備，將返還此裝備的鑄造材料、消耗銀幣以及功勳。";

        mLblDesc.MakePixelPerfect();
    }

    void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        // This only deactivates the panel; the text set in Start stays for the next opening.
        gameObject.SetActive(false);
    }
}
