/*
 * Static help panel: Start fills its description label with a fixed rules text, and the close
 * button plays the button sound and hides the panel.
 */
using UnityEngine;

public class AwakeExplainCanvas : UIScriptBehaviour
{

    private UIButton mBtnClose;
    private UILabel mLblDesc;

    protected override void Start()
    {
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");
        mLblDesc.text = "1.幫派戰在每天20:00舉行。\n" +
                         "2.報名時間：當天的00:00-20:00\n" +
                         "3.只要參加幫派戰，即可獲得一份參與獎勵。\n" +
                         "3. 幫派戰參加幫派必須多於2個，否則當天的幫派戰取消。\n" +
                         "4.幫派戰將以隨機2人一組的方式進行匹配，匹配至同組的雙方進行對抗。\n" +
                         "5.同組對抗中，獲勝的一方可為自己的幫派贏取1點積分並進入下一輪匹配，而失敗的一方將退出本場幫派戰。\n" +
                         "6..幫派戰過程中，勝者在上一場戰鬥中損失的血量不會恢復。\n" +
                         "7.當場只剩下1個幫派的玩家時，幫派戰結束並開始統計各個幫派的累計積分，積分最高的幫派獲勝。\n" +
                         "8.如果出現相同積分的幫派，則優先排名先達到最高積分的幫派。";
        mLblDesc.MakePixelPerfect();
        base.Start();
    }

    private void OnClickClose()
    {
        // Closing hides the object instead of destroying it, so the panel can be shown again
        // without rebuilding it.
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }
}
