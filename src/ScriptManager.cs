/*
 * Resolves type names against an assembly loaded at runtime from raw bytes, and falls back to
 * types the runtime already knows. Load must run before Get can find anything; until then Get
 * returns null. Add attaches a component by type name, preferring the loaded assembly's type.
 */
using System;
using System.Reflection;
using UnityEngine;

public class ScriptManager
{
	private static ScriptManager mInstance;
	private Assembly mAssembly = null;

	public ScriptManager()
	{

	}
	
	public static ScriptManager GetInstance()
	{
		if(mInstance == null)
		{
			mInstance = new ScriptManager();
		}
		return mInstance;
	}

    public static Type GetType(string name)
    {
        return GetInstance().Get(name);
    }

    public static Type GetType(Type type)
    {
        return GetInstance().Get(type);
    }

	public static Component AddComponent(GameObject go, string name)
	{
		return GetInstance().Add(go, name);
	}

	public static UIScriptBehaviour AddScript(GameObject go, string name)
	{
		return GetInstance().Add(go, name) as UIScriptBehaviour;
	}

	public void Load(byte[] bytes)
	{
		mAssembly = Assembly.Load(bytes);
	}

    public Type Get(string name)
    {
        if (mAssembly == null)
        {
            return null;
        }

        return mAssembly.GetType(name);
    }

    public Type Get(Type type)
    {
        if (mAssembly == null)
        {
            return null;
        }

        return mAssembly.GetType(type.Name);
    }

    public Component Add(GameObject go, string typeName)
    {
        System.Type type = Get(typeName);
        if (type != null)
        {
            return go.AddComponent(type);
        }
        // Type.GetType with a name that is not assembly-qualified searches only the calling
        // assembly and mscorlib.
        return go.AddComponent(System.Type.GetType(typeName));
    }
}
