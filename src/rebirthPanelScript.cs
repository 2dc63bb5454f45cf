/*
 * Each time this control becomes visible, shows either the ad panel or the no-ad panel, depending
 * on whether MyADControl reports that an ad can play.
 */
using UnityEngine;

public class rebirthPanelScript : MonoBehaviour {
	public dfPanel withAdPanel;
	public dfPanel withoutAdPanel;
	// Use this for initialization
	void Start () {
		// Panels that are not assigned fall back to this object's own dfPanel.
		if(withAdPanel==null){
			withAdPanel = GetComponent<dfPanel>();
		}
		if(withoutAdPanel==null){
			withoutAdPanel = GetComponent<dfPanel>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnIsVisibleChanged(dfControl control, bool value) {
		//update visible
		Debug.Log(MyADControl.share().isCanPlayAD());
		// Hiding is ignored; the panels change only when the control is shown.
		if(value==false){
			//不显示
			Debug.Log("execute returned");
			return;
		}
		if(MyADControl.share().isCanPlayAD()){
			withAdPanel.IsVisible = true;
			withoutAdPanel.IsVisible = false;
		}else{
			withAdPanel.IsVisible = false;
			withoutAdPanel.IsVisible = true;
		}
	}
}
