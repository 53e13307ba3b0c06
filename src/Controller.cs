using UnityEngine;

/// <summary>
/// Base of the controller at the root of each module. The module instance carries the module's
/// name (AssetManager.LoadModule names it), and its own prefabs live in Modules/&lt;name&gt;/.
/// </summary>
public class Controller : MonoBehaviour
{
    /// <summary>
    /// Set: ModuleManager.Show destroys this module when another one, or "Main", is shown, which
    /// is how a module's return button goes back to the city. Modules that must stay loaded
    /// beneath the next one (City, Guide) clear it.
    /// </summary>
    protected bool mIsCorss = true;

    public bool IsCorss
    {
        get { return mIsCorss; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// The prefab of that name in this module's folder; the caller instantiates it. Null (and
    /// logged) when it is missing.
    /// </summary>
    protected GameObject Load(string name)
    {
        return AssetManager.LoadAtModule(name, gameObject.name);
    }

    /// <summary>
    /// The prefab of that name in another module's folder.
    /// </summary>
    protected GameObject LoadAtModule(string name, string module)
    {
        return AssetManager.LoadAtModule(name, module);
    }
}
