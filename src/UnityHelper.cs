using UnityEngine;

/// <summary>
/// Lookups of a child by path ("Bottom/EnterButton") under a root, returning the child or one of its components. A
/// path that does not exist is logged and gives null, so callers check what may be absent. The Component forms are
/// also extension methods (transform.GetLabel("Title")).
/// </summary>
public static class UnityHelper
{
    public static T Get<T>(this Component root, string path) where T : Component
    {
        Transform node = Find(root, path);
        return node != null ? node.GetComponent<T>() : null;
    }

    public static T Get<T>(GameObject root, string path) where T : Component
    {
        return Get<T>(root != null ? root.transform : null, path);
    }

    public static GameObject GetObject(this Component root, string path)
    {
        Transform node = Find(root, path);
        return node != null ? node.gameObject : null;
    }

    public static GameObject GetObject(GameObject root, string path)
    {
        return GetObject(root != null ? root.transform : null, path);
    }

    public static UILabel GetLabel(this Component root, string path)
    {
        return Get<UILabel>(root, path);
    }

    public static UILabel GetLabel(GameObject root, string path)
    {
        return Get<UILabel>(root, path);
    }

    public static UISprite GetSprite(this Component root, string path)
    {
        return Get<UISprite>(root, path);
    }

    public static UISprite GetSprite(GameObject root, string path)
    {
        return Get<UISprite>(root, path);
    }

    public static UIButton GetButton(this Component root, string path)
    {
        return Get<UIButton>(root, path);
    }

    public static UIButton GetButton(GameObject root, string path)
    {
        return Get<UIButton>(root, path);
    }

    private static Transform Find(Component root, string path)
    {
        Transform node = root != null ? root.transform.Find(path) : null;
        if (node == null)
        {
            Logger.Log("Warning: UnityHelper can't find " + path + " under " + (root != null ? root.name : "null"));
        }
        return node;
    }
}
