/*
 * Help panel. Start wires the close button and fills the description with fixed rule text. Closing
 * plays the button sound and deactivates the panel instead of destroying it, so the same instance
 * can be shown again.
 */
using UnityEngine;

public class DiamondBattleExplain : UIScriptBehaviour
{
	private UIButton mBtnClose;

	private UILabel mLblDesc;

	protected override void Start()
	{
		base.Start();
		this.mBtnClose = UnityHelper.Get<UIButton>(base.transform, "BtnClose");
		EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClickClose));
		this.mLblDesc = UnityHelper.GetLabel(base.transform, "Desc/LabelDesc");
		this.mLblDesc.text = "1.開服七天後，紅鑽爭奪戰會在每天的21:30-22:30開放。\n2.開服十四天後，紅鑽爭奪戰將進行跨服開啟。\n3.活動開始後，玩家可進入活動介面挖掘紅鑽。\n4.挖掘的30秒過程中可能會遭遇其他玩家的爭奪而展開戰鬥。戰鬥勝利方除了能立即獲得正在挖掘的全額紅鑽以外，還能掠奪負方正在挖掘的紅鑽的50%歸自己所有。若順利完成挖掘，也能立即收穫全額紅鑽。\n5.每日登陸紅鑽活動，均可收穫一筆由上一場紅鑽活動排名前3的玩家冠名送出的特殊參與獎勵。\n6.紅鑽可用於在紅鑽商城中兌換稀有商品，活動中戰鬥勝利數越高，可獲得額外獎勵越豐富。";
		this.mLblDesc.MakePixelPerfect();
	}

	private void OnClickClose()
	{
		AudioManager.PlayButtonSound();
		base.gameObject.SetActive(false);
	}
}
