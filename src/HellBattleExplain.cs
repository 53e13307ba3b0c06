/*
 * Shows the fixed rules text for the hell battle mode in a panel. The close button plays the
 * button sound and then hides the panel.
 */
using UnityEngine;

public class HellBattleExplain : UIScriptBehaviour
{
    private UIButton mBtnClose;
    private UILabel mLblDesc;

    protected override void Start()
    {
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, new EventDelegate.Callback(OnClickClose));

        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");
        mLblDesc.text = "1.每天00：00過後將會恢復1次挑戰次數，每次開始挑戰可獲得3次復活機會。\n\n2.闖關失敗會消耗1次復活機會，當復活機會用完後，將不能繼續闖關，可點選【重置】按鈕結束當前闖關。\n\n3.闖關中也可使用重置功能，強制結束本次挑戰，返回到入口。\n\n4.每個關卡設有三種難度，闖過越高難度能獲得越多的星星。\n\n5.總累計獲得的星星越多，每闖過五關，將能夠獲得越多的獎勵。\n\n6.每闖過三關，玩家可使用獲得的星星來兌換屬性百分比加成。\n\n7.當日最高闖關數全服排名前20位的玩家在次日0點可獲得豐厚的獎勵；而沒有進入前20名的玩家則會在明天的闖關中根據今日的累計星星數獲得相應的初始屬性加成。\n\n8.玩家達到vip4每日可購買1次挑戰次數；玩家達到vip8每日可購買2次挑戰次數。";
        mLblDesc.MakePixelPerfect();

        base.Start();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();

        // The panel is hidden rather than destroyed, so it can be shown again without being
        // rebuilt.
        gameObject.SetActive(false);
    }
}
