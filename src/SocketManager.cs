/*
 * Wraps one Network.SocketClient as a process-wide singleton that sends numbered requests and
 * routes responses to callbacks registered per destination and command. Each outgoing message gets
 * an increasing sequence number. Its arguments are cached under sequence, destination and command,
 * so OnReceive can pass both the response and the original request to the callback. Keys of the
 * form dest-cmd also decide whether a waiting indicator is shown while a request is pending. The
 * listener methods react to connect, disconnect and failure by hiding that indicator and showing
 * alerts that either reconnect or return to login.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Socket管理器
/// </summary>
internal class SocketManager : Network.ISocketListener
{
    private Network.SocketClient mSocketClient;
    
    private string mHost;
    private int mPort;
    /// <summary>
    /// Sequence counter. PushMessage pre-increments it, so the first message carries 1.
    /// </summary>
    private int mSN;
    /// <summary>
    /// Set in OnConnected and cleared in Stop. PushMessage shows the waiting indicator only while
    /// it is true.
    /// </summary>
    private bool mConnected;

    /// <summary>
    /// Multicast delegates keyed by dest-cmd. Several callbacks on one key are combined, and all of
    /// them run on each response.
    /// </summary>
    private Dictionary<string, SocketCallback> mCallbackDelegates;
    /// <summary>
    /// Request arguments keyed by sn-dest-cmd. An entry is removed only when OnReceive finds a
    /// callback for that response's command.
    /// </summary>
    private Dictionary<string, ASObject> mRequestArgs;
    /// <summary>
    /// Per dest-cmd flag set by RegisterCallback. It controls whether requests show the indicator
    /// and responses hide it.
    /// </summary>
    private Dictionary<string, bool> mConnectPolicy;

    /// <summary>
    /// One shared empty object, sent and cached for every request that passes no arguments.
    /// </summary>
    private ASObject mDefaultArg;

    public VoidEventHandler onStop;
    
    private SocketManager()
    {
        mSocketClient = new Network.SocketClient(this);
        mCallbackDelegates = new Dictionary<string, SocketCallback>();
        mRequestArgs = new Dictionary<string, ASObject>();
        mConnectPolicy = new Dictionary<string, bool>();
        mDefaultArg = new ASObject();
    }

    private static SocketManager mInstance = null;

    /// <summary>
    /// Created on the first call. After DisposeInstance, the next call builds a fresh instance with
    /// a new client and empty tables.
    /// </summary>
    public static SocketManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SocketManager();
        }
        return mInstance;
    }

    public static void DisposeInstance()
    {
        if (mInstance != null)
        {
            mInstance.Destroy();
            mInstance = null;
        }
    }


    /// <summary>
    /// dest 3 and cmd 12 give "3-12". CreateSnKey with sn 5 and the same pair gives "5-3-12".
    /// </summary>
    private string CreateKey(int dest, int cmd)
    {
        return string.Format("{0}-{1}", dest, cmd);
    }
    private string CreateSnKey(int sn, int dest, int cmd)
    {
        return string.Format("{0}-{1}-{2}", sn, dest, cmd);
    }

    public void Start(string host, int port)
    {
        OnLog(host + ":" + port + "   Connecting...");

        // Shows the indicator with false before connecting. OnConnected or the failure handlers
        // hide it again.
        ConnectAlert.Show(false);

		mHost = host;
		mPort = port;
		mSocketClient.Start(host, port);
    }

    /// <summary>
    /// Reconnects to the last endpoint given to Start(host, port), and does nothing if none was
    /// stored.
    /// </summary>
    public void Start()
    {
        if (mHost != null && mHost != string.Empty)
        {
            Start(mHost, mPort);
        }
    }

    /// <summary>
    /// OnDisconnected calls Stop() itself with the default false. A reconnecting stop therefore
    /// runs onStop twice but does not recurse any further.
    /// </summary>
    public void Stop(bool reconnect = false)
    {
        OnLog("Socket stop.");
        
        mConnected = false;
        mSocketClient.Stop();

        if (onStop != null)
        {
            onStop();
        }

        if (reconnect)
        {
            OnDisconnected();
        }
    }

    /// <summary>
    /// Passes frame time to the client; nothing else in this class advances it.
    /// </summary>
    public void Update(float deltaTime)
    {
        mSocketClient.Update(deltaTime);
    }

    /// <summary>
    /// 注册回调
    /// </summary>
    /// <param name="dest"></param>
    /// <param name="cmd"></param>
    /// <param name="callback"></param>
    /// <param name="isShowConnecting"></param>
    public void RegisterCallback(int dest, int cmd, SocketCallback callback, bool isShowConnecting = true)
    {
        string key = CreateKey(dest, cmd);

        if (!mCallbackDelegates.ContainsKey(key))
        {
            mCallbackDelegates.Add(key, callback);
        }
        else
        {
            // Adding the same callback twice makes it run twice per response, until it has been
            // removed once for each add.
            mCallbackDelegates[key] += callback;
        }

        if (!mConnectPolicy.ContainsKey(key))
        {
            mConnectPolicy.Add(key, isShowConnecting);
        }
        else
        {
            // The latest registration sets the indicator policy for every callback on this key.
            mConnectPolicy[key] = isShowConnecting;
        }
    }

    /// <summary>
    /// 注册协议
    /// </summary>
    /// <param name="dest"></param>
    /// <param name="cmd"></param>
    /// <param name="type"></param>
    public void RegisterProtocol(int dest, int cmd, Type type)
    {
        string key = CreateKey(dest, cmd);
        mSocketClient.RegisterProtocol(key, type);
    }

    public void RemoveCallback(int dest, int cmd, SocketCallback callback)
    {
        string key = CreateKey(dest, cmd);
        if (mCallbackDelegates.ContainsKey(key))
        {
            // Delegate subtraction removes one occurrence. The key is dropped once no callback
            // remains, but its indicator policy stays.
            mCallbackDelegates[key] -= callback;
            if (mCallbackDelegates[key] == null)
            {
                mCallbackDelegates.Remove(key);
            }
        }
    }

    /// <summary>
    /// 送出讯息
    /// </summary>
    /// <param name="dest"></param>
    /// <param name="cmd"></param>
    /// <param name="args">request arguments</param>
    public void PushMessage(int dest, int cmd, ASObject args = null)
    {
        // A null args is replaced, so encoding and caching always receive an object.
        if (args == null) { args = mDefaultArg; }

        // 打包参数
        Network.SocketProtocol message = new Network.SocketProtocol();
        message.Sn = ++mSN;
        message.Dest = dest;
        message.Cmd = cmd;
        message.Time = 0;
        message.Request = Network.AMFCoder.Encode(args);

        // 送出讯息
        mSocketClient.PushMessage(message);

        // 缓存送出去的参数
        string SnKey = CreateSnKey(message.Sn, dest, cmd);
		mRequestArgs.Add(SnKey, args);

        // 显示 "正在连接" 提示框
        string CmdKey = CreateKey(message.Dest, message.Cmd);

        // Needs a live connection and a true policy for the key; a key that was never registered
        // shows nothing.
        if (mConnected && mConnectPolicy.ContainsKey(CmdKey) && mConnectPolicy[CmdKey])
        {
            ConnectAlert.Show(true);
        }

        OnLog("傳送資料: " + message.Dest + " - " + message.Cmd + " - " + message.Sn + "\nvalue:" + ObjectHelper.GetString(args));
    }

    /// <summary>
    /// 消毁
    /// </summary>
    public void Destroy()
    {
        // Drops the references to the client and the tables. DisposeInstance calls this and then
        // clears the singleton reference.
        mSocketClient = null;
        mCallbackDelegates = null;
        mRequestArgs = null;
        mConnectPolicy = null;
    }

    #region Network.ISocketListener 成员

    /// <summary>
	/// 连线回报
	/// </summary>
	public void OnConnected()
	{
		mConnected = true;
        ConnectAlert.Hide();
	}

    /// <summary>
    /// 断线回报
    /// </summary>
    public void OnDisconnected()
    {
        // Stop() runs first with the default false, so this handler is not entered again.
        Stop();

        ConnectAlert.Hide();

        // An is_newer of 0 returns the player to login after the alert; any other value tries to
        // reconnect.
        if (GlobalModel.GetUser().is_newer == 0)
        {
            Alert.Show("主人您的網路狀態不穩定\n網路連線已斷開，請重新登陸。", "提示", AlertButtonEvent.OK, null, delegate(uint detail)
            {
                GameManager.GetInstance().RetrunLogin();
            });
        }
        else
        {
            BattleModel battleModel = ModelManager.GetModel<BattleModel>();

            // Outside battle the reconnect starts without asking. In battle the player confirms
            // first, and ErrorBattle(0) is then called on the battle model.
            if (!battleModel.IsBattle)
            {
                GameManager.GetInstance().Reconnect();
            }
            else
            {
                // 连线中断
                Alert alert = Alert.Show("主人您的網路狀態不穩定\n網路連線已斷開，請嘗試重新連線。", "提示", AlertButtonEvent.OK, null, delegate(uint detail)
                {
                    GameManager.GetInstance().Reconnect();

                    // 连线中断则战报战斗失败
                    battleModel.ErrorBattle(0);
                });

                // Relabels the confirm button of the alert just shown.
                alert.LabelYes = "重新連線";
            }
        }
    }

    /// <summary>
    /// 连线失败回报
    /// </summary>
    public void OnConnectFailed(int error)
    {
        Stop();

        ConnectAlert.Hide();

        Alert.Show("連線伺服器失敗!\n請檢查您的網路狀態", "提示", AlertButtonEvent.OK, null, delegate(uint detail)
        {
            GameManager.GetInstance().RetrunLogin();
        });
    }

    /// <summary>
    /// 接收失败回报
    /// </summary>
    public void OnReceiveFailed(int error)
    {
        // Only hides the indicator. Unlike the other failure handlers, it does not stop the
        // socket.
        ConnectAlert.Hide();
    }

    /// <summary>
    /// 传送资料回报
    /// </summary>
    public void OnSend(Network.SocketProtocol message)
    {

    }

    /// <summary>
    /// 接收资料回报
    /// </summary>
    public void OnReceive(Network.SocketProtocol message)
    {
        // as yields null when the decoded response is not an ASObject. That null is logged and
        // passed to the callback.
        ASObject args = message.Response as ASObject;
		OnLog("返回資料: " + message.Dest + " - " + message.Cmd + " - " + message.Sn + "\nvalue:" + ObjectHelper.GetString(args));
        
        string cmdKey = CreateKey(message.Dest, message.Cmd);
        
        // Hides the indicator only for keys registered with the policy on, matching the check in
        // PushMessage.
        if (mConnectPolicy.ContainsKey(cmdKey) && mConnectPolicy[cmdKey])
        {
            ConnectAlert.Hide();
        }

		// Responses for unregistered commands are logged and go no further, and their cached
		// request stays in mRequestArgs.
		if (mCallbackDelegates.ContainsKey(cmdKey) && mCallbackDelegates[cmdKey] != null)
        {
			string snKey = CreateSnKey(message.Sn, message.Dest, message.Cmd);
            ASObject request = null;
            
			// request stays null when nothing was cached under this sn, dest and cmd, so callbacks
			// receive null as their second argument in that case.
			if (mRequestArgs.ContainsKey(snKey))
            {
                request = mRequestArgs[snKey];
                mRequestArgs.Remove(snKey);
            }
			
			mCallbackDelegates[cmdKey](args, request);
        }
    }

    /// <summary>
    /// 讯息日志
    /// </summary>
    public void OnLog(string msg)
    {
        Logger.Log(msg);
    }

    #endregion

    public bool IsConnected
    {
        get { return mConnected; }
    }
}
