using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The data tables. LoadController parses each table on its worker thread and adds it here under the name of its row
/// type (e.g. "XmlHero"), keyed by the row's first field as text. A table that was not loaded reads as empty and a
/// missing row as null. The tables go with the model when ModelManager is disposed, and the next login loads them
/// again.
/// </summary>
public class XmlModel : Model
{
    private Dictionary<string, Dictionary<string, object>> mXmls = new Dictionary<string, Dictionary<string, object>>();

    /// <summary>
    /// The row of table T whose key is key (a number or a string), or null.
    /// </summary>
    public static T Get<T>(object key) where T : class
    {
        return ModelManager.GetModel<XmlModel>().GetXmlItem<T>(key);
    }

    /// <summary>
    /// Every row of table T in the order of the file; empty if the table is not loaded.
    /// </summary>
    public static List<T> GetAll<T>() where T : class
    {
        return ModelManager.GetModel<XmlModel>().GetXml(typeof(T).Name).Values.Cast<T>().ToList();
    }

    /// <summary>
    /// The rows of a table by key; an empty dictionary if the table is not loaded.
    /// </summary>
    public Dictionary<string, object> GetXml(string name)
    {
        lock (mXmls)
        {
            Dictionary<string, object> xml;
            return mXmls.TryGetValue(name, out xml) ? xml : new Dictionary<string, object>();
        }
    }

    public T GetXmlItem<T>(object key) where T : class
    {
        object item;
        GetXml(typeof(T).Name).TryGetValue(Convert.ToString(key, CultureInfo.InvariantCulture), out item);
        return item as T;
    }

    /// <summary>
    /// Adds or replaces a table. Called from LoadController's worker thread.
    /// </summary>
    public void AddXml(string name, Dictionary<string, object> xml)
    {
        lock (mXmls)
        {
            mXmls[name] = xml;
        }
    }
}
