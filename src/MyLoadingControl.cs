/*
 * Loads one of three named scenes asynchronously while showing a loading overlay, reached through
 * a static share() instance set in Awake.
 */
using UnityEngine;

public class MyLoadingControl : MonoBehaviour 
{
    public GameObject Loading_Layer_Start;
    public GameObject Loading_Layer_Battle;

    public GameObject Loading_Layer;

    /// <summary>
    /// share() returns the instance that ran Awake most recently, or null before any has.
    /// </summary>
    private static MyLoadingControl instanceMyLoadingControl;
    private static AsyncOperation async;

    public static MyLoadingControl share()
    {
        return instanceMyLoadingControl;
    }

    void Awake()
    {
        instanceMyLoadingControl = this;
    }
    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="loadState_">场景类型</param>
    public void toNextScene(eLoading loadState_)
    {
        // The overlay prefab is instantiated before the async load begins.
        GameObject.Instantiate(Loading_Layer);
        async = Application.LoadLevelAsync(loadingName(loadState_));
    }
    /// <summary>
    /// 场景名字
    /// </summary>
    /// <param name="loadState_">场景类型</param>
    private string loadingName(eLoading loadState_)
    {
        // Maps LOGO to "logo", START to "Start" and BATTLE to "Main"; any other value keeps the
        // empty string.
        string name = string.Empty;
        switch (loadState_)
        {
            case eLoading.LOGO:
                name = "logo";
                break;
            case eLoading.START:
                name = "Start";
                break;
            case eLoading.BATTLE:
                name = "Main";
                break;
        }
        return name;
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public enum eLoading
    {
        LOGO,
        START,
        BATTLE
    }
}
