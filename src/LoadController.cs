/*
 * Drives the loading screen. It first downloads an optional script bundle, then the XML data
 * bundle. It then parses every listed XML file into XmlModel on a worker thread and starts data
 * initialisation. The progress bar is split as follows: script download 0–0.1, XML download 0–0.2,
 * parsing 0.2–1.0. When GlobalModel reports Complete, the observers are removed, the Guide popup
 * opens first for one user state, and then City opens and this module hides. A resume with no
 * socket connection sends the player back to login.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using WP.Plugins;

public class LoadController : Controller
{
	/// <summary>
	/// One XML source. name is the type name from the Config listing, which ReadXml resolves with
	/// Type.GetType, and data is the raw XML text.
	/// </summary>
	private class XmlData
	{
		public string name;
		public string data;
	}
	
	private UILabel mProgressLabel;
	private UIProgressBar mProgressBar;
	private XmlModel mXmlModel;
	private GlobalModel mGlobalModel;
	
	protected override void Start()
	{
		// The background image loads in its own coroutine, alongside the script and XML loading
		// started below.
		StartCoroutine(LoadBackground());
		this.mProgressBar = UnityHelper.Get<UIProgressBar>(this.transform, "ProgressBar");
		this.mProgressLabel = UnityHelper.GetLabel(transform, "ProgressLabel");
		this.mXmlModel = ModelManager.GetModel<XmlModel>();
		this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Both observers stay registered until OnLoadDataComplete removes them.
		this.mGlobalModel.AddObserver("Complete", OnLoadDataComplete);
		this.mGlobalModel.AddObserver("Pause", OnPauseGame);
		this.SetProgress(0f);
		LoadScript();
	}

	IEnumerator LoadBackground()
	{
		string path = Application.streamingAssetsPath;
		if (path.IndexOf("file://") == -1)
		{
			path = "file://" + path;
		}
		
		path = path + "/Image/loading.jpg";
		WWW www = new WWW(path);
		yield return www;
		
		UnityHelper.Get<UITexture>(this.transform, "Background").mainTexture = www.texture;
	}
	
	private void LoadScript()
	{
		// A ScriptVersion of zero or less skips the script bundle and goes straight to the XML
		// data.
		if (Config.ScriptVersion <= 0)
		{
			LoadXml();
			return;
		}
		
		StartCoroutine(LoadRemoteScript());
	}
	
	private void LoadXml()
	{
		StartCoroutine(LoadXmlBundle());
	}
	
	private void LoadEdiorScript()
	{		

	}
	
	private IEnumerator LoadRemoteScript()
	{
		// 读取Bundle
		string url = AssetURI.GetScriptBundlePath(Config.XmlPath, Config.ScriptVersion);
		Logger.Log("Load Script: " + url);
		// The version is also the cache version, so a bundle already cached under the same version
		// is reused instead of downloaded again.
		var www = WWW.LoadFromCacheOrDownload(url, Config.ScriptVersion);
		
		float time = 0;
		while (!www.isDone)
		{
			time += Time.deltaTime;
			// After three seconds with progress still exactly 0, the request is disposed and a
			// fresh coroutine starts. This repeats for as long as the download stays at zero.
			if (time >= 3 && www.progress == 0)
			{
				www.Dispose();
				StartCoroutine(LoadRemoteScript());
				yield break;
			}
			
			// The script download fills the first tenth of the bar, so progress 0.5 shows as 0.05.
			this.SetProgress(www.progress * 0.1f);
			yield return 1;
		}
		// A failed script download is only logged; XML loading goes on either way.
		if (www.error != null)
		{
			Logger.Log("Error: Load script.ab failed!!\n" + www.error);
		}
		else
		{
			// 加载配置文件
			AssetBundle bundle = www.assetBundle;
			TextAsset script = (TextAsset)bundle.Load("script", typeof(TextAsset));
			// The bytes are handed to ScriptManager only when the bundle holds a TextAsset named
			// script.
			if (script != null)
			{
				ScriptManager.GetInstance().Load(script.bytes);
			}
        }
		// 加载xml资源
		this.LoadXml();
		www.Dispose();
		yield return null;
	}

	private void LoadEditorXml()
	{
		
	}
	
	private void LoadLocalXml()
	{
		// Config maps each XML asset name (key) to the type name that parses it (value). The
		// bundle and streaming-assets loaders read the same kind of listing.
		TextAsset config = AssetManager.Load<TextAsset>("Xml/Config");
		ByteReader byteReader = new ByteReader(config);
		Dictionary<string, string> configDic = byteReader.ReadDictionary(true);
		List<XmlData> list = new List<XmlData>();
		foreach (KeyValuePair<string, string> pair in configDic)
		{
			config = AssetManager.Load<TextAsset>("Xml/" + pair.Key);
			XmlData data = new XmlData();
			data.name = pair.Value;
			data.data = config.text;
			list.Add(data);
		}
		
		ParseXml(list);
	}
	
	private IEnumerator LoadStreamXml()
	{
		string path = Application.streamingAssetsPath;
		if (path.IndexOf("file://") == -1)
		{
			path = "file://" + path;
		}
		
		path = path + "/Xml/Config.txt";
		WWW www = new WWW(path);	
		yield return www;
		
		ByteReader byteReader = new ByteReader(System.Text.Encoding.ASCII.GetBytes(www.text));			
		Dictionary<string, string> config = byteReader.ReadDictionary(true);
		List<XmlData> list = new List<XmlData>();
		foreach (KeyValuePair<string, string> pair in config)
		{		
			// Each listed key is fetched as Xml/<key>.xml, one request at a time, so files load in
			// Config order.
			path = Application.streamingAssetsPath + "/Xml/" + pair.Key + ".xml";
			if (path.IndexOf("file://") == -1)
			{
				path = "file://" + path;
			}
			
			www = new WWW(path);	
			yield return www;
			XmlData data = new XmlData();
			data.name = pair.Value;
			data.data = www.text;
			list.Add(data);
		}
		
		ParseXml(list);
	}
	
	private IEnumerator LoadXmlBundle()
	{
		string url = AssetURI.GetXmlBundlePath(Config.XmlPath, Config.XmlVersion);
		Logger.Log("Load XML: " + url);
		var www = WWW.LoadFromCacheOrDownload(url, Config.XmlVersion);
		
		float time = 0;
		while (!www.isDone)
		{
			time += Time.deltaTime;
			// This uses the same three-second, zero-progress retry as LoadRemoteScript.
			if (time >= 3 && www.progress == 0)
			{
				www.Dispose();
				StartCoroutine(LoadXmlBundle());
				yield break;
			}
			
			// The XML download covers 0 to 0.2 of the bar, the point where ParseXml starts.
			this.SetProgress(www.progress * 0.2f);
			yield return 1;
		}
		
		if (www.error != null)
		{
			Logger.Log("Error: Load xml.assbundle failed!!" + www.error);
			// The failure path stops loading. The alert's callback disposes the request and
			// returns to login.
			Alert.Show("載入資料包失敗！", string.Empty, 1u, null, delegate(uint detail)
	     	{
				www.Dispose();
				GameManager.GetInstance().RetrunLogin();
				return;
			});
			yield break;
		}
				
		// 加载新的
		AssetBundle xmlBundle = www.assetBundle;
		TextAsset config = (TextAsset)xmlBundle.Load("Config", typeof(TextAsset));
		ByteReader byteReader = new ByteReader(config);
		Dictionary<string, string> configDic = byteReader.ReadDictionary(true);
		List<XmlData> list = new List<XmlData>();
		foreach (KeyValuePair<string, string> pair in configDic)
		{
			TextAsset textAsset = (TextAsset)xmlBundle.Load(pair.Key, typeof(TextAsset));
			XmlData data = new XmlData();
			data.name = pair.Value;
			data.data = textAsset.text;
			list.Add(data);
		}
		// 释放内存
		xmlBundle.Unload(true);
		// The bundle is unloaded before parsing, because the list already holds each asset's text
		// as strings.
		ParseXml(list);
		
		www.Dispose();
    }

	private void ParseXml(List<XmlData> list)
	{
		// Parsing runs on a worker thread. Progress updates and the completion callback go through
		// DelayCallNextFrame instead of touching the UI from this thread.
		Thread thread = new Thread(new ThreadStart(delegate()
		{
			int loadCount = 0;
			var controller = UpdateManager.GetInstance();
			for (int i = 0; i < list.Count; i++)
			{
				// An exception from one file is logged and that file is skipped. The count still
				// advances, so the bar still reaches 1.
				try
				{
					var configs = ReadXml(list[i].data, list[i].name);
					mXmlModel.AddXml(list[i].name, configs);
				}
				catch(Exception e)
				{
					Logger.Log("Error: Load " + list[i].name + ".xml failed!" + e.Message);
				}
				
				// Maps files parsed onto 0.2 to 1.0. For example, after 3 of 10 files: 3/10 × 0.8
				// + 0.2 = 0.44.
				float value = ((float)++loadCount / (float)list.Count) * 0.8f + 0.2f;
				controller.DelayCallNextFrame(SetProgress, value);
			}				
			
			controller.DelayCallNextFrame(OnLoadXmlComplete, null);
		}));
		thread.Start();
	}
	
	private Dictionary<string, object> ReadXml(string text, string name)
	{
		// name must resolve through Type.GetType to a type that Activator.CreateInstance can build
		// without arguments, since one instance is made per data element.
		Type type = Type.GetType(name);
		Stream stream = new System.IO.MemoryStream((new UTF8Encoding()).GetBytes(text));
		XmlTextReader reader = new XmlTextReader(stream);
		// A null resolver means external references in the XML are not fetched.
		reader.XmlResolver = null;
		Dictionary<string, object> src = new Dictionary<string, object>();
		IEnumerable<FieldInfo> fieldInfos = Helper.GetFields(type);
		while (reader.Read())
		{
			// Each <data> element becomes one instance, whose fields are read from attributes with
			// the same names.
			if (reader.NodeType == XmlNodeType.Element && reader.Name == "data")
			{
				var instance = Activator.CreateInstance(type);
				string key = string.Empty;
				int num = 0;
				foreach (var info in fieldInfos)
				{
					Type infoType = info.FieldType;
					if (!infoType.IsArray)
					{
						var value = reader.GetAttribute(info.Name);
						if (value != null && value != string.Empty)
						{
							try
							{
								object obj = TypeHelper.ChangeType(value, infoType);
								info.SetValue(instance, obj);
							}
							catch
							{
								Logger.Log("Set Value Failed!!  Type:"+ type.Name + "  Name:" + info.Name);
							}
							// The first field's attribute is the dictionary key. It is taken as
							// the raw string even when conversion failed.
							if (num == 0)
							{
								key = value;
							}
						}
						else
						{
							// A missing or empty first attribute ends the field loop, so key stays
							// empty and the element is dropped.
							if (num == 0)
							{
								break;
							}
							// Other absent string fields become empty strings; absent fields of
							// other types keep their defaults.
							if (infoType.Name == "String")
							{
								info.SetValue(instance, string.Empty);
							}
						}
					}
					else
					{
						// Arrays are filled in place, so their length comes from the array the
						// type already creates. For example, an int[3] field named cost reads
						// cost1 to cost3. A null array matches neither branch and is left as is.
						var value = info.GetValue(instance);
						if (value is int[] )
						{
							int[] values = value as int[];
							for (int i = 1; i <= values.Length; i++)
							{
								var attributeValue = reader.GetAttribute(info.Name + "" + i);
								// Missing int entries keep their existing value. String entries
								// below are assigned the attribute as is, which is null when
								// absent.
								if (attributeValue != null && attributeValue != string.Empty)
								{
									values[i - 1] = int.Parse(attributeValue);
								}
							}
						}
						else if (value is string[])
						{
							string[] values = value as string[];
							for (int i = 1; i <= values.Length; i++)
							{
								values[i - 1] = reader.GetAttribute(info.Name + "" + i);
							}
						}
					}
					
					num++;
				}
				
				if (key != string.Empty)
				{
					// A later element with the same key replaces the earlier one.
					src[key] = instance;
				}
			}
		}
		
		reader.Close();
		return src;
	}
	
	private void SetProgress(object value)
	{
		// The value must be a boxed float, because DelayCallNextFrame passes it as object. For
		// example, 0.44 shows as 44%.
		float v = (float)value;
		this.mProgressBar.value = v;
		this.mProgressLabel.text = "遊戲載入中 " + (v * 100).ToString("0") + "%...";
	}
	
	private void OnLoadXmlComplete(object obj)
	{
		this.mGlobalModel.DoInitializeData();
	}
	
	private void OnLoadDataComplete(object data)
	{
		this.mGlobalModel.RemoveObserver("Complete", OnLoadDataComplete);
		this.mGlobalModel.RemoveObserver("Pause", OnPauseGame);
		var user = GlobalModel.GetUser();
		// A user with is_newer 0 at step_point 9000 gets the Guide popup at that step. City then
		// opens through a delayed call.
		if (user.is_newer == 0 && user.step_point == 9000)
		{
			GuideModel guide = ModelManager.GetModel<GuideModel>();
			guide.Step = user.step_point;
			GameObject popup = AssetManager.LoadModule("Guide");
			PopupManager.AddPopup(popup, true, false);
			UpdateManager.GetInstance().DelayCall(OnLoadModuleComplete, 1);
		}
		else
		{
			OnLoadModuleComplete();
		}
	}
	
	private void OnLoadModuleComplete()
	{
		GameObject city = AssetManager.LoadModule("City");
		PopupManager.AddPopup(city, true, false);
		
		// The City popup is added before this loading module is hidden.
		ModuleManager.Hide(this.gameObject);
	}
	
	private void OnPauseGame(object data)
	{
		var pause = (bool)data;
		// Only a resume (pause false) while the socket is disconnected returns the player to
		// login.
		if (!pause && !SocketManager.GetInstance().IsConnected)
		{
			GameManager.GetInstance().RetrunLogin();
		}
	}
}
