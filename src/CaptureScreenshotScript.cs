/*
 * Takes a screenshot under a timestamped or given file name, works out the full path where that
 * file should appear on the current platform, and then waits for it to exist before handing the
 * path to the platform side. The two fields carry the name and path from the public entry points
 * to the coroutine. CaptureScreenshotAndWait copies both fields before its first yield, so a later
 * call can overwrite them without changing the path an earlier wait is polling. Polling happens
 * every 0.05 seconds through IsFileExistByPath, and it ends with
 * PlatformFunctionCall.FunctionUnityToAndroid("CaptureScreenshot", path).
 */
using UnityEngine;
using System.Collections;

public class CaptureScreenshotScript : MonoBehaviour 
{
	string CaptureScreenshot_filename;
	string CaptureScreenshot_ImagePathName;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void CaptureScreenshot() 
	{	
		System.DateTime dt = System.DateTime.Now;
		// Date parts are joined without zero padding; for example, month 3 and day 15 give "315".
		string s = "capturescreenshot"
			+ dt.Year + "" + dt.Month + "" + dt.Day + "_"
			+ dt.Hour + "" + dt.Minute + "" + dt.Second + "" + dt.Millisecond 
			+ ".png";
		CaptureScreenshot_filename = s;
		CaptureScreenshot_ImagePathName = getFullPathName(s);
		StartCoroutine(CaptureScreenshotAndWait());
    }

    private void CaptureScreenshot(string image_name_)
    {
		CaptureScreenshot_filename = image_name_;
		CaptureScreenshot_ImagePathName = getFullPathName(image_name_);
		StartCoroutine(CaptureScreenshotAndWait());
    }

    /// <summary>
    /// Works out the directory from the platform. iPhone and Android use persistentDataPath. A
    /// Windows player uses dataPath. The Windows editor strips every "/Assets" from dataPath to
    /// reach the project folder. Any other platform keeps an empty base, so the result is just "/"
    /// plus the name.
    /// </summary>
    private string getFullPathName(string imagename_)
	{
		string fullpath = string.Empty;

		Application.CaptureScreenshot(imagename_);
		if(Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android
		   )
		{
			fullpath = Application.persistentDataPath;
			Debug.Log("CaptureScreenshotPath: " + fullpath);
		}
		else if(Application.platform == RuntimePlatform.WindowsPlayer
			)
		{
			fullpath = Application.dataPath;
		}
		else if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			fullpath = Application.dataPath;
			fullpath = fullpath.Replace("/Assets", null);
		}
		
		fullpath = fullpath + "/" + imagename_;

		return fullpath;
	}

	IEnumerator CaptureScreenshotAndWait()
	{
		string CaptureScreenshot_filename_t = CaptureScreenshot_filename;
		string CaptureScreenshot_ImagePathName_t = CaptureScreenshot_ImagePathName;
		Application.CaptureScreenshot(CaptureScreenshot_filename_t);
		
		// Waits with no time limit; the loop ends only once a file exists at the computed path.
		while(IsFileExistByPath(CaptureScreenshot_ImagePathName_t) == false)
		{ 
			yield return new WaitForSeconds (0.05f);
		}
		
		PlatformFunctionCall.FunctionUnityToAndroid("CaptureScreenshot", CaptureScreenshot_ImagePathName_t);
	}

    /// <summary>
    /// 根据指定路径判断文件是否存在
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <returns>判断结果</returns>
    public static bool IsFileExistByPath(string path)
    {
        // FileInfo does not throw when the file is missing; it reports Exists as false, and that
        // is what drives the false result.
        System.IO.FileInfo info = new System.IO.FileInfo(path);
        if (info == null || !info.Exists)
        {
            return false;
        }
        return true;
    }
}
