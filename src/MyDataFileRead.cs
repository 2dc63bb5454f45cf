/*
 * Loads the encrypted game data file from StreamingAssets, returns it decrypted with MyDESCrypto,
 * and keeps the last read failure in str_error.
 */
using UnityEngine;
using LitJson;

public class MyDataFileRead
{
    public static JSONObject gameover_js;
    private static string file_encrypt_name = "cryda.op";
    public static string str_error;
    
	public MyDataFileRead()
	{

    }
    /// <summary>
    /// 创建加密文件
    /// </summary>
    public static void creatEncryptFileEditor()
    {
    }

    public static string File_encrypt_name
    {
        get { return file_encrypt_name; }
    }
    /// <summary>
    /// 游戏数据解密
    /// </summary>
    public static string readGameDataAndDecrypt()
    {
        string temp = null;
        temp = readStreamingAssetsFileAndroid();
        // Empty or missing content logs an error and returns null without attempting decryption.
        if (string.IsNullOrEmpty(temp)==false)
        {
            temp = MyDESCrypto.DecryptDES(temp, MyDESCrypto.DES_Keys);
            return temp;
        }
        else
        {
            Debug.LogError("gamedata read is null!!!");

        }
        return null;
    }
    /// <summary>
    /// 读取datapath的数据
    /// </summary>
    private static string readStreamingAssetsFileOther()
    {
        string datapath = Dalnero.Platform.MyFileRead.getFullFilePathStreamingAssets(file_encrypt_name);
        return Dalnero.Platform.MyFileRead.readFullFileToString(datapath);
    }

    /// <summary>
    /// 面向android平台读取streamingassets文件
    /// </summary>
    private static string readStreamingAssetsFileAndroid()
    {
        string datapath = Dalnero.Platform.MyFileRead.creatFullFilePathWWW(file_encrypt_name);
        WWW www = new WWW(datapath);
        // Spins until the WWW finishes, so the call blocks its thread until the file has been
        // read.
        while (www.isDone == false)
        {
        }
        if (string.IsNullOrEmpty(www.error) == true)
        {
            return www.text;
        }
        else
        {
            // str_error is written only on failure, so it keeps the last failure message even
            // after later successful reads.
            str_error = www.error;
            Debug.Log(www.error);
        }
        return null;
    }
}
