/*
 * Help panel for the dismantling screen: Start fills a label with fixed instructions and wires a
 * close button that hides the panel. OnClickExplain in DragonSmeltController shows it again.
 */
using UnityEngine;

public class DragonSmeltExplainController : Controller
{
    private UIButton mBtnClose;
    private UILabel mLblDesc;

    protected override void Start()
    {
        base.Start();

        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");
        mLblDesc.text = "1.分解時，點選“+”選擇想要分解的英雄、裝備。\n2.只可以分解等級為1的英雄、裝備。\n3.分解英雄可以獲得銀幣和將玉，若英雄已升級友誼或協會職位，則會返還大部分已消耗的食物和協會標記。\n4.分解裝備可以獲得銀幣和養魂木，若裝備已精煉或鍛造，則會返還大部分已消耗的裝備精煉石和鍛造材料。\n5.重鑄時，點選“+”進入選擇介面後，可以在上方切換選擇重鑄的英雄、裝備、寶物、時裝。\n6.重鑄可以將英雄、裝備、寶物、時裝重置為初始1級狀態，返還大部分已消耗的資源。其中英雄進階消耗的英雄數量會全額返還，寶物經驗會聚合成一個新的寶物經驗道具，吃掉該寶物經驗道具可以獲得該寶物全部的升級經驗。";
        mLblDesc.MakePixelPerfect();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        // Only deactivates the panel, so its label and button wiring survive for the next time it
        // is shown.
        gameObject.SetActive(false);
    }
}
