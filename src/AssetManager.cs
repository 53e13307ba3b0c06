/*
 * Wraps Unity's Resources.Load so that a missing asset logs a warning with its path and returns
 * null. The folder helpers build a path with AssetURI.GetModulePath from a module folder and a
 * name, then call the typed Load overload. LoadModule also instantiates the prefab it loads.
 * UnloadUnsed frees unreferenced assets and forces a garbage collection.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class AssetManager
{
    public static T Load<T>(string path) where T : Object
    {
        // Resources.Load with a type returns only objects of that type, so the result is null or a
        // T and the cast does not throw.
        return (T)Load(path, typeof(T));
    }

    public static GameObject Load(string path)
    {
        var value = Resources.Load(path) as GameObject;
        if (value == null)
        {
            Logger.Log("Warning: Load Failed " + path);
        }
        return value;
    }

    public static Object Load(string path, System.Type type)
    {
        var asset = Resources.Load(path, type);
        if (asset == null)
        {
            Logger.Log("Warning: Load Failed " + path);
        }
        return asset;
    }

    public static GameObject LoadAtPopup(string name)
    {
        string path = AssetURI.GetModulePath("Popup", name);
        return Load(path);
    }

    public static GameObject LoadAtCommon(string name)
    {
        return (GameObject)LoadAtCommon(name, typeof(GameObject));
    }

    public static Object LoadAtCommon(string name, System.Type type)
    {
        string path = AssetURI.GetModulePath("Common", name);
        return Load(path, type);
    }

    public static GameObject LoadAtControls(string name)
    {
        return (GameObject)LoadAtControls(name, typeof(GameObject));
    }

    public static Object LoadAtControls(string name, System.Type type)
    {
        string path = AssetURI.GetModulePath("Controls", name);
        return Load(path, type);
    }

    public static GameObject LoadAtModule(string name, string module)
    {
        return (GameObject)LoadAtModule(name, module, typeof(GameObject));
    }

    public static Object LoadAtModule(string name, string module, System.Type type)
    {
        string path = AssetURI.GetModulePath(module, name);
        return Load<Object>(path);
    }

    public static GameObject LoadModule(string name, EventHandler onComplete = null)
    {
        string path = AssetURI.GetModulePath(name);
        GameObject prefab = Load<GameObject>(path);
        if (prefab != null)
        {
            GameObject module = GameObject.Instantiate(prefab) as GameObject;
            // Renaming to the bare name drops Unity's "(Clone)" suffix, so ModuleManager can
            // compare Current.name with module names.
            module.name = name;
            return module;
        }
        return null;
    }

    public static void UnloadUnsed()
    {
        Resources.UnloadUnusedAssets();
        // Each call forces a full collection, which can stall a frame.
        System.GC.Collect();
    }
}
