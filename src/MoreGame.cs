using UnityEngine;
using Dalnero.Platform;
public class MoreGame : MonoBehaviour {
    public dfButton musicSwitch;
    public AudioSource clip;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}    
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        ShopControl.moreGame();
    }
}
