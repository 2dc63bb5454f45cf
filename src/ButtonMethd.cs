/*
 * Keeps a static handle to the last awakened instance, which share() returns and OnDestroy clears.
 * It also holds the objectAlpha component on "loadPrefab" switched off until hideObject runs.
 * hideObject deactivates every object in the background list, then enables objectAlpha so its
 * loading display starts.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class ButtonMethd : MonoBehaviour
{

    List<GameObject> background;
    GameObject backSprit1, backSprit2;
    GameObject uiCamera;
    string sceneName;
    private static ButtonMethd instanceButtonMethd;
    objectAlpha objAlpha;
    void Awake()
    {
		// Assigned in Awake so other scripts can reach this instance through share() from their
		// own Start.
		instanceButtonMethd	= this;
        objAlpha = GameObject.Find("loadPrefab").GetComponent<objectAlpha>();
        // A disabled objectAlpha gets neither Start nor Update, so its blocks and text appear only
        // after hideObject turns it back on.
        objAlpha.enabled = false;
    }

    void OnDestroy()
    {
		// Cleared so share() returns null instead of a destroyed component.
		instanceButtonMethd	= null;
        Debug.Log("buttonMethd has been destroied");

    }
    // Use this for initialization
    void Start()
    {
        background = new List<GameObject>();
        sceneName = Application.loadedLevelName;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void hideObject()
    {
        foreach (GameObject go in background)
        {
            go.SetActive(false);
        }
        objAlpha.enabled = true;
    }
	public static ButtonMethd share()
	{
		return instanceButtonMethd;
	}
}
