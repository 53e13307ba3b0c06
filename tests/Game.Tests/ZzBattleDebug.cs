using System.IO;
using Xunit;
[Collection("Engine")]
public class ZzBattleDebug
{
	[Fact]
	public void Dbg()
	{
		var w = new StringWriter();
		try {
		using (Play play = Play.ToCity("Replies/hangup.json", "Replies/battle-playback.json", "Replies/tutorial.json"))
		{
			play.WaitFor(() => play.Find("City/AnchorHangUp/Foreground/Top/Title/Label").GetComponent<UILabel>().text == "第1關", "stage");
			string G = "City/AnchorModule/Guide";
			play.Do("click " + G); play.Do("click " + G); play.Do("click " + G);
			play.Do("click City/AnchorHangUp/Foreground/Bottom/StartBoss");
			int last=0; for (int f = 0; f < 400; f++) { play.Do("wait 0.02"); int st=ModelManager.GetModel<GuideModel>().Step; bool bcv=play.Find(G).GetComponent<UnityEngine.BoxCollider>().enabled; if (st!=last||f%50==0) System.Console.WriteLine("FRAME " + f + " step=" + st + " bc=" + bcv); last=st; if (st==10009) System.Console.WriteLine("F " + f + " bc=" + bcv); if (f==399) break; } for (int i = 0; i < 1; i++) { play.Do("wait 0.5"); w.WriteLine("---- " + i + " step=" + ModelManager.GetModel<GuideModel>().Step + " bc=" + play.Find(G).GetComponent<UnityEngine.BoxCollider>().enabled); w.WriteLine(play.Show(G + "/Talker")); w.WriteLine(play.Show("Battle/Foreground/Top/Reward/Round")); if (play.Find(G + "/Talker").activeInHierarchy) { w.WriteLine("click=" + play.Do("click " + G)); foreach (var bc in play.Find(G).GetComponents<UnityEngine.BoxCollider>()) w.WriteLine("bc " + bc.enabled); } }
			w.WriteLine(string.Join("\n", play.Requests));
		}
		} finally { File.WriteAllText("/tmp/battle/dbg.txt", w.ToString()); }
	}
}
