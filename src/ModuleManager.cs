/*
 * Switches between full-screen modules shown over the city view. Current tracks the single active
 * module. Show(name) hides it when its Controller is missing or flagged IsCorss, loads the named
 * prefab through AssetManager.LoadModule and mounts it with PopupManager under Parent. The second
 * Show overload mounts an extra module without touching Current, optionally hiding City. Hide
 * destroys a module, reactivates City and clears navigation flags for activity and training
 * screens.
 */
using UnityEngine;

public class ModuleManager
{
    public static GameObject City = null;
    public static GameObject CityTop = null;
    public static GameObject CityBottom = null;
    public static GameObject CityHangUp = null;

    public static GameObject Current = null;
    public static Transform Parent = null;

    public static void Show(string name)
    {
        if (name == string.Empty)
        {
            return;
        }

        // The requested module is already showing, so it is not reloaded.
        if (Current != null && Current.name == name)
        {
            return;
        }

        if (Current != null)
        {
            Controller com = Current.GetComponent<Controller>();
            // A module whose Controller has IsCorss false stays in the scene; once a new module
            // loads, Current no longer points to it.
            if (com == null || com.IsCorss)
            {
                Hide(Current, true);
                Current = null;
            }
        }

        //新手引导
        if (City != null && GlobalModel.GetUser().level == 6 || GlobalModel.GetUser().level == 10)
        {
            CityModel model = ModelManager.GetModel<CityModel>();
            if (name == "Main")
            {
                model.NotifyAnObserver("ShowGuideArrow", null);
            }
            else
            {
                model.NotifyAnObserver("HideGuideArrow", null);
            }
        }

        // "Main" loads no prefab: unused assets are freed and the city view remains as the visible
        // screen.
        if (name == "Main")
        {
            AssetManager.UnloadUnsed();
            return;
        }

        GameObject module = AssetManager.LoadModule(name);
        if (module != null)
        {
            Current = module;
            PopupManager.AddPopup(Current, true, false, Parent);
        }

        AssetManager.UnloadUnsed();
    }

    public static GameObject Show(string name, Transform parent, bool hideCity = false)
    {
        if (hideCity && City != null)
        {
            // The HideCityActive notice goes out only when City was visible, pairing with
            // ShowCityActive in Hide, which fires only when City was inactive.
            if (City.activeSelf)
            {
            	CityModel cityModel = ModelManager.GetModel<CityModel>(); 
				cityModel.NotifyAnObserver("HideCityActive", null);
            }
            City.SetActive(false);
        }

        GameObject module = AssetManager.LoadModule(name);
        if (module != null)
        {
            PopupManager.AddPopup(module, true, false, parent);
        }

        AssetManager.UnloadUnsed();
        return module;
    }

    public static void Hide(GameObject module, bool showCity = true)
    {
        if (module == Current)
        {
            Current = null;
        }

        if (showCity && City != null)
        {
            if (!City.activeSelf)
            {
                City.SetActive(true);

                CityModel cityModel = ModelManager.GetModel<CityModel>(); 
                cityModel.NotifyAnObserver("ShowCityActive", null);
            }
        }

        if (module != null)
        {
            // 身在活动中，退出后图标闪烁提醒。
            if (module.name == "LockDemonTower" || module.name == "MatchMagical" || module.name == "Activity")
            {
                UserValue user = GlobalModel.GetUser();
                // The flag is removed only when every listed ext_icon entry is zero; any nonzero
                // entry keeps the navigation icon flagged.
                if (user.ext_icon[4] == 0 && user.ext_icon[10] == 0)
				{
					NavigationHelper.RemoveFlag("Activity");
				}
            }
            
            if (module.name == "Ghost" || module.name == "HellBattle" || module.name == "Fighting" || module.name == "Expedition" || module.name == "Training")
            {
                UserValue user = GlobalModel.GetUser();
				if (user.ext_icon[8] == 0 && user.ext_icon[15] == 0 && user.ext_icon[16] == 0 && user.ext_icon[26] == 0)
				{
					NavigationHelper.RemoveFlag("Training");
				}
            }
            
            GameObject.Destroy(module);
        }
    }

    public static void Hide()
    {
        Hide(Current, true);
    }
}
