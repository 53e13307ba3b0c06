/*
 * Tests two framework pieces without any reply files: the observer registry on Model and the way
 * UIListContent binds rows to a ListCollection. The list test builds a minimal scroll view by hand
 * and steps frames with EngineLoop. TestRow counts its data commits and forwards clicks through
 * the renderer's event handler.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FrameworkTests
{
	/// <summary>
	/// Checks order, one-shot removal, removal during a notify, and Destroy.
	/// </summary>
	[Fact]
	public void ObserversRunByNameOnceObserversOnceAndRemovalDuringANotifyIsSafe()
	{
		Model model = new Model();
		List<string> log = new List<string>();
		// Declared first as null so the lambda can refer to itself when it removes itself.
		NotificationObserver first = null;
		NotificationObserver second = data => log.Add("second " + data);
		first = data =>
		{
			log.Add("first " + data);
			// Removing itself and a later observer while the notify runs.
			model.RemoveObserver("Update", first);
			model.RemoveObserver("Update", second);
		};
		model.AddObserver("Update", first);
		model.AddObserver("Update", second);
		model.AddObserver("Other", data => log.Add("other"));
		model.AddOnceObserver("Update", data => log.Add("once " + data));
		model.AddOnceObserver("Update", data => log.Add("once too"));

		Assert.True(model.HasObserver("Update"));
		Assert.True(model.HasOnceObserver("Update"));
		model.NotifyAnObserver("Update", 1);
		model.NotifyAnObserver("Update", 2);
		// second never runs, not even for 1, because first removes it during the same notify; each
		// once observer runs only on the first notify.
		Assert.Equal(new[] { "first 1", "once 1", "once too" }, log);
		Assert.False(model.HasObserver("Update"));
		Assert.False(model.HasOnceObserver("Update"));

		model.AddOnceObserver("Done", data => log.Add("done"));
		model.RemoveOnceObserver("Done");
		model.NotifyAnObserver("Done");
		model.Destroy();
		model.NotifyAnObserver("Other");
		// The count stays 3: the removed once observer and the notify after Destroy add nothing.
		Assert.Equal(3, log.Count);
	}

	[Fact]
	public void ListContentRowsFollowTheCollection()
	{
		// Resets the engine loop so no frames or objects from earlier tests interfere.
		EngineLoop.Reset();
		GameObject scroll = new GameObject("ScrollView", typeof(UIPanel));
		scroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		GameObject listObject = new GameObject("ListContent");
		listObject.transform.parent = scroll.transform;
		UIListContent content = listObject.AddComponent<UIListContent>();
		// Row height of 50, so row i sits at y = -50 * i.
		content.itemSize = 50;
		GameObject prefab = new GameObject("Row", typeof(TestRow));
		// The prefab is inactive, and rows are counted through the components found under the
		// content object.
		prefab.SetActive(false);

		List<string> clicked = new List<string>();
		ListCollection list = new ListCollection(new[] { "b", "a", "c" });
		content.ItemRenderer = prefab;
		content.eventHandler = (type, data) => clicked.Add(type + " " + data);
		content.DataProvider = list;
		// Two frames pass before the rows are built.
		EngineLoop.Frame(0.02f);
		EngineLoop.Frame(0.02f);
		Assert.Equal(new[] { "b", "a", "c" }, Shown(content));
		Assert.Equal(-50f, content.GetComponentsInChildren<TestRow>()[1].transform.localPosition.y);

		// Screens add and remove rows, sort with a compare function and redraw an item in place.
		list.Add("d");
		list.Remove("a");
		// An ordinal sort turns b, c, d (after adding d and removing a) into that order.
		list.Sort(new ListCollection.CompareFunc((x, y) => string.CompareOrdinal((string)x, (string)y)));
		Assert.Equal(new[] { "b", "c", "d" }, Shown(content));
		TestRow rowC = content.GetComponentsInChildren<TestRow>()[1];
		int commits = rowC.commits;
		list.UpdateItem("c");
		// UpdateItem redraws only the row holding "c", one more commit.
		Assert.Equal(commits + 1, rowC.commits);

		// A filtered view is a new collection built from the matching items.
		content.DataProvider = new ListCollection(new List<string> { "d" });
		content.GetComponentsInChildren<TestRow>()[0].Click();
		Assert.Equal(new[] { "d" }, Shown(content));
		// The handler receives the event type and the row's data, giving "click d".
		Assert.Equal(new[] { "click d" }, clicked);
	}

	/// <summary>
	/// Collects each row's Data in child order, which follows the collection order.
	/// </summary>
	static List<object> Shown(UIListContent content)
	{
		List<object> shown = new List<object>();
		foreach (TestRow row in content.GetComponentsInChildren<TestRow>())
		{
			shown.Add(row.Data);
		}
		return shown;
	}

	public class TestRow : UIItemRenderer
	{
		public int commits;

		protected override void CommitData()
		{
			commits++;
		}

		public void Click()
		{
			// Raises the renderer's event handler with the row's own data, as a real row would.
			eventHandler("click", mData);
		}
	}
}
