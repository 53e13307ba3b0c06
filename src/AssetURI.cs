/*
 * Builds relative resource paths and remote download addresses as plain strings. Sprite, audio,
 * animation and module paths join a fixed root folder, a category segment and the given name, and
 * the category helpers all delegate to GetSpritePath or GetAnimationPath. The channel lookups pick
 * a server-list address from Config.Target, Config.PackageName, Config.Package and Config.Version.
 * The bundle helpers append a version query to a prefix supplied by the caller. No state is kept,
 * so each result depends only on the arguments and on Config at call time.
 */
using System.Reflection;
using System.IO;
using UnityEngine;

public static class AssetURI
{
    #region Common Sprite Path Copy From XmlService
    /// <summary>
    /// Parts are joined with forward slashes and no file extension is added: type "Hero" and name
    /// "a1" give "Sprite/Hero/a1". A null part concatenates as empty text, so a null or empty name
    /// gives a path ending in a slash.
    /// </summary>
    public static string GetSpritePath(string type, string name)
    {
        return "Sprite/" + type + "/" + name;
    }

    /// <summary>
    /// The wrappers from here to GetLinkagePath only fix the category segment. GetHeroPath is the
    /// only one of them that also changes the name.
    /// </summary>
    public static string GetBattleScenePath(string name)
    {
        return GetSpritePath("Battleground", name);
    }

    public static string GetBackgroundPath(string name)
    {
        return GetSpritePath("Background", name);
    }

    public static string GetCardFramePath(string name)
    {
        return GetSpritePath("CardFrame", name);
    }

    public static string GetEquipPath(string name)
    {
        return GetSpritePath("Equip", name);
    }

    public static string GetTreasureBodyPath(string name)
    {
        return GetSpritePath("Treasure", name);
    }

    /// <summary>
    /// Hero textures get a variant suffix unless VIP display is on. With Config.IsShowVip false and
    /// Config.TextureType 2, name "a1" becomes "a1_2" and the result is "Sprite/Hero/a1_2". A
    /// TextureType of zero or below leaves the name as it is.
    /// </summary>
    public static string GetHeroPath(string name)
    {
        if (!Config.IsShowVip && Config.TextureType > 0)
        {
            name = name + "_" + Config.TextureType;
        }
        return GetSpritePath("Hero", name);
    }

    public static string GetTacticsPath(string name)
    {
        return GetSpritePath("Tactics", name);
    }

    public static string GetDungeonMapPath(string name)
    {
        return GetSpritePath("DungeonMap", name);
    }

    public static string GetTowerPath(string name)
    {
        return GetSpritePath("Tower", name);
    }

    public static string GetLinkagePath(string name)
    {
        return GetSpritePath("Linkage", name);
    }

    /// <summary>
    /// Audio uses its own "Audio/" root instead of "Sprite/", but keeps the same type/name layout.
    /// </summary>
    public static string GetAudioPath(string type, string name)
    {
        return "Audio/" + type + "/" + name;
    }
    #endregion

    #region Common Animation Path Copy From XmlService
    /// <summary>
    /// Same layout as sprites but rooted at "Animations/". The Action, Effect, UI and Monster
    /// helpers below only supply the type segment.
    /// </summary>
    public static string GetAnimationPath(string type, string name)
    {
        return "Animations/" + type + "/" + name;
    }

    public static string GetActionPath(string name)
    {
        return GetAnimationPath("Action", name);
    }

    public static string GetEffectPath(string name)
    {
        return GetAnimationPath("Effect", name);
    }

    public static string GetUIEffectsPath(string name)
    {
        return GetAnimationPath("UI", name);
    }

    public static string GetMonsterPath(string name)
    {
        return GetAnimationPath("Monster", name);
    }
    #endregion

    #region Module Path Copy From XmlService
    /// <summary>
    /// The single-argument form takes the module's main asset to be named after its folder plus a
    /// "Module" suffix: "Bag" gives "Modules/Bag/BagModule".
    /// </summary>
    public static string GetModulePath(string name)
    {
        return "Modules/" + name + "/" + name + "Module";
    }

    /// <summary>
    /// The two-argument form points at any other asset inside a module folder and adds no suffix.
    /// </summary>
    public static string GetModulePath(string module, string name)
    {
        return "Modules/" + module + "/" + name;
    }
    #endregion

    #region 添加temp目录外需要动态下载内容的方法
    /// <summary>
    /// Chooses the channel list address by Config.Target and returns at the first match. Some
    /// branches put Config.PackageName in the path and others use a fixed folder. Every branch
    /// places Config.Version just before the file name.
    /// </summary>
    public static string GetChannelXmlPath(string name)
    {
        // A random number from NGUITools.RandomRange(0, 99999) goes into an rnd query parameter,
        // so consecutive calls usually produce different URLs.
        string ran = "?rnd=" + NGUITools.RandomRange(0, 99999);
        if (Config.Target == PlatformTarget.Android1198)
        {
            return "http://serverlist.game.example/lormezo_android/caltabex_rxxyj/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.S198AppStore)
        {
            return "http://serverlist.game.example/lormezo_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.VallevexTtyIos)
        {
            return "http://serverlist.game.example/vallevex_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.SM910APP)
        {
            return "http://serverlist.game.example/daldelix_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.SM910Android)
        {
            return "http://serverlist.game.example/daldelix_android/daldelix_sqcr2/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.PriveVikQuickAndroid)
        {
            // This target branches again on Config.Package. A value other than "1", "2" or "3"
            // returns nothing inside this branch and falls through to the generic address after
            // the chain.
            if (Config.Package == "1")
            {
                return "http://serverlist.game.example/privevik_android/quick_tmxy_yyb/" + Config.Version + "/channel.xml" + ran;
            }
            else if (Config.Package == "2")
            {
                return "http://serverlist.game.example/privevik_android/quick_tmxy_cw/" + Config.Version + "/channel.xml" + ran;
            }
            else if (Config.Package == "3")
            {
                return "http://serverlist.game.example/privevik_android/quick_tmxy/" + Config.Version + "/channel.xml" + ran;
            }
        }
        else if (Config.Target == PlatformTarget.QuickIos)
        {
            return "http://serverlist.game.example/privevik_iosyue/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.DorvoZoAppStore)
        {
            return "http://serverlist.game.example/dorvozo_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.DorvoZoAndroid)
        {
            return "http://serverlist.game.example/dorvozo_android/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.DortaDexAppStore)
        {
            return "http://serverlist.game.example/dortadex_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.FanAndroid)
        {
            return "http://serverlist.game.example/fan_android/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        // Reached by any target without its own branch, and also by the unmatched package case
        // above.
        return "http://serverlist.game.example/pc/temp/" + Config.Version + "/channel.xml" + ran;
    }

    /// <summary>
    /// For the same Config values this produces the same address as GetChannelXmlPath, random
    /// suffix included. The two results differ only in the drawn rnd number.
    /// </summary>
    public static string GetBackupChannelPath(string name)
    {
        string ran = "?rnd=" + NGUITools.RandomRange(0, 99999);
        if (Config.Target == PlatformTarget.Android1198)
        {
            return "http://serverlist.game.example/lormezo_android/caltabex_rxxyj/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.S198AppStore)
        {
            return "http://serverlist.game.example/lormezo_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.VallevexTtyIos)
        {
            return "http://serverlist.game.example/vallevex_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.SM910APP)
        {
            return "http://serverlist.game.example/daldelix_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.SM910Android)
        {
            return "http://serverlist.game.example/daldelix_android/daldelix_sqcr2/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.PriveVikQuickAndroid)
        {
            if (Config.Package == "1")
            {
                return "http://serverlist.game.example/privevik_android/quick_tmxy_yyb/" + Config.Version + "/channel.xml" + ran;
            }
            else if (Config.Package == "2")
            {
                return "http://serverlist.game.example/privevik_android/quick_tmxy_cw/" + Config.Version + "/channel.xml" + ran;
            }
            else if (Config.Package == "3")
            {
                return "http://serverlist.game.example/privevik_android/quick_tmxy/" + Config.Version + "/channel.xml" + ran;
            }
        }
        else if (Config.Target == PlatformTarget.QuickIos)
        {
            return "http://serverlist.game.example/privevik_iosyue/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.DorvoZoAppStore)
        {
            return "http://serverlist.game.example/dorvozo_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.DorvoZoAndroid)
        {
            return "http://serverlist.game.example/dorvozo_android/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.DortaDexAppStore)
        {
            return "http://serverlist.game.example/dortadex_iosappstore/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }
        else if (Config.Target == PlatformTarget.FanAndroid)
        {
            return "http://serverlist.game.example/fan_android/" + Config.PackageName + "/" + Config.Version + "/channel.xml" + ran;
        }

        return "http://serverlist.game.example/pc/temp/" + Config.Version + "/channel.xml" + ran;
    }

    /// <summary>
    /// The "android" folder is used under the prefix whatever the target. Prefix "res" and version
    /// 7 give "res/android/zip.ab?version=7".
    /// </summary>
    public static string GetXmlBundlePath(string prefix, int version)
    {
        return prefix + "/android/zip.ab?version=" + version;
    }

    /// <summary>
    /// Same pattern for the script bundle: prefix "res" and version 7 give
    /// "res/android/script.ab?version=7".
    /// </summary>
    public static string GetScriptBundlePath(string prefix, int version)
    {
        return prefix + "/android/script.ab?version=" + version;
    }
    #endregion
}
