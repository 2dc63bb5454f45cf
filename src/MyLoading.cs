/*
 * Switches scenes through an intermediate loading scene. All request state lives in static fields
 * so that the MyLoading instance in that scene can pick it up. The static entry points record the
 * target scene, then load either MyLoadingScene, which starts loading at once, or GameLoading,
 * which first runs an optional callback and then waits for loadDelegateEnd. Update steps these
 * wait states once per frame and copies the async load progress into loadingCount. The actual load
 * happens in loadScene after a fixed delay.
 */
#region

using UnityEngine;
using System;
using System.Collections;
#endregion

/// <summary>
/// loading类
/// </summary>
public class MyLoading : MonoBehaviour
{
    #region 内部类
    private enum loadTypes
    {
        /// <summary>
        /// 开始，检查是否有委托
        /// </summary>
        load_type_start,
        /// <summary>
        /// loading界面运行委托
        /// </summary>
        load_type_delegate,
        /// <summary>
        /// 结束委托
        /// </summary>
        load_type_delegateEnd,
        /// <summary>
        /// 结束
        /// </summary>
        load_type_end,
    }
    /// <summary>
    /// 回调类
    /// </summary>
    public delegate void delegateLoadCallback();
    #endregion
    /// <summary>
    /// loading下一个场景名字
    /// </summary>
    private static string nextLevelName;
    /// <summary>
    /// Stage of the wait sequence; read only while isWaitLoad is true.
    /// </summary>
    private static loadTypes loadLevelType;
    private static delegateLoadCallback loadCallback;
    private static bool isWaitLoad;
    private static AsyncOperation async;
    private static float loadingCount;
    float time;
    int progress;
    float fps = 10; //设置动画的播放速度
    int nowFram = 0; //记录当前播放到的帧序号
    /// <summary>
    /// loading结束，开始新game
    /// </summary>
    /// <param name="levelname">场景名字</param>
    public static void toNextScene(string levelname)
    {
        // Resets progress and drops the previous async handle so LoadingCount starts from 0. With
        // isWaitLoad false, Start begins loading at once and Update skips the state switch.
        loadingCount = 0;
        async = null;
        isWaitLoad = false;
        nextLevelName = levelname;
        loadCallback = null;
        Application.LoadLevel("MyLoadingScene");
    }

    public static void delayToNextScene(string levelname)
    {
        loadingCount = 0;
        async = null;
        loadLevelType = loadTypes.load_type_start;
        isWaitLoad = true;
        nextLevelName = levelname;
        loadCallback = null;
        Application.LoadLevel("GameLoading");
    }

    /// <summary>
    /// loading结束，开始新game，并运行委托，如果返回有值，为布尔，然后可以计算进度
    /// </summary>
    /// <param name="levelname">场景名字</param>
    /// <param name="callback">委托方法</param>
    public static void toNextScene(string levelname, delegateLoadCallback callback)
    {
        loadingCount = 0;
        async = null;
        loadLevelType = loadTypes.load_type_start;
        isWaitLoad = true;
        nextLevelName = levelname;
        loadCallback = callback;
        Application.LoadLevel("GameLoading");
    }


    /// <summary>
    /// 结束加载委托
    /// </summary>
    public static void loadDelegateEnd()
    {
        // Can be called from inside the callback: Update moves to load_type_delegate before
        // invoking it, so this value is not overwritten and the load starts on the next frame.
        loadLevelType = loadTypes.load_type_delegateEnd;
    }
	// Use this for initialization
	void Start () {
        if (!isWaitLoad)
        {
            // Only the immediate path hides ButtonMethd's objects here.
            ButtonMethd.share().hideObject();
            StartCoroutine(loadScene());
        }
	}

    /// <summary>
    /// 加载进度
    /// </summary>
    public static float LoadingCount
    {
        get { return loadingCount; }
    }
	// Update is called once per frame
	void Update () {
        if (async!=null && async.isDone==false)
        {
            // Progress is copied only while the load is running, so loadingCount keeps the last
            // value read before completion.
            loadingCount = async.progress;
        }
        if (isWaitLoad == true)
        {
            switch (loadLevelType)
            {
                case loadTypes.load_type_start:
                    if (loadCallback != null)
                    {
                        // The state advances before the callback runs, so the callback executes
                        // once even if it throws; the exception is logged, and the scene then
                        // waits for loadDelegateEnd.
                        loadLevelType = loadTypes.load_type_delegate;
                        try
                        {
                            loadCallback();
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(nextLevelName + " " + ex.ToString());
                        }
                    }
                    else
                    {
                        loadLevelType = loadTypes.load_type_delegate;
                    }
                    break;
                case loadTypes.load_type_delegate:
                    break;
                case loadTypes.load_type_delegateEnd:
                    // Moving straight to load_type_end makes sure loadScene is started only once.
                    StartCoroutine(loadScene());
                    loadLevelType = loadTypes.load_type_end;
                    break;
 
                case loadTypes.load_type_end:
                    break;
                default:
                    break;
            }
        }
	}
    /// <summary>
    /// 加载一个场景
    /// </summary>
    IEnumerator loadScene()
    {
        yield return new WaitForEndOfFrame();
        // The load begins about three seconds after the end of the frame in which the coroutine
        // started.
        yield return new WaitForSeconds(3f);

        async = Application.LoadLevelAsync(nextLevelName);
        yield return async;
    }
    /// <summary>
    /// 动画变化位置
    /// </summary>
    private void DrawAnimation()
    {
        //每帧加 = Time.deltaTime
        //计算改变时间        
        time += Time.deltaTime;
        //当计算时间大于设定播放时间
        if (time >= 1.0 / fps)
        {
            // At fps 10, nowFram advances every 0.1 s and wraps from 99 back to 0; resetting time
            // to zero discards any overshoot.
            nowFram++;
            time = 0;
            if (nowFram >= 100)
            {
                nowFram = 0;
            }
        }
        GUI.Label(new Rect(100, 180, 300, 60), "lOADING!!!!!" + nowFram);
    }
}
