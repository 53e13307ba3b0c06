/*
 * Drives the update manager's frame loop and the table loader directly and checks the order in
 * which callbacks fire and the rows that reach XmlModel. The first test queues timers, delayed
 * calls and an update handler on one UpdateManager and steps it by hand with fixed 0.25 s frames.
 * The second writes a zipped table bundle to a temporary folder, points Config at it and lets
 * LoadController load it while the test pumps EngineLoop frames. Both rely on shared static engine
 * state, which is reset before and after the second test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine's state is static: tests that drive it share one collection so that they do not run in parallel.
[Collection("Engine")]
public class TimerAndTableTests
{
	/// <summary>
	/// Trace at 0.25 s per frame: frame 2 (0.5 s) fires tick, then b (0.3125), a (0.375) and early
	/// 7 (0.5); frame 3 (0.75) fires forever; frame 4 (1.0) fires tick and late; frame 6 (1.5)
	/// fires forever again while tick has used up its two repeats.
	/// </summary>
	[Fact]
	public void TimersAndDelayedCallsFireInOrderAndRemovedOnesDoNot()
	{
		UpdateManager manager = new UpdateManager();
		List<string> log = new List<string>();
		VoidEventHandler cancelled = () => log.Add("cancelled");
		VoidEventHandler forever = () => log.Add("forever");
		float updated = 0;
		UpdateHandler update = deltaTime => updated += deltaTime;

		manager.DelayCall(() => log.Add("late"), 1f);
		manager.DelayCall(delegate(object arg) { log.Add("early " + arg); }, 0.5f, 7);
		// 0.375 and 0.3125 are exact binary fractions, so comparing them with sums of 0.25 has no
		// rounding at the boundary.
		manager.DelayCall(() => log.Add("a"), 0.375f);
		manager.DelayCall(() => log.Add("b"), 0.3125f);
		manager.DelayCall(cancelled, 0.25f);
		// Removed before any frame runs, so "cancelled" must never appear in the log.
		manager.RemoveDelayCall(cancelled);
		manager.AddTimerHandler(() => log.Add("tick"), 0.5f, 2);
		manager.AddTimerHandler(forever, 0.75f);
		manager.AddUpdateHandler(update);

		// Six frames of 0.25 s: timers first, then the delayed calls that are due, earliest first.
		for (int i = 0; i < 6; i++)
		{
			// Each call also passes 0.25 to the update handler, which gives the 6 × 0.25 = 1.5
			// checked below.
			manager.Update(0.25f);
		}
		Assert.Equal(new[] { "tick", "b", "a", "early 7", "forever", "tick", "late", "forever" }, log);
		Assert.Equal(1.5f, updated);

		manager.RemoveTimerHandler(forever);
		manager.RemoveUpdateHandler(update);
		// The call is queued from a thread other than the one calling Update, with 3 as its
		// argument.
		Thread worker = new Thread(() => manager.DelayCallNextFrame(arg => log.Add("next " + arg), 3));
		worker.Start();
		worker.Join();
		// Still 8 after Join, so the queued call runs on a later Update rather than on the worker
		// thread.
		Assert.Equal(8, log.Count);
		// During these four frames only "next 3" fires: tick has spent its count, forever and the
		// update handler are removed, so updated stays 1.5.
		for (int i = 0; i < 4; i++)
		{
			manager.Update(0.25f);
		}
		Assert.Equal(new[] { "tick", "b", "a", "early 7", "forever", "tick", "late", "forever", "next 3" }, log);
		Assert.Equal(1.5f, updated);
	}

	/// <summary>
	/// Checks how rows are read: rows without an id are dropped, nested rows are read, a repeated
	/// key replaces the earlier row in place, suffixed attributes fill arrays, and an unknown type
	/// or an absent table reads as empty.
	/// </summary>
	[Fact]
	public void LoadControllerParsesTheDataBundleIntoXmlModel()
	{
		string folder = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "android"));
		using (ZipArchive zip = ZipFile.Open(Path.Combine(folder, "android", "zip.ab"), ZipArchiveMode.Create))
		{
			// Each line maps an asset name to a table type; the line starting with // is a
			// comment, and "broken" names a type that is never loaded.
			Add(zip, "Config.txt", "// asset = type\nopen_conditions = XmlOpenConditions\nawake = XmlAwakeLevelUp\nbroken = NoSuchTable\n");
			Add(zip, "open_conditions.xml", "<root><data id=\"Stone\" name=\"結晶\" open_point=\"30\"/>"
				+ "<data name=\"no key\" open_point=\"1\"/><group><data id=\"Arena\" open_point=\"15\" guide_step=\"3\"/></group>"
				+ "<data id=\"Stone\" open_point=\"40\"/></root>");
			Add(zip, "awake.xml", "<root><data id=\"2\" name=\"two\" level_limit_lv1=\"10\" level_limit_lv3=\"30\" spend_resouce_lv2=\"1,2\"/></root>");
			Add(zip, "broken.xml", "<root><data id=\"1\"/></root>");
		}

		// The static loop and the singleton managers are cleared first so state left by other
		// tests cannot leak into this load.
		EngineLoop.Reset();
		ModelManager.DisposeInstance();
		SocketManager.DisposeInstance();
		Config.XmlPath = "file://" + folder;
		Config.XmlVersion = 1;
		Config.ScriptVersion = 0;
		// The child objects are created before LoadController is added, so they already exist when
		// Unity calls its Awake inside AddComponent.
		GameObject load = new GameObject("Load");
		new GameObject("ProgressBar", typeof(UIProgressBar)).transform.parent = load.transform;
		new GameObject("ProgressLabel", typeof(UILabel)).transform.parent = load.transform;
		new GameObject("Background", typeof(UITexture)).transform.parent = load.transform;
		load.AddComponent<LoadController>();

		// The bundle is read and parsed off the main thread; the tables land in XmlModel as each is parsed.
		Stopwatch clock = Stopwatch.StartNew();
		// Awake is the last table checked, so its arrival ends the wait; the 10 s cap stops a
		// failed load from hanging the run.
		while (XmlModel.GetAll<XmlAwakeLevelUp>().Count == 0 && clock.Elapsed.TotalSeconds < 10)
		{
			EngineLoop.Frame(GameHost.FrameTime);
			Thread.Sleep(10);
		}

		List<XmlOpenConditions> conditions = XmlModel.GetAll<XmlOpenConditions>();
		// The row without an id is absent, and Stone stays first even though its later duplicate
		// replaced it.
		Assert.Equal(new[] { "Stone", "Arena" }, conditions.ConvertAll(row => row.id));
		// The later row with the same key replaced the first; absent text fields read as "".
		Assert.Equal(40, XmlModel.Get<XmlOpenConditions>("Stone").open_point);
		Assert.Equal("", XmlModel.Get<XmlOpenConditions>("Stone").name);
		Assert.Equal(3, XmlModel.Get<XmlOpenConditions>("Arena").guide_step);
		Assert.Null(XmlModel.Get<XmlOpenConditions>("Fate"));

		XmlAwakeLevelUp awake = XmlModel.Get<XmlAwakeLevelUp>(2);
		Assert.Equal("two", awake.name);
		// level_limit_lv1 and level_limit_lv3 fill indexes 0 and 2; the missing lv2 reads as 0.
		Assert.Equal(new[] { 10, 0, 30 }, new[] { awake.level_limit_lv[0], awake.level_limit_lv[1], awake.level_limit_lv[2] });
		Assert.Equal("1,2", awake.spend_resouce_lv[1]);
		// The string key "2" finds the same instance as the int key 2.
		Assert.Same(awake, ModelManager.GetModel<XmlModel>().GetXmlItem<XmlAwakeLevelUp>("2"));
		Assert.Empty(ModelManager.GetModel<XmlModel>().GetXml("NoSuchTable"));
		Assert.Empty(XmlModel.GetAll<XmlVip>());

		EngineLoop.Reset();
		ModelManager.DisposeInstance();
		SocketManager.DisposeInstance();
		Directory.Delete(folder, true);
	}

	/// <summary>
	/// Writes the text as a UTF-8 zip entry so the non-ASCII name attribute survives; disposing the
	/// stream finishes the entry.
	/// </summary>
	private static void Add(ZipArchive zip, string name, string text)
	{
		using (Stream stream = zip.CreateEntry(name).Open())
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
