/*
 * A popup for two tasks: binding the current login to a new username and password, or changing the
 * password. The static mOpenType picks the task. Show loads and opens one window at a time. Start
 * relabels the form for the chosen task. The confirm button validates the inputs and posts them to
 * the edit-login endpoint. On an "ok" reply, the callback writes the new credentials to
 * PlayerPrefs and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BindAccountController : UIAutoCommitBehaviour
{
    /// <summary>
    /// Root object under which the form labels, inputs, title and confirm button are looked up.
    /// </summary>
    private GameObject mBind;
    private UILabel mUserName;
    private UILabel mPassword;

    /// <summary>
    /// In bind mode this holds the new account name; in change-password mode it holds the old
    /// password.
    /// </summary>
    private UIInput mBindUsername;
    /// <summary>
    /// New password and its confirmation; the bind button is refused unless both are equal.
    /// </summary>
    private UIInput mBindPassword1;
    private UIInput mBindPassword2;

    private UILabel mTitle;
    private UILabel mBindLabel;

    /// <summary>
    /// The one live window; Show only loads and instantiates the prefab while this is null.
    /// </summary>
    private static BindAccountController mInstance = null;

    private LoginModel mModel;

    protected override void Start()
    {
        mBind = UnityHelper.GetObject(transform, "Bind");
        mUserName = UnityHelper.GetLabel(mBind, "Form/Username/Label");
        mPassword = UnityHelper.GetLabel(mBind, "Form/Password1/Label");

        mBindUsername = UnityHelper.Get<UIInput>(mBind, "Form/Username/Input");
        mBindPassword1 = UnityHelper.Get<UIInput>(mBind, "Form/Password1/Input");
        mBindPassword2 = UnityHelper.Get<UIInput>(mBind, "Form/Password2/Input");

        mTitle = UnityHelper.GetLabel(mBind, "Title");
        mBindLabel = UnityHelper.GetLabel(mBind, "Bind/Label");

        UIButton btnBind = UnityHelper.GetButton(mBind, "Bind");
        UIButton btnClose = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(btnBind.onClick, OnBindAccount);
        EventDelegate.Add(btnClose.onClick, OnClose);

        mModel = ModelManager.GetModel<LoginModel>();

        // Start reads mOpenType, which Show assigns before the window opens; any value other than
        // "bindAccount" gives the change-password labels.
        if (mOpenType == "bindAccount")
        {
            mUserName.text = "賬號：";
            mPassword.text = "密碼：";

            mBindUsername.defaultText = "點選輸入賬號";

            mTitle.text = "繫結賬號";
            mBindLabel.text = "確認繫結";
        }
        else
        {
            mUserName.text = "舊密碼：";
            mPassword.text = "新密碼：";

            mBindUsername.defaultText = "點選輸入舊密碼";
            mBindPassword1.defaultText = "點選輸入新密碼";

            mTitle.text = "修改密碼";
            mBindLabel.text = "確認修改";
        }

        base.Start();
    }

    private void OnDestroy()
    {
        
    }

    private void OnBindAccount()
    {
        // Only the first two inputs are checked for empty here; an empty confirmation is caught by
        // the mismatch test below, unless the first password is empty too.
        if (mBindUsername.value.Length == 0 || mBindPassword1.value.Length == 0)
        {
            if (mOpenType == "bindAccount")
            {
                Alert.Show("賬號或密碼不能為空！");
            }
            else
            {
                Alert.Show("新密碼或舊密碼不能為空！");
            }
            
            return;
        }

        if (mBindPassword1.value != mBindPassword2.value)
        {
            Alert.Show("兩次密碼不一致！");
            return;
        }

        // A request is only sent for this platform target; on any other target, valid input does
        // nothing.
        if (Config.Target == PlatformTarget.VallevexAppStore)
        {
            if (mOpenType == "bindAccount")
            {
                DoBindAccount();
            }
            else
            {
                DoChangePassword();
            }
            return;
        }
    }

    //////////////////////////////////////////////////////////////
    // public
    //////////////////////////////////////////////////////////////
    private static string mOpenType = null;
    public static void Show(string type)
    {
        // If a window already exists, neither the type nor Open is applied again; the existing
        // window is only invalidated for a redraw.
        if(mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("BindAccountWindow", "Setting");
            GameObject bind = GameObject.Instantiate(go) as GameObject;
            mInstance = bind.GetComponent<BindAccountController>();

            // Set before Open, so the instance's later Start sees the requested mode.
            mOpenType = type;
            mInstance.Open();
        }
        
        mInstance.InvalidNow();
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true);
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClose();
        }
    }

    /// <summary>
    /// Relies on mInstance being set; it is called from the HTTP callbacks while the window is
    /// still open.
    /// </summary>
    public static void SaveAccount(string type = "")
    {
        mInstance.OnSave(type);
        mInstance.OnClose();
    }

    //////////////////////////////////////////////////////////////
    // protected & private
    //////////////////////////////////////////////////////////////
    public void OnSave(string type = "")
    {
        // "bind" stores the new username and password and sets isGuest to 0; any other type
        // replaces only the stored password.
        if (type == "bind")
        {
            PlayerPrefs.SetString("username", mBindUsername.value);
            PlayerPrefs.SetString("password", mBindPassword1.value);
            PlayerPrefs.SetInt("isGuest", 0);
        }
        else
        {
            PlayerPrefs.SetString("password", mBindPassword1.value);
        }
    }

    private void DoBindAccount()
    {
        IDictionary<string, string> posts = new Dictionary<string, string>();
        // Old credentials come from the login model; the new name and password come from the form.
        posts.Add("oName", mModel.LoginAccount.username);
        posts.Add("oPwd", mModel.LoginAccount.password);
        posts.Add("newNmae", mBindUsername.value);
        // Sends the confirmation field, which OnBindAccount has already checked equals
        // mBindPassword1, the value OnSave stores.
        posts.Add("newPwd", mBindPassword2.value);
        // The token is the MD5 of the current username followed by the new username and a fixed
        // suffix.
        posts.Add("token", MD5.GetMd5String((mModel.LoginAccount.username + mBindUsername.value) + "<TOKEN_SALT>"));

        string url = "https://" + Config.Host + "/api/appstore/u.editlogin.php";
        HttpHelper.CreatePostHttpResponse(url, posts, BindAccountCallback, 10000);

        // Stays visible until the callback hides it.
        ConnectAlert.Show();
    }

    private void DoChangePassword()
    {
        IDictionary<string, string> posts = new Dictionary<string, string>();
        posts.Add("oName", mModel.LoginAccount.username);
        // The old password comes from the first input, and the name is unchanged, so newNmae
        // repeats the current username.
        posts.Add("oPwd", mBindUsername.value);
        posts.Add("newNmae", mModel.LoginAccount.username);
        posts.Add("newPwd", mBindPassword2.value);
        // Because the name does not change, the token hashes the current username twice before the
        // suffix.
        posts.Add("token", MD5.GetMd5String((mModel.LoginAccount.username + mModel.LoginAccount.username) + "<TOKEN_SALT>"));

        string url = "https://" + Config.Host + "/api/appstore/u.editlogin.php";
        HttpHelper.CreatePostHttpResponse(url, posts, ChangePasswordCallback, 10000);

        ConnectAlert.Show();
    }

    private void BindAccountCallback(object data)
    {
        ConnectAlert.Hide();

        // The reply is split on ':'. For example, a reply starting with "ok" saves and closes;
        // otherwise the third field is shown as the message. A null or empty reply only hides the
        // connecting alert.
        if (data != null && data.ToString() != string.Empty)
        {
            string[] result = data.ToString().Split(':');
            if (result[0] == "ok")
            {
                // SaveAccount reads the inputs before closing the window, so the order inside it
                // matters.
                SaveAccount("bind");
                LabelAlert.Show("繫結賬號成功");
            }
            else
            {
                LabelAlert.Show(result[2]);
            }
        }
    }

    private void ChangePasswordCallback(object data)
    {
        ConnectAlert.Hide();

        if (data != null && data.ToString() != string.Empty)
        {
            string[] result = data.ToString().Split(':');
            if (result[0] == "ok")
            {
                // "changePassword" takes the else branch in OnSave, so only the password is
                // stored.
                SaveAccount("changePassword");
                LabelAlert.Show("修改密碼成功");
            }
            else
            {
                LabelAlert.Show(result[2]);
            }
        }
    }

    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
