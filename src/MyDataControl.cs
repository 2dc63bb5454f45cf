/*
 * Scene component reached through share(), which returns whichever instance ran Awake last. It
 * picks the login screen type from network state and saved login info. It reports login outcomes
 * through a callback that is cleared after one successful delivery. It also reads the local data
 * file by decoding its bytes as UTF-8, decrypting them with MyDESCrypto and parsing the result as
 * JSON.
 */
using UnityEngine;
using System.Text;
using Dalnero.Platform;

public class MyDataControl : MonoBehaviour {

    /// <summary>
    /// Values returned by getlLoginUIType to pick which login screen to show.
    /// </summary>
    public enum loginUITypeEnum
    {
        qq_yk = 0,
        qh_ks = 1,
    }

    public enum loginCallbackTypeEnum
    {
        QQLOGIN_OFFLINE = 0,
        QQLOGIN_RemoveLocalData = 1,

        QQLOGIN_BindLocalData = 2,
    }

    /// <summary>
    /// Stored by qqLogin and fired at most once per successful delivery by callbackDele.
    /// </summary>
    public delegate void delegateLoginCallbackType(loginCallbackTypeEnum type_);

    ////////////////--datafile------////////////
    private const int dataVersion = 1;          //数据版本控制

    int dataIndex = 0;

    string nickName = null;
    string pictureURL = null;
    string pictureFile = null;

    string userID = null;
    string openID = null;

    //数据
    int gameMoney = 0;
    int skillNum1 = 0;
    int skillNum2 = 0;
    int skillNum3 = 0;
    int scoreHigh = 0;
    delegateLoginCallbackType loginCallback = null;

    /// <summary>
    /// Same file name for reading in readMyataFile and writing in writeAndSendMydata.
    /// </summary>
    static string datafileName = "dassios.op";
    string dataToString()
    {
        JSONObject mydatatoserverJSON = new JSONObject();

        return null;
    }
    void DataFromString()
    {
    }
    ///////EndFile//////////
    public loginUITypeEnum getlLoginUIType()
    {
        // No network always gives qq_yk. With a network, saved login info selects qh_ks; otherwise
        // qq_yk.
        bool issetwork_t = NetTools.isNetworkConnection();
        if (!issetwork_t) return loginUITypeEnum.qq_yk;
        bool isHaveqqlogin_t = isHaveQQloginInfo();
        if (isHaveqqlogin_t)
        {
            return loginUITypeEnum.qh_ks;
        }
        return loginUITypeEnum.qq_yk;
    }

    public void qqLogin(delegateLoginCallbackType dlct)
    {
        // The callback is stored before the checks so that the offline path can report
        // QQLOGIN_OFFLINE at once, inside this call.
        loginCallback = dlct;

        bool issetwork_t = NetTools.isNetworkConnection();
        if (!issetwork_t)
        {
            callbackDele(loginCallbackTypeEnum.QQLOGIN_OFFLINE);
            return;
        }
        bool isHaveqqlogin_t = isHaveQQloginInfo();
        if (isHaveqqlogin_t)
        {
            return;
        }
    }

    public void qqloginRemoveLocalData(bool isRemove_)
    {
    }

    public void qqloginBindLocalData(bool isBind)
    {
        // Only false fires a result. True returns without calling back, so the stored callback
        // stays pending.
        if (!isBind)
        {
            callbackDele(loginCallbackTypeEnum.QQLOGIN_RemoveLocalData);
        }
    }

    public void qqTokenOpenid(string token_, string openid_)
    {
        // With isDataBind set to false, the QQLOGIN_RemoveLocalData branch below is always the one
        // taken.
        bool isDataBind = false;

        if (isDataBind)
        {
            callbackDele(loginCallbackTypeEnum.QQLOGIN_BindLocalData);
            return;
        }

        callbackDele(loginCallbackTypeEnum.QQLOGIN_RemoveLocalData);
    }

    public void qqNamePic(string name_, string picUrl_)
    {
    }

    //visitorLogin 访客登录注册
    public bool visitorLogin()
    {
        return false;
    }

    public void newVisitorLogin(string username)
    {
    }
    public void replaceUser()
    {
    }
    bool isHaveQQloginInfo()
    {

        return false;
    }

    bool isHaveVisitorLoginInfo()
    {

        return false;
    }

    /// <summary>
    /// Clears the callback after calling it, so a second result for the same login is dropped. If
    /// the callback throws, the error is logged and the clearing line is skipped, leaving the
    /// callback in place.
    /// </summary>
    void callbackDele(loginCallbackTypeEnum lcye_)
    {
        try
        {
            if (loginCallback != null)
            {
                loginCallback(lcye_);
                loginCallback = null;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

	void Start () 
    {
        bool ret = NetTools.isNetworkConnection();
        if (!ret)
        {
            return;
        }
	}

    void downLoadHttpCallBackBool(bool isOk)
    {
        Debug.Log("isok: " + isOk);
        // The file is reloaded whether or not isOk is true.
        readMyataFile();

    }

    static void readMyataFile()
    {

        JSONObject j = null;
        byte[] mydatatoclientBytes_t = MyFileRead.readFileToBytes(MyDataControl.datafileName);
        // A missing file, where the read returns null, leaves nothing parsed.
        if (mydatatoclientBytes_t != null)
        {
            string mydatatoserverString_t = System.Text.Encoding.UTF8.GetString(mydatatoclientBytes_t);

            // If decryption fails, DecryptDES returns the raw file text, and that text goes to the
            // JSON parser as is.
            string jsonStr = MyDESCrypto.DecryptDES(mydatatoserverString_t, MyDESCrypto.DES_Keys);

            j = new JSONObject(jsonStr, -2, false, false);
        }

    }

    void writeAndSendMydata()
    {
        byte[] s = System.Text.Encoding.UTF8.GetBytes(string.Empty);
        MyFileRead.creatFileFromBytes(MyDataControl.datafileName, s);
    }

    /// <summary>
    /// Null until some instance runs Awake; a later instance replaces an earlier one.
    /// </summary>
    static MyDataControl instanceMyDataControl = null;

	// Update is called once per frame
	void Update () 
    {

	}

    public static MyDataControl share()
    {
        return instanceMyDataControl;
    }

    void Awake()
    {
        instanceMyDataControl = this;
    }
}
