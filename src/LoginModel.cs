/*
 * Drives the account side of the game client: choosing a server channel, logging in, creating a
 * character, entering the game, and routing platform SDK events such as login, logout, payment and
 * share results. Requests go out through the shared socket manager as numbered message pairs, and
 * the responses come back to the callbacks registered in the constructor. Platform SDK events
 * arrive through OnPlatformCallback. Account, channel and login-response state are kept in fields,
 * so the usual order is ParseChannelXml, then a platform or direct login, then DoEnter. DoEnter
 * either asks the view to create a character or enters directly, and each outcome is reported to
 * observers by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using UnityEngine;

using LitJson;

public class LoginModel : Model
{
    public static bool isFastLogin = false;

    /// <summary>
    /// Shared singleton; the constructor registers every socket response handler on it and
    /// subscribes to its stop event.
    /// </summary>
    private SocketManager mSocketManager;
    private PlatformManager mPlatformManager;
    /// <summary>
    /// Account used for the current login. SetAccount copies into it, while DoAppStore1198Login
    /// replaces the reference with the caller's object.
    /// </summary>
    private AccountValue mLoginAccount;
    /// <summary>
    /// Currently chosen channel. SetChannel copies fields into this one instance, so the
    /// ChannelValue property keeps returning the same object.
    /// </summary>
    private ChannelValue mChannelValue;
    /// <summary>
    /// Login response payload. It supplies p_uid, p_name, user_id, server_id and check_key to
    /// DoCreate and DoRawEnter, and its status decides the DoEnter branch.
    /// </summary>
    private UdidValue mParameter;

    //方便平台回调使用
    private string mLoginChannel;
    /// <summary>
    /// True while a login should continue straight into DoEnter. It is set by DoEnter and by the
    /// SDK login event, and cleared once the enter request succeeds.
    /// </summary>
    private bool mIsEnter;

    private ChannelValue mLastChannel1;
    private ChannelValue mLastChannel2;
    /// <summary>
    /// Channel list built by ParseChannelXml. It is null until that runs, and the lookup helpers
    /// return early while it is null.
    /// </summary>
    private ListCollection mChannelCollection;

    public bool isCreateCharacter;
    public bool isBindAccound;

    /// <summary>
    /// Session token from a successful 1198 register or login. The Sdk_Login handler sends it as
    /// sessionId for the AppStore1198 target.
    /// </summary>
    private string mToken = string.Empty;
    private string mUid = string.Empty;
    /// <summary>
    /// Set by DoFastLogin when no account exists yet, so that the visitor-account callback goes on
    /// into the platform login.
    /// </summary>
    private bool mIsAgainGetAccount;
    /// <summary>
    /// Device id passed in by the SDK's Sdk_Init event and sent as muid when registering through
    /// DoAppleStore1198Register.
    /// </summary>
    private string mUdid = string.Empty;

    /// <summary>
    /// Registers one handler per (module, action) pair, for example 99/1 for login and 1/2 for
    /// enter. It then installs the platform callback before initializing the platform manager, so
    /// no SDK event is dropped during initialization.
    /// </summary>
    public LoginModel()
    {
        mLoginAccount = new AccountValue();
        mChannelValue = new ChannelValue();

        mSocketManager = SocketManager.GetInstance();
        mSocketManager.onStop += OnSocketStop;
        mSocketManager.RegisterCallback(99, 1, LoginCallback, true);
        mSocketManager.RegisterCallback(1, 1, CreateCallback, true);
        mSocketManager.RegisterCallback(1, 2, EnterCallback, true);
        mSocketManager.RegisterCallback(1, 10, ChangeCallback, true);
        mSocketManager.RegisterCallback(25, 19, ShareCallback, true);

        mPlatformManager = PlatformManager.GetInstance();
        mPlatformManager.Callback = OnPlatformCallback;
        mPlatformManager.Initialize();
    }

    /// <summary>
    /// Handles the 99/1 login reply, whose result and payload sit under "actionResult" and "info".
    /// On success it fills in any missing credentials on the request, records which channel the
    /// payload belongs to, and continues into DoEnter when an enter is pending. On failure it
    /// reports the server message.
    /// </summary>
    private void LoginCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // Stored before the result check, so Parameter reflects the latest reply even when the
        // login failed.
        mParameter = ObjectHelper.Get<UdidValue>(response["info"]);

        if (action.result == 1 && mParameter.type == "ok")
        {
            if (!request.ContainsKey("userName") || request["userName"].ToString() == string.Empty)
            {
                if (Config.Target == PlatformTarget.VallevexAppStore)
                {
                    request["userName"] = "遊客賬號";
                }
                else
                {
                    request["userName"] = "username";
                }
            }
            if (!request.ContainsKey("passWord") || request["passWord"].ToString() == string.Empty)
            {
                request["passWord"] = "123456";
            }

            // Remembering the channel name lets DoEnter tell whether mParameter is still valid for
            // the channel that is selected now.
            mLoginChannel = mChannelValue.name;
            mLoginAccount.username = request["userName"] as string;
            mLoginAccount.password = request["passWord"] as string;
            NotifyAnObserver("LoginSucceed", mLoginAccount);

            if (Config.Target == PlatformTarget.IDSAppStore)
            {
                if (mChannelValue.bind == 1)
                {
                    // The key is the username followed by "!bind"; for username "abc" it becomes
                    // "abc!bind".
                    PlayerPrefs.SetInt(mLoginAccount.username + "!bind", 102);
                }
            }

            Config.ServerId = mParameter.server_id;
            // When entering was requested, DoEnter now finds mLoginChannel equal to the current
            // channel and branches on mParameter.status instead of logging in again.
            if (mIsEnter)
            {
                DoEnter();
            }
        }
        else
        {
            NotifyAnObserver("LoginFailed", action.msg);
        }
    }

    /// <summary>
    /// Handles the 1/1 character creation reply, which is parsed as an ActionResult directly rather
    /// than from an "actionResult" field. On success it saves guide point 1001 and immediately
    /// sends the enter request.
    /// </summary>
    private void CreateCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response);

        if (action.result == 1)
        {
            GuideModel guide = ModelManager.GetModel<GuideModel>();
            guide.DoSavePoint(1001);
            DoRawEnter();
        }
        else
        {
            NotifyAnObserver("CreateFailed", action.msg);
        }
    }

    /// <summary>
    /// Handles the 1/2 enter reply. On success it initializes the user from "playerVO", marks the
    /// client as logged in, and then sends each platform target's SDK report string.
    /// </summary>
    private void EnterCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (action.result == 1)
        {
            // Clearing this stops a later login reply from re-entering automatically.
            mIsEnter = false;

            GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
            globalModel.InitUser(response["playerVO"]);

            Config.IsLogined = true;
            // The reply's cold_time field is used as the user's createTime.
            GlobalModel.GetUser().createTime = action.cold_time;
            NotifyAnObserver("EnterSucceed", null);

            if (Config.Target == PlatformTarget.QuickIos)
            {
                PlatformManager.GetInstance().ExtraFunction("1001");
            }

            if (Config.Target == PlatformTarget.UC ||
                Config.Target == PlatformTarget.Tencent ||
                Config.Target == PlatformTarget.BelraVel ||
                Config.Target == PlatformTarget.BelbeDorTencent ||
                Config.Target == PlatformTarget.BelbeDorUC)
            {
                PlatformManager.GetInstance().ExtraFunction(string.Empty);
            }

            if (Config.Target == PlatformTarget.SM910Android)
            {
                if (isCreateCharacter)
                {
                    PlatformManager.GetInstance().ExtraFunction("1001,0");
                }
                else
                {
                    PlatformManager.GetInstance().ExtraFunction("1003,0");
                }
            }

            if (Config.Target == PlatformTarget.QuickAndroid || Config.Target == PlatformTarget.PriveVikQuickAndroid)
            {
                // A bool concatenated into a string gives "True" or "False", so a newly created
                // character sends "1002,True". Targets that reset isCreateCharacter after
                // reporting it report each creation only once.
                PlatformManager.GetInstance().ExtraFunction("1002," + isCreateCharacter);
                isCreateCharacter = false;
            }

            if (Config.Target == PlatformTarget.DorvoZoAndroid)
            {
                PlatformManager.GetInstance().ExtraFunction("1002," + isCreateCharacter);
                isCreateCharacter = false;
            }

            if (Config.Target == PlatformTarget.DralaNix || Config.Target == PlatformTarget.TiviCloud || Config.Target == PlatformTarget.BelbeDorDralaNix)
            {
                // These targets send "createRole" for a new character. For TiviCloud, entering an
                // existing character sends "updateRole" instead, and the other two targets send
                // nothing.
                if (isCreateCharacter)
                {
                    PlatformManager.GetInstance().ExtraFunction("createRole");
                    isCreateCharacter = false;
                }
                else if (Config.Target == PlatformTarget.TiviCloud)
                {
                    PlatformManager.GetInstance().ExtraFunction("updateRole");
                }
            }

            if (Config.Target == PlatformTarget.Tencent ||
                Config.Target == PlatformTarget.DralaNix ||
                Config.Target == PlatformTarget.AiPai ||
                Config.Target == PlatformTarget.BelbeDorTencent ||
                Config.Target == PlatformTarget.HappyKnight ||
                Config.Target == PlatformTarget.DuWan ||
                Config.Target == PlatformTarget.NorveTroTencent ||
                Config.Target == PlatformTarget.BelbeDorHappyKnight ||
                Config.Target == PlatformTarget.BelbeDorDralaNix ||
                Config.Target == PlatformTarget.BelbeDorUC ||
                Config.Target == PlatformTarget.UC ||
                Config.Target == PlatformTarget.TiviCloud ||
                Config.Target == PlatformTarget.CaltaViaHappyKnight ||
                Config.Target == PlatformTarget.F3HappyKnight ||
                Config.Target == PlatformTarget.QuickAndroid)
            {
                PlatformManager.GetInstance().ExtraFunction("RecordPhoneData");
            }

            if (Config.Target == PlatformTarget.IDSAppStore ||
                Config.Target == PlatformTarget.IDSYQCRAppStore ||
                Config.Target == PlatformTarget.IDSYJNAppStore ||
                Config.Target == PlatformTarget.IDSYQCRGJBAppStore ||
                Config.Target == PlatformTarget.IDSYJNOLAppStore)
            {
                // A new character sends "1004" first; "1001" and "1002" are then sent on every
                // enter.
                if (isCreateCharacter)
                {
                    PlatformManager.GetInstance().ExtraFunction("1004");
                    isCreateCharacter = false;
                }
                PlatformManager.GetInstance().ExtraFunction("1001");
                PlatformManager.GetInstance().ExtraFunction("1002");
            }

            if (Config.Target == PlatformTarget.AppStore1198 ||
                Config.Target == PlatformTarget.SM910APP)
            {
                if (isCreateCharacter)
                {
                    PlatformManager.GetInstance().ExtraFunction("1001");
                    isCreateCharacter = false;
                }
                PlatformManager.GetInstance().ExtraFunction("1002");
            }

            if (Config.Target == PlatformTarget.CGame ||
                Config.Target == PlatformTarget.VallevexTtyIos ||
                Config.Target == PlatformTarget.DorvoZoAppStore)
            {
                PlatformManager.GetInstance().ExtraFunction("1001");
            }

            if (Config.Target == PlatformTarget.DortaDexAppStore)
            {
                if (isCreateCharacter)
                {
                    // The suffix after the bar separates the two cases: 2 for a newly created
                    // character and 1 for an existing one.
                    PlatformManager.GetInstance().ExtraFunction("1002|2");
                    isCreateCharacter = false;
                }
                else
                {
                    PlatformManager.GetInstance().ExtraFunction("1002|1");
                }
            }

            if (Config.Target == PlatformTarget.FanAndroid)
            {
                PlatformManager.GetInstance().ExtraFunction("1002," + isCreateCharacter);
                isCreateCharacter = false;
            }
        }
        else
        {
            NotifyAnObserver("EnterFailed", action.msg);
        }
    }

    /// <summary>
    /// Handles the 1/10 rename reply. The new name is taken from the original request because only
    /// the result is checked in the response. The user nickname and the main hero's name are
    /// updated before GlobalModel observers and then this model's observers are notified.
    /// </summary>
    private void ChangeCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            GlobalModel model = ModelManager.GetModel<GlobalModel>();
            model.User.nickname = (string)request["nickname"];
            HeroValue hero = model.GetMainHero();
            hero.hero_name = model.User.nickname;
            model.NotifyAnObserver("UpdateUserAfter", null);

            NotifyAnObserver("ChangeNameSucceed", null);
        }
    }

    /// <summary>
    /// Handles the 25/19 share reward reply. A popup appears only when cold_time is 1 and the share
    /// id is non-zero.
    /// </summary>
    private void ShareCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response);
        if (action.result == 1)
        {
            if (action.cold_time == 1)
            {
                // share_id goes into the request as a string, so it is parsed back here. A request
                // without the key, which the non-wechat Sdk_Extra path sends, fails this cast or
                // lookup.
                int id = int.Parse((string)request["share_id"]);
                if (id != 0)
                {
                    XmlSNSShare share = XmlModel.Get<XmlSNSShare>(id);
                    ArrayList list = new ArrayList();
                    // share_reward is a bar-separated list of comma triples (bid, id, num). For
                    // example "1,2,3|4,5,6" yields two resources: bid 1, id 2, num 3 and bid 4, id
                    // 5, num 6. Each triple needs three integers, or int.Parse and the index
                    // throw.
                    string[] reward = share.share_reward.Split('|');
                    if (reward != null && reward.Length > 0)
                    {
                        for (int i = 0; i < reward.Length; i++)
                        {
                            string[] id_rd = reward[i].Split(',');
                            ResourceValue rsc = new ResourceValue();
                            rsc.bid = int.Parse(id_rd[0]);
                            rsc.id = int.Parse(id_rd[1]);
                            rsc.num = int.Parse(id_rd[2]);
                            list.Add(rsc);
                        }
                        RewardPopup.Show(list, null, string.Empty, 95);
                    }
                }
            }
        }
        else
        {
            Alert.Show("分享奖励领取失败！");
        }
    }

    /// <summary>
    /// Dispatches SDK events by type string. Sdk_Login connects and logs in, Sdk_Logout returns to
    /// the login screen, Sdk_Pay starts a recharge, Sdk_Extra handles share results, and Sdk_Init
    /// stores the device id.
    /// </summary>
    private void OnPlatformCallback(string type, object data)
    {
        if (type == "Sdk_Login")
        {
            ASObject obj = data as ASObject;
            if (obj != null)
            {
                // The SDK login continues directly into entering the game once the server login
                // reply arrives.
                mIsEnter = true;

                if (Config.Target == PlatformTarget.AppStore ||
                    Config.Target == PlatformTarget.Android ||
                    Config.Target == PlatformTarget.HappyKnight ||
                    Config.Target == PlatformTarget.VallevexAppStore ||
                    Config.Target == PlatformTarget.NorveTroTencent ||
                    Config.Target == PlatformTarget.BelbeDorHappyKnight ||
                    Config.Target == PlatformTarget.CaltaViaHappyKnight ||
                    Config.Target == PlatformTarget.F3HappyKnight ||
                    Config.Target == PlatformTarget.AppStore1198 ||
                    Config.Target == PlatformTarget.IDSAppStore)
                {
                    // For these targets the username comes from the stored account and replaces
                    // whatever the SDK supplied. For every target the stored password replaces the
                    // SDK's.
                    obj["userName"] = mLoginAccount.username;
                }

                obj["passWord"] = mLoginAccount.password;
                obj["domin_name"] = mChannelValue.host;

                if (Config.Target == PlatformTarget.AppStore1198)
                {
                    obj["sessionId"] = mToken;
                }

                // Same connect-then-push order as DoLogin, but it sends the SDK's fields, so
                // platform_id is not added here.
                mSocketManager.Start(mChannelValue.host, mChannelValue.port);
                mSocketManager.PushMessage(99, 1, obj);
            }
        }
        else if (type == "Sdk_Logout")
        {
            GameManager.GetInstance().RetrunLogin();
        }
        else if (type == "Sdk_Pay")
        {
            ShopModel model = ModelManager.GetModel<ShopModel>();
            ASObject obj = data as ASObject;
            // Only the listed targets handle payment. For the two "AB" platforms, platform_id is
            // overwritten before the request is passed to the same recharge method as the base
            // platform.
            if (Config.Target == PlatformTarget.Tencent ||
                Config.Target == PlatformTarget.BelbeDorTencent)
            {
                if (obj != null)
                {
                    if (Config.Platform == "android_qq")
                    {
                        model.DoQQPhoneRecharge(obj);
                    }
                    else if (Config.Platform == "android_weixin")
                    {
                        model.DoWeiXinRecharge(obj);
                    }
                    else if (Config.Platform == "android_qqAB")
                    {
                        obj["platform_id"] = "android_qqAB";
                        model.DoQQPhoneRecharge(obj);
                    }
                    else if (Config.Platform == "android_weixinAB")
                    {
                        obj["platform_id"] = "android_weixinAB";
                        model.DoWeiXinRecharge(obj);
                    }
                }
            }
            else if (Config.Target == PlatformTarget.AppStore ||
                     Config.Target == PlatformTarget.IDSAppStore ||
                     Config.Target == PlatformTarget.IDSYQCRAppStore ||
                     Config.Target == PlatformTarget.IDSYJNAppStore ||
                     Config.Target == PlatformTarget.IDSYQCRGJBAppStore ||
                     Config.Target == PlatformTarget.IDSYJNOLAppStore ||
                     Config.Target == PlatformTarget.VallevexAppStore)
            {
                if (obj != null)
                {
                    if (Config.Platform == "ios_appstore")
                    {
                        model.DoAPPRecharge(obj);
                    }
                }
            }
        }
        else if (type == "Sdk_Extra")
        {
            // The data is a comma-separated string: field 0 is the share type, field 2 the share
            // platform, and for wechat field 3 the share id. For example "11,x,wechat,5" gives
            // type 11, platform "wechat" and share_id "5". At least three fields are required, or
            // the indexing throws.
            string rst = (string)data;
            Debug.Log("OnPlatformCallback ----- " + rst);

            string[] infos = rst.Split(',');
            int shareType = int.Parse(infos[0]);
            string sharePlatform = infos[2];
            Debug.Log("OnPlatformCallback ----- shareType:" + shareType + ", sharePlatform:" + sharePlatform);

            // Types 10, 11 and 12 all notify Share_wechat; only type 11 goes on to request the
            // reward.
            if (shareType == 10 || shareType == 12 || shareType == 11)
            {
                Debug.Log("OnPlatformCallback ----- 隐藏二维码");
                NotifyAnObserver("Share_wechat", null);
            }

            if (shareType == 11)
            {
                Debug.Log("OnPlatformCallback ----- 请求获取奖励");

                ASObject send = new ASObject();
                if (sharePlatform == "wechat")
                {
                    string id = infos[3];
                    send["stype"] = 1;
                    send["share_id"] = id;
                    Debug.Log("OnPlatformCallback ----- 请求获取奖励 : " + id);
                }
                // The reward request is always sent for type 11, but stype and share_id are filled
                // in only for wechat.
                mSocketManager.PushMessage(25, 19, send);
            }
        }
        else if (type == "Sdk_Init")
        {
            mUdid = data as string;
        }
    }

    /// <summary>
    /// Socket stop is forwarded as ResetLogin only when a view is listening, so a stop with no
    /// login screen open is ignored.
    /// </summary>
    private void OnSocketStop()
    {
        if (HasObserver("ResetLogin"))
        {
            NotifyAnObserver("ResetLogin", null);
        }
    }

    /// <summary>
    /// Linear search returning the first channel whose name matches exactly. It returns null when
    /// the list has not been parsed or no entry matches.
    /// </summary>
    public ChannelValue GetChannelByName(string name)
    {
        if (mChannelCollection == null)
        {
            return null;
        }

        int count = mChannelCollection.Count;
        for (int i = 0; i < count; i++)
        {
            ChannelValue value = mChannelCollection[i] as ChannelValue;
            if (value.name == name)
            {
                return value;
            }
        }
        return null;
    }

    /// <summary>
    /// Marks only the named channel as selected. UpdateItem runs just for entries whose flag
    /// actually changes, so switching channels updates at most two items.
    /// </summary>
    private void UpdateSelectChannel(string name)
    {
        if (mChannelCollection == null)
        {
            return;
        }

        int count = mChannelCollection.Count;
        for (int i = 0; i < count; i++)
        {
            ChannelValue value = mChannelCollection[i] as ChannelValue;
            bool state = value.name == name;
            if (value.isSelected != state)
            {
                value.isSelected = state;
                mChannelCollection.UpdateItem(value);
            }
        }
    }

    /// <summary>
    /// Handles plain-text replies from the HTTP register calls. "error" means the request itself
    /// failed. Otherwise the text is split on ':'; "ok:abc" reports success with "abc", and any
    /// other reply reports field 2 as the message, as in "fail:x:reason" giving "reason".
    /// </summary>
    private void RegisterCallback(object arg)
    {
        string response = arg.ToString();

        if (response == "error")
        {
            NotifyAnObserver("RegisterFailed", "注册失败，请检查网络！");
            return;
        }

        Logger.Log("注册返回: " + response);

        string[] result = response.Split(':');

        if (result[0] == "ok")
        {
            NotifyAnObserver("RegisterSucceed", result[1]);
        }
        else
        {
            NotifyAnObserver("RegisterFailed", result[2]);
        }
    }

    public ListCollection ChannelCollection
    {
        get { return mChannelCollection; }
    }

    public ChannelValue ChannelValue
    {
        get { return mChannelValue; }
    }

    public ChannelValue LastChannel1
    {
        get { return mLastChannel1; }
        set { mLastChannel1 = value; }
    }

    public ChannelValue LastChannel2
    {
        get { return mLastChannel2; }
        set { mLastChannel2 = value; }
    }

    public UdidValue Parameter
    {
        get { return mParameter; }
    }

    /// <summary>
    /// Reads app settings from the first "data" element only and then stops. A null text leaves
    /// Config unchanged, and a missing chargetype makes int.Parse throw.
    /// </summary>
    public void ParseConfigXml(string text)
    {
        if (text == null)
        {
            return;
        }
        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(text));
        XmlTextReader reader = new XmlTextReader(stream);
        // Setting the resolver to null stops the reader from resolving external entities or DTDs.
        reader.XmlResolver = null;
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "data")
            {
                Config.AppID = reader.GetAttribute("appid");
                Config.Version = reader.GetAttribute("version");
                Config.Platform = reader.GetAttribute("platform");
                Config.PackageName = reader.GetAttribute("packagename");
                Config.ChargeType = int.Parse(reader.GetAttribute("chargetype"));
                if (Config.Target == PlatformTarget.PriveVikQuickAndroid)
                {
                    Config.Package = reader.GetAttribute("package");
                }
                break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the channel list from the XML. The "dataset" element fills global Config settings
    /// and each "data" element adds one channel. A previously selected channel is then reselected
    /// by name, or the first channel is chosen, and LoadComplete is raised.
    /// </summary>
    public void ParseChannelXml(string text)
    {
        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(text));
        XmlTextReader reader = new XmlTextReader(stream);
        reader.XmlResolver = null;

        mChannelCollection = new ListCollection();
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "dataset")
                {
                    Config.XmlPath = reader.GetAttribute("datapath");
                    Config.XmlVersion = int.Parse(reader.GetAttribute("version"));
                    // Flags compare against "0", so a missing attribute (null) counts as enabled.
                    // Only an explicit "0" disables vip, story, awaken, share, newHeroShop, skip
                    // and pay.
                    Config.IsShowVip = reader.GetAttribute("vip") != "0";
                    Config.IsShowStory = reader.GetAttribute("story") != "0";
                    Config.Awaken = reader.GetAttribute("awaken") != "0";
                    Config.Share = reader.GetAttribute("share") != "0";
                    Config.NewHeroShop = reader.GetAttribute("newHeroShop") != "0";
                    Config.PreHost = reader.GetAttribute("prehost");
                    Config.IsSkip = reader.GetAttribute("skip") != "0";
                    // version and texturetype are required, because int.Parse throws on a missing
                    // attribute. payWay, relive, script, timeout and groupwar are optional and
                    // leave Config unchanged when absent.
                    Config.TextureType = int.Parse(reader.GetAttribute("texturetype"));
                    var payWayStr = reader.GetAttribute("payWay");
                    if (payWayStr != null)
                    {
                        Config.PayWay = int.Parse(payWayStr);
                    }
                    var reliveStr = reader.GetAttribute("relive");
                    if (reliveStr != null)
                    {
                        Config.Relive = int.Parse(reliveStr);
                    }
                    Config.IsCanPay = reader.GetAttribute("pay") != "0";

                    string script = reader.GetAttribute("script");//当前脚本版本号
                    string timeout = reader.GetAttribute("timeout");//网络请求超时时间
                    string groupwar = reader.GetAttribute("groupwar");//群殴时间

                    if (script != null)
                    {
                        Config.ScriptVersion = int.Parse(script);
                    }
                    if (timeout != null)
                    {
                        Config.Timeout = int.Parse(timeout);
                    }
                    if (groupwar != null)
                    {
                        Config.GroupWarRequestTime = float.Parse(groupwar);
                    }
                }
                else if (reader.Name == "data")
                {
                    // id, port and flag are required integers. bind defaults to 0 when the
                    // attribute is absent.
                    int id = int.Parse(reader.GetAttribute("id"));
                    string name = reader.GetAttribute("name");
                    string host = reader.GetAttribute("host");
                    int port = int.Parse(reader.GetAttribute("port"));
                    int flag = int.Parse(reader.GetAttribute("flag"));
                    int bind = int.Parse(reader.GetAttribute("bind") != null ? reader.GetAttribute("bind") : "0");
                    string serverid = reader.GetAttribute("serverid");

                    ChannelValue value = new ChannelValue();
                    value.id = id;
                    value.name = name;
                    value.host = host;
                    value.port = port;
                    value.flag = flag;
                    value.bind = bind;
                    value.serverid = serverid;
                    value.isSelected = false;
                    mChannelCollection.Add(value);
                }
            }
        }

        // Set Latest Channel
        ChannelValue channel = null;
        // Keeps the user's earlier choice across reloads when that name still exists in the new
        // list.
        if (mChannelValue.name != string.Empty)
        {
            channel = GetChannelByName(mChannelValue.name);
        }
        if (channel == null)
        {
            // Falls back to the first channel, which requires the XML to contain at least one
            // "data" element.
            channel = mChannelCollection[0] as ChannelValue;
        }
        if (channel != null)
        {
            SetChannel(channel, true);
            UpdateSelectChannel(channel.name);
        }

        NotifyAnObserver("LoadComplete", null);
    }

    public void SetAccount(AccountValue value)
    {
        mLoginAccount.username = value.username;
        mLoginAccount.password = value.password;
    }

    /// <summary>
    /// Copies host, name, port, flag, bind and serverid into the owned mChannelValue; id and
    /// isSelected are not copied. Config.Host is updated, the selection flags are synced, and
    /// SetChannel is raised only when notify is true.
    /// </summary>
    public void SetChannel(ChannelValue value, bool notify)
    {
        Config.Host = value.host;
        mChannelValue.name = value.name;
        mChannelValue.host = value.host;
        mChannelValue.port = value.port;
        mChannelValue.flag = value.flag;
        mChannelValue.bind = value.bind;
        mChannelValue.serverid = value.serverid;
        UpdateSelectChannel(value.name);
        if (notify)
        {
            NotifyAnObserver("SetChannel", value);
        }
    }

    /// <summary>
    /// Entry point after login. Without a username it fails at once. If the stored login payload
    /// came from another channel, or no login has happened yet, it logs in again with mIsEnter set,
    /// and LoginCallback calls back here. Otherwise status 1 asks the view to create a character
    /// and status 2 enters directly.
    /// </summary>
    public void DoEnter()
    {
        if (mLoginAccount.username == string.Empty)
        {
            NotifyAnObserver("EnterFailed", "请先登录一个账号!!");
            return;
        }

        //执行登录到当前账号的操作
        if (mLoginChannel == null || mLoginChannel != mChannelValue.name)
        {
            mIsEnter = true;
            DoLogin(mLoginAccount);
        }
        else
        {
            if (mParameter.status == 1)
            {
                NotifyAnObserver("CreateCharacter", null);
            }
            else if (mParameter.status == 2)
            {
                DoRawEnter();
            }
            else
            {
                NotifyAnObserver("EnterFailed", "登录异常!!");
            }

        }
    }

    /// <summary>
    /// An empty username first fetches a visitor account, with mIsAgainGetAccount flagged so the
    /// callback continues. Otherwise the given account is stored and the platform login starts.
    /// </summary>
    public void DoFastLogin(AccountValue account)
    {
        if (account.username == string.Empty)
        {
            mIsAgainGetAccount = true;
            GetVisitorAccount();
        }
        else
        {
            SetAccount(account);
            DoPlatformLogin();
        }
    }

    /// <summary>
    /// Connects to the selected channel before pushing the 99/1 login, so the message goes to that
    /// channel's host and port. The reply arrives in LoginCallback.
    /// </summary>
    public void DoLogin(AccountValue account)
    {
        ASObject obj = new ASObject();
        obj["userName"] = account.username;
        obj["passWord"] = account.password;
        obj["domin_name"] = mChannelValue.host;
        obj["platform_id"] = Config.Platform;

        mSocketManager.Start(mChannelValue.host, mChannelValue.port);
        mSocketManager.PushMessage(99, 1, obj);
    }

    /// <summary>
    /// Flags the pending creation so that EnterCallback can send the platform's "new character"
    /// report, then sends 1/1 using the ids and sign from the last login payload.
    /// </summary>
    public void DoCreate(string nickname, int sex)
    {
        isCreateCharacter = true;
        ASObject obj = new ASObject();

        obj["p_name"] = mParameter.p_name;
        obj["p_uid"] = mParameter.p_uid;
        obj["userName"] = nickname;
        obj["user_id"] = mParameter.user_id;
        obj["server_id"] = mParameter.server_id;
        obj["sex_id"] = sex;
        obj["sign"] = mParameter.check_key;
        obj["domin_name"] = mChannelValue.host;

        mSocketManager.PushMessage(1, 1, obj);
    }

    /// <summary>
    /// Sends the 1/2 enter request with the same identity fields and sign as DoCreate. It assumes a
    /// successful login has filled mParameter.
    /// </summary>
    public void DoRawEnter()
    {
        ASObject obj = new ASObject();

        obj["p_uid"] = mParameter.p_uid;
        obj["p_name"] = mParameter.p_name;
        obj["user_id"] = mParameter.user_id;
        obj["server_id"] = mParameter.server_id;
        obj["sign"] = mParameter.check_key;
        obj["domin_name"] = mChannelValue.host;

        mSocketManager.PushMessage(1, 2, obj);
    }

    /// <summary>
    /// The SDK reports its result later through OnPlatformCallback as Sdk_Login.
    /// </summary>
    public void DoPlatformLogin(string type = "")
    {
        mPlatformManager.Login(type);
    }

    /// <summary>
    /// The nickname is read back from this request in ChangeCallback.
    /// </summary>
    public void DoChangeName(string nickname)
    {
        ASObject obj = new ASObject();

        obj["nickname"] = nickname;

        mSocketManager.PushMessage(1, 10, obj);
    }

    /// <summary>
    /// repassword repeats the password, so the confirmation always matches.
    /// </summary>
    public void DoTestRegister(string username, string password)
    {
        IDictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
        data.Add("username", username);
        data.Add("password", password);
        data.Add("repassword", password);

        string url = "http://develop.game-server.example/api/xy_dev/register.php";
        HttpHelper.CreatePostHttpResponse(url, data, RegisterCallback, 10000);
    }


    /// <summary>
    /// The token is the MD5 of the username joined with a fixed suffix. DoF3Register and
    /// DoGalriniaRegister build the same fields and differ only in the request path on the channel
    /// host.
    /// </summary>
    public void DoRegister(string username, string password)
    {
        IDictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
        data.Add("username", username);
        data.Add("password", password);
        data.Add("token", MD5.GetMd5String(username + "TOKEN_SALT_PLACEHOLDER"));

        string url = "http://" + mChannelValue.host + "/api/appstore/register.php ";
        HttpHelper.CreatePostHttpResponse(url, data, RegisterCallback, 10000);
    }

    public void DoF3Register(string username, string password)
    {
        IDictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
        data.Add("username", username);
        data.Add("password", password);
        data.Add("token", MD5.GetMd5String(username + "TOKEN_SALT_PLACEHOLDER"));

        string url = "http://" + mChannelValue.host + "/api/f3/register.php";
        HttpHelper.CreatePostHttpResponse(url, data, RegisterCallback, 10000);
    }

    public void DoGalriniaRegister(string username, string password)
    {
        IDictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
        data.Add("username", username);
        data.Add("password", password);
        data.Add("token", MD5.GetMd5String(username + "TOKEN_SALT_PLACEHOLDER"));

        string url = "http://" + mChannelValue.host + "/api/pelvivex/register.php";
        HttpHelper.CreatePostHttpResponse(url, data, RegisterCallback, 10000);
    }


    //1198平台注册
    public void DoAppleStore1198Register(string username, string password)
    {
        // Seconds since 1970 are measured from a local-time epoch against local now and rounded
        // half away from zero; for example, 10.5 seconds becomes 11.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
        DateTime nowTime = DateTime.Now;
        long time = (long)Math.Round((nowTime - startTime).TotalSeconds, MidpointRounding.AwayFromZero);
        // The signed string lists appid, passwd, time and username in that order, followed by a
        // fixed key. The password is MD5-hashed inside it and hashed again as sent, and the whole
        // string is then MD5-hashed into sign.
        string sign_value = "appid=APP_ID_PLACEHOLDER" + "&passwd=" + MD5.GetMd5String(password) + "&time=" + time + "&username=" + username + "SIGN_KEY_PLACEHOLDER";
        IDictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
        data.Add("username", username);
        data.Add("passwd", MD5.GetMd5String(password));
        data.Add("appid", "APP_ID_PLACEHOLDER");
        data.Add("time", time.ToString());
        data.Add("sign", MD5.GetMd5String(sign_value));
        data.Add("platform", "2");//应用平台 1.安卓 2.苹果
        data.Add("muid", mUdid);//设备码

        string url = "http://api.1198.com/register.php";
        HttpHelper.CreatePostHttpResponse(url, data, Register1198Callback, 10000);
        // The connecting indicator stays up until Register1198Callback hides it.
        ConnectAlert.Show(true);
    }

    //1198平台注册回调
    private void Register1198Callback(object data)
    {
        ConnectAlert.Hide();
        string response = data.ToString();
        string retcode = string.Empty;//反应是否成功
        string token = string.Empty;//会话专用密钥
        string uid = string.Empty;//用户UID
        string res = string.Empty;//原因
        if (response == "error")
        {
            NotifyAnObserver("RegisterFailed", "注册失败，请检查网络！");
            return;
        }
        JsonReader reader = new JsonReader(data as string);
        while (reader.Read())
        {
            // Each property-name token is followed by reading once more to land on its value.
            // Properties are matched at any depth, and a later one with the same name overwrites
            // an earlier value.
            if (reader.Token.ToString() == "PropertyName")
            {
                if (reader.Value.ToString() == "res")
                {
                    reader.Read();
                    res = reader.Value.ToString();
                }
                else if (reader.Value.ToString() == "token")
                {
                    reader.Read();
                    token = reader.Value.ToString();
                }
                else if (reader.Value.ToString() == "uid")
                {
                    reader.Read();
                    uid = reader.Value.ToString();
                }
                else if (reader.Value.ToString() == "retcode")
                {
                    reader.Read();
                    retcode = reader.Value.ToString();
                }
            }
        }
        if (retcode.Equals("1"))
        {
            mToken = token;
            mUid = uid;
            NotifyAnObserver("RegisterSucceed", "注册成功");
        }
        else
        {
            NotifyAnObserver("RegisterFailed", res);
        }
    }

    //苹果1198平台登录
    public void DoAppStore1198Login(AccountValue account)
    {
        mLoginAccount = account;
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
        DateTime nowTime = DateTime.Now;
        long time = (long)Math.Round((nowTime - startTime).TotalSeconds, MidpointRounding.AwayFromZero);
        string sign_value = "appid=APP_ID_PLACEHOLDER" + "&passwd=" + MD5.GetMd5String(account.password) + "&time=" + time + "&username=" + account.username + "SIGN_KEY_PLACEHOLDER";
        IDictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
        data.Add("username", account.username);
        data.Add("passwd", MD5.GetMd5String(account.password));
        data.Add("appid", "APP_ID_PLACEHOLDER");
        data.Add("time", time.ToString());
        data.Add("sign", MD5.GetMd5String(sign_value));
        data.Add("platform", "2");//应用平台 1.安卓 2.苹果
        string url = "http://api.1198.com/login.php";
        HttpHelper.CreatePostHttpResponse(url, data, Login1198Callback, 10000);
        ConnectAlert.Show(true);
    }

    //1198平台登录回调
    private void Login1198Callback(object data)
    {
        ConnectAlert.Hide();
        string response = data.ToString();
        string retcode = string.Empty;//反应是否成功
        string token = string.Empty;//会话专用密钥
        string uid = string.Empty;//用户UID
        string res = string.Empty;//原因

        if (response == "error")
        {
            NotifyAnObserver("RegisterFailed", "登录失败，请检查网络！");
            return;
        }

        JsonReader reader = new JsonReader(data as string);
        while (reader.Read())
        {
            if (reader.Token.ToString() == "PropertyName")
            {
                if (reader.Value.ToString() == "res")
                {
                    reader.Read();
                    res = reader.Value.ToString();
                }
                else if (reader.Value.ToString() == "token")
                {
                    reader.Read();
                    token = reader.Value.ToString();
                }
                else if (reader.Value.ToString() == "uid")
                {
                    reader.Read();
                    uid = reader.Value.ToString();
                }
                else if (reader.Value.ToString() == "retcode")
                {
                    reader.Read();
                    retcode = reader.Value.ToString();
                }
            }
        }
        // On success the platform login starts, and its Sdk_Login event then sends mToken as
        // sessionId for the AppStore1198 target.
        if (retcode.Equals("1"))
        {
            mToken = token;
            mUid = uid;
            NotifyAnObserver("LoginSucceed", mLoginAccount);
            PlatformManager.GetInstance().Login(string.Empty);
        }
        else
        {
            NotifyAnObserver("LoginFailed", res);
        }
    }

    //获取游客账号
    public void GetVisitorAccount()
    {
        if (mChannelValue.host == null || mChannelValue.host == string.Empty)
        {
            return;
        }

        var timestamp = TimeHelper.ConvertDateTimeInt(DateTime.Now);

        IDictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string>();
        data.Add("timestamp", timestamp.ToString());
        data.Add("token", MD5.GetMd5String(timestamp + "TOKEN_SALT_PLACEHOLDER"));
        
        string url = "http://" + mChannelValue.host + "/api/appstore/taste.php";

        HttpHelper.CreatePostHttpResponse(url, data, GetVisitorAccountCallback, 10000);
        ConnectAlert.Show(true);
    }

    /// <summary>
    /// A reply of the form "ok:user:pass" becomes the login account. The platform login continues
    /// only when DoFastLogin asked for it, and that flag is then cleared. Null or empty replies are
    /// ignored without a message.
    /// </summary>
    private void GetVisitorAccountCallback(object data)
    {
        ConnectAlert.Hide();

        if (data != null && data.ToString() != string.Empty)
        {
            string[] result = data.ToString().Split(':');

            if (result[0] == "ok")
            {
                string[] resultInfos = data.ToString().Split(':');
                mLoginAccount.username = resultInfos[1];
                mLoginAccount.password = resultInfos[2];

                if (mIsAgainGetAccount)
                {
                    LabelAlert.Show("获取游客账号成功");
                    SetAccount(mLoginAccount);
                    DoPlatformLogin();
                    mIsAgainGetAccount = false;
                }
            }
            else
            {
                LabelAlert.Show("获取游客账号失败");
            }
        }
    }

    /// <summary>
    /// Posts to the given URL with no form data; the reply is forwarded to GetGameVersion
    /// observers.
    /// </summary>
    public void GetGameVersion(string url)
    {
        HttpHelper.CreatePostHttpResponse(url, null, GetGameVersionCallback, 10000);
    }

    private void GetGameVersionCallback(object obj)
    {
        if (obj != "error")
        {
            NotifyAnObserver("GetGameVersion", obj);
        }
    }

    public AccountValue LoginAccount
    {
        get { return mLoginAccount; }
    }

    /// <summary>
    /// Detaches the platform callback so that later SDK events no longer reach this model after it
    /// is destroyed.
    /// </summary>
    public override void Destroy()
    {
        mPlatformManager.Callback = null;
        base.Destroy();
    }
}
