/*
 * Fetches the pre-login announcement and update flags by HTTP POST and turns each reply into an
 * ASObject for observers. OnPreAnnouncement posts the app id, version, platform and channel to
 * Config.Host and passes the reply to RequestCallback. RequestCallback splits the star-separated
 * text into named fields, notifies observers, and may go on to AppUpdate. OnFront posts the same
 * form to Config.PreHost, and FrontRequestCallback notifies observers under its own event name.
 * Both callbacks skip all work when the reply text equals "error".
 */
using UnityEngine;
using ASGame;
using System;
using System.Collections;
using System.Collections.Generic;

public class PreAnnouncementModel : Model
{
    public int type;
	private void RequestCallback(object arg)
	{
		string response = arg.ToString();
		if (response != "error")
		{
            Logger.Log("檢查更新返回:" + response); 
			string[] cloums = response.Split('*');

			// Field i of the reply is stored under keys[i], so reordering this array changes which
			// value each key receives.
			var keys = new string[]{"stop_server", "is_update_flag", "is_update_url", "is_force_update_flag", "cur_version_id",
                "abstract", "area", "time_str", "content", "reward_str", "channel_id", "is_update_sdk", "real_download_url","is_show_close"};
				//0:重启标志,(1:更新标志,2:更新地址,3:是否强制更新标志,4:更新版本号)
            var _count = Mathf.Min(keys.Length, cloums.Length);

            var data = new ASObject();
			  
          
            // The loop runs over the smaller of 14 keys and the number of fields, so a reply
            // "0*1*u*0*v" gives five entries and the other keys are absent from data rather than
            // empty.
            for (int i = 0; i < _count; i++)
            {
                if (i < cloums.Length)
                {
                    data[keys[i]] = cloums[i];
                }
                else
                {
                    data[keys[i]] = string.Empty;
                }
            }
            
            NotifyAnObserver("Open_pre_announcement", data);
            // Observers are notified first either way; AppUpdate runs only when field 1 is 1 and
            // the reply had at least 13 fields, since is_update_sdk and real_download_url are keys
            // 11 and 12.
            if (int.Parse(data["is_update_flag"].ToString()) == 1 && data.ContainsKey("is_update_sdk") && data.ContainsKey("real_download_url"))
            {
                AppUpdate(data);
            }
		}
    }
    public void AppUpdate(ASObject data)
    {
        // Passes, in order, the parsed force flag, the version id, the update url, the parsed SDK
        // flag and the download url to the platform layer.
        PlatformManager.GetInstance().AppUpdate(int.Parse(data["is_force_update_flag"].ToString()), data["cur_version_id"].ToString(),
             data["is_update_url"].ToString(), int.Parse(data["is_update_sdk"].ToString()), data["real_download_url"].ToString());
    }
    public void OnPreAnnouncement()
    {
        string url = "http://" + Config.Host + "/api/loginmsg/getLoginMessage.php";
        IDictionary<string, string> form = new Dictionary<string, string>();
        form.Add("appid", Config.AppID);
        form.Add("versionid", Config.Version);
        form.Add("platform_id", Config.Platform);
        form.Add("channel_id", Config.Channel);
        Logger.Log("檢查更新: " + url + "\n" + Config.AppID + "," + Config.Version + "," + Config.Platform + "," + Config.Channel);
        Debug.Log("檢查更新->channel_id:" + Config.Channel);
        HttpHelper.CreatePostHttpResponse(url, form, RequestCallback, 10000);
    }

    private void FrontRequestCallback(object arg)
    {
        string response = arg.ToString();
        if (response != "error")
        {
            Logger.Log("檢查前置公告返回:" + response);
            string[] cloums = response.Split('*');

            var keys = new string[]{"stop_server", "is_update_flag", "is_update_url", "is_force_update_flag", "cur_version_id",
                "abstract", "area", "time_str", "content", "reward_str", "channel_id", "is_update_sdk", "real_download_url","is_show_close"};

            var data = new ASObject();
            // Every one of the 14 keys is written here, with missing trailing fields set to empty
            // strings, so observers of Open_frontt can read any key.
            for (int i = 0; i < keys.Length; i++)
            {
                if (cloums.Length > i)
                {
                    data[keys[i]] = cloums[i];
                }
                else
                {
                    data[keys[i]] = string.Empty;
                }
            }

            NotifyAnObserver("Open_frontt", data);
        }
    }

    public void OnFront()
    {
        string url = "http://" + Config.PreHost + "/api/loginmsg/allServerMessage.php";
        IDictionary<string, string> form = new Dictionary<string, string>();
        form.Add("appid", Config.AppID);
        form.Add("versionid", Config.Version);
        form.Add("platform_id", Config.Platform);
        form.Add("channel_id", Config.Channel);
        Logger.Log("前置公告->url:" + url);
        Debug.Log("前置公告->channel_id:" + Config.Channel);
        HttpHelper.CreatePostHttpResponse(url, form, FrontRequestCallback, 10000);
    }
}
