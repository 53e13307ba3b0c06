using System.Collections.Generic;

/// <summary>
/// Base of every model. Views register observers under an event name; the model notifies them
/// with a payload when its data changes or a reply arrives. A once observer is dropped after it
/// has been notified once. Observers may add or remove observers while a notification runs: the
/// notification goes to those registered when it started and still registered when their turn
/// comes.
/// </summary>
public class Model : IModel
{
    private Dictionary<string, List<NotificationObserver>> mObservers = new Dictionary<string, List<NotificationObserver>>();
    private Dictionary<string, List<NotificationObserver>> mOnceObservers = new Dictionary<string, List<NotificationObserver>>();

    public Model()
    {
    }

    /// <summary>
    /// Adding the same observer twice for one event keeps a single registration.
    /// </summary>
    public void AddObserver(string type, NotificationObserver observer)
    {
        Add(mObservers, type, observer);
    }

    public void AddOnceObserver(string type, NotificationObserver observer)
    {
        Add(mOnceObservers, type, observer);
    }

    public void RemoveObserver(string type, NotificationObserver observer)
    {
        List<NotificationObserver> list;
        if (mObservers.TryGetValue(type, out list))
        {
            list.Remove(observer);
        }
    }

    /// <summary>
    /// Without an observer, every once observer of the event is removed.
    /// </summary>
    public void RemoveOnceObserver(string type, NotificationObserver observer = null)
    {
        List<NotificationObserver> list;
        if (mOnceObservers.TryGetValue(type, out list))
        {
            if (observer == null)
            {
                list.Clear();
            }
            else
            {
                list.Remove(observer);
            }
        }
    }

    public bool HasObserver(string type)
    {
        List<NotificationObserver> list;
        return mObservers.TryGetValue(type, out list) && list.Count > 0;
    }

    public bool HasOnceObserver(string type)
    {
        List<NotificationObserver> list;
        return mOnceObservers.TryGetValue(type, out list) && list.Count > 0;
    }

    /// <summary>
    /// Calls the observers of the event, then its once observers, which are removed as they run.
    /// </summary>
    public void NotifyAnObserver(string type, object data = null)
    {
        List<NotificationObserver> list;
        if (mObservers.TryGetValue(type, out list))
        {
            foreach (NotificationObserver observer in list.ToArray())
            {
                if (list.Contains(observer))
                {
                    observer(data);
                }
            }
        }

        if (mOnceObservers.TryGetValue(type, out list))
        {
            foreach (NotificationObserver observer in list.ToArray())
            {
                if (list.Remove(observer))
                {
                    observer(data);
                }
            }
        }
    }

    /// <summary>
    /// Drops every observer. ModelManager calls it when it disposes the models.
    /// </summary>
    public virtual void Destroy()
    {
        mObservers.Clear();
        mOnceObservers.Clear();
    }

    private static void Add(Dictionary<string, List<NotificationObserver>> map, string type, NotificationObserver observer)
    {
        List<NotificationObserver> list;
        if (!map.TryGetValue(type, out list))
        {
            list = new List<NotificationObserver>();
            map.Add(type, list);
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }
}
