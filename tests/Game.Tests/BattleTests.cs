using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs of issue 15: the battle scene, the idle battle in the city, the orphan battle modes and the new-player guide.
/// </summary>
[Collection("Engine")]
public class BattleTests
{
	private const string BATTLE = "Battle";
	private const string HANG_UP = "City/AnchorHangUp/Foreground/";

	private static UIBattleHalfBodyRender Card(Play play, string name)
	{
		// Card names read vertically, one character a line.
		return play.Find(BATTLE).GetComponentsInChildren<UIBattleHalfBodyRender>().FirstOrDefault(c => c.nickname.text.Replace("\n", "") == name);
	}

	// The stage list (42,1) comes after the city's other replies.
	private static void WaitForStage(Play play)
	{
		play.WaitFor(() => play.Find(HANG_UP + "Top/Title/Label").GetComponent<UILabel>().text == "第1關", "the idle-battle stage");
	}

	[Fact]
	public void BattlePlaybackReplaysTheStageBossFightAndShowsTheResult()
	{
		using (Play play = Play.ToCity("Replies/hangup.json", "Replies/battle-playback.json"))
		{
			WaitForStage(play);
			play.Do("click " + HANG_UP + "Bottom/StartBoss");
			play.WaitFor(() => play.Find(BATTLE) != null, "the battle scene");
			Assert.Contains(play.Requests, r => r.StartsWith("42-2"));
			play.Do("wait 0.2");
			Assert.Equal(4, play.Find(BATTLE).GetComponentsInChildren<UIBattleHalfBodyRender>().Length);

			// The three rounds: both bandits fall, the first card (named after its player) keeps 800 of 1000 HP.
			play.WaitFor(() => play.Find(BATTLE + "/HandUpBattleNormalFinish(Clone)") != null, "the result banner");
			play.Do("wait 0.2");
			Assert.Equal("回合:   3/30", play.Find(BATTLE + "/Foreground/Top/Reward/Round").GetComponent<UILabel>().text);
			Assert.All(play.Find(BATTLE + "/Battleground/Scene/Enemy").GetComponentsInChildren<UIBattleHalfBodyRender>(), c => Assert.True(c.Dead));
			Assert.Equal(0.8f, Card(play, "Tester").hpProgressBar.value, 2);
			Assert.False(Card(play, "張飛").Dead);
			Assert.Contains("銀兩 +800", play.Show(BATTLE));

			// The stage list was asked for again with the fight; the banner confirms by itself and the fight ends.
			Assert.Contains(play.Requests.SkipWhile(r => !r.StartsWith("42-2")), r => r.StartsWith("42-1"));
			play.Do("wait 3");
			Assert.Null(play.Find(BATTLE));
			Assert.Equal(BattleType.None, ModelManager.GetModel<BattleModel>().Type);
		}
	}

	[Fact]
	public void HangUpShowsTheStageAndFastHangUpRewardsOnceThenRefusesAtTheLimit()
	{
		using (Play play = Play.ToCity("Replies/hangup.json"))
		{
			WaitForStage(play);
			Assert.Equal("2/5", play.Find(HANG_UP + "Center/Progress/Label").GetComponent<UILabel>().text);
			Assert.Equal("下次遇敵：600s", play.Find(HANG_UP + "Top/NextTime/Label").GetComponent<UILabel>().text);
			play.Do("wait 2");
			Assert.StartsWith("下次遇敵：59", play.Find(HANG_UP + "Top/NextTime/Label").GetComponent<UILabel>().text);

			play.Do("click " + HANG_UP + "Bottom/FastHangUp");
			play.Do("click HandUpFastHangUpPopup(Clone)/Bottom/Confirm");
			play.WaitFor(() => play.Find("HangUpFastRewardPopup(Clone)") != null, "the fast hang-up report");
			Assert.Contains(play.Requests, r => r.StartsWith("42-4"));
			play.Do("wait 0.2");
			// The two silver entries are merged: two rewards.
			Assert.Equal(2, play.Find("HangUpFastRewardPopup(Clone)").GetComponentsInChildren<UIGoodsItemRenderer>().Length);
			play.Do("click HangUpFastRewardPopup(Clone)/Popup/Confirm");

			// VIP 0 has one fast hang-up a day: the second is refused before any request.
			play.Do("click " + HANG_UP + "Bottom/FastHangUp");
			play.Do("click HandUpFastHangUpPopup(Clone)/Bottom/Confirm");
			play.Do("wait 1");
			Assert.Single(play.Requests, r => r.StartsWith("42-4"));
			Assert.Contains("快速掛機次數已達上限", play.Show());
		}
	}

	[Fact]
	public void OrphanBattlesPlayAPeachGardenFightAndReportARefusedDiaodaFight()
	{
		using (Play play = Play.ToCity("Replies/orphan-battles.json"))
		{
			BattleModel model = ModelManager.GetModel<BattleModel>();
			model.StartBattle(new BattlePeentoValue { region_id = 1, page_id = 2, page_pos = 3 });
			play.WaitFor(() => play.Find(BATTLE + "/BattlePeentoFinish(Clone)") != null, "the peach-garden result");
			play.Do("wait 0.2");
			Assert.Contains(play.Requests, r => r.StartsWith("30-2") && r.Contains("\"page_pos\":3"));
			Assert.All(play.Find(BATTLE + "/Battleground/Scene/Enemy").GetComponentsInChildren<UIBattleHalfBodyRender>(), c => Assert.True(c.Dead));
			Assert.True(play.Find(BATTLE + "/BattlePeentoFinish(Clone)/Background/Light").activeInHierarchy);
			play.Do("click " + BATTLE + "/BattlePeentoFinish(Clone)/Button/Confirm");
			play.Do("wait 1");
			Assert.Null(play.Find(BATTLE));

			model.StartDiaodaBattle();
			play.Do("wait 1");
			Assert.Contains(play.Requests, r => r.StartsWith("18-4"));
			Assert.Contains("今日挑戰次數已用完", play.Show());
			Assert.Null(play.Find(BATTLE));
			Assert.Equal(BattleType.None, model.Type);
		}
	}

	[Fact]
	public void TutorialTeachesTheStageBossFightAndSavesItsStep()
	{
		using (Play play = Play.ToCity("Replies/hangup.json", "Replies/battle-playback.json", "Replies/tutorial.json"))
		{
			const string GUIDE = "City/AnchorModule/Guide";
			string talker = GUIDE + "/Talker/Description";
			WaitForStage(play);
			Assert.Contains("主公，前方有山賊出沒！", play.Find(talker).GetComponent<UILabel>().text);
			play.Do("click " + GUIDE);
			Assert.Contains("這裡是掛機戰場，會自動為你戰鬥。", play.Find(talker).GetComponent<UILabel>().text);
			Assert.True(play.Find(HANG_UP + "Mask").activeSelf);
			play.Do("click " + GUIDE);
			play.Do("click " + GUIDE);
			// The boss button is pointed at; pressing it starts the fight and saves step 1005.
			Assert.True(play.Find(GUIDE + "/Arrow").activeSelf);
			play.Do("click " + HANG_UP + "Bottom/StartBoss");
			play.WaitFor(() => play.Find(talker) != null && play.Find(talker).GetComponent<UILabel>().text.Contains("哪裡來的小子，敢闖我的山寨！"), "the bandit's line");
			Assert.Contains(play.Requests, r => r.StartsWith("1-4") && r.Contains("\"step_id\":1005"));
			play.Do("click " + GUIDE);
			play.WaitFor(() => play.Find(talker).activeInHierarchy && play.Find(talker).GetComponent<UILabel>().text.Contains("大獲全勝！去商城招募更多武將吧。"), "the victory line");
			Assert.Null(play.Find(BATTLE));
			play.Do("click " + GUIDE);
			// Next: the shop button is pointed at.
			Assert.True(play.Find(GUIDE + "/Arrow").activeSelf);
		}
	}
}
