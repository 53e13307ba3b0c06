/*
 * Keeps one instance per model, keyed by a type name, in a lazily created singleton registry.
 * GetModel creates a model by reflection on first request and caches it. Later calls with the same
 * name return that object until RemoveModel or DisposeInstance. Dispose calls Destroy on every
 * model before clearing the map.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// ModelManager
/// </summary>
public class ModelManager
{
    /// <summary>
    /// 初始化ModelManager类型变量
    /// </summary>
    private ModelManager()
    {
        mModels = new Dictionary<string, IModel>();
    }

    private static ModelManager mInstance = null;
    private Dictionary<string, IModel> mModels;

    public static ModelManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new ModelManager();
        }
        return mInstance;
    }

    public static void DisposeInstance()
    {
        if (mInstance != null)
        {
            mInstance.Dispose();
            mInstance = null;
        }
    }

    public static T GetModel<T>() where T : IModel
    {
        Type type = typeof(T);
        // The key is the short type Name, so two model types with the same name in different
        // namespaces would share one slot.
        object model = GetInstance().Get(type.Name);

        if (model == null)
        {
            model = Activator.CreateInstance(type);
            GetInstance().Add(type.Name, (IModel)model);
        }

        return (T)model;
    }

    public static void RemoveModel<T>() where T : IModel
    {
        GetInstance().Remove(typeof(T).Name);
    }

    public static IModel GetModel(string name)
    {
        object model = GetInstance().Get(name);

        if (model == null)
        {
            // Searches the assembly loaded by ScriptManager first, then Type.GetType; if neither
            // finds the name, CreateInstance receives null and throws ArgumentNullException.
            Type type = ScriptManager.GetType(name);
            
            if (type == null)
                type = Type.GetType(name);

            model = Activator.CreateInstance(type);
            GetInstance().Add(name, (IModel)model);
        }

        return (IModel)model;
    }

    public static void RemoveModel(string name)
    {
        GetInstance().Remove(name);
    }

    public void Add(string name, IModel model)
    {
        // A duplicate name logs and keeps the existing entry, so the first model registered under
        // a name wins.
        if (mModels.ContainsKey(name))
        {
            Logger.Log("已經存在的Model: " + name);
            return;
        }

        mModels.Add(name, model);
    }

    public void Remove(string name)
    {
        if (mModels.ContainsKey(name))
        {
            mModels.Remove(name);
        }
    }

    public IModel Get(string name)
    {
        if (!mModels.ContainsKey(name))
        {
            return null;
        }

        return mModels[name];
    }

    public void Dispose()
    {
        foreach (KeyValuePair<string, IModel> kvp in mModels)
        {
            kvp.Value.Destroy();
        }
        mModels.Clear();
    }
}
