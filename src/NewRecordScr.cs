using UnityEngine;

public class NewRecordScr : MonoBehaviour {
	public GameObject fffa;
	public dfTweenFloat df_float;
	public dfSprite df_sprite;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void aniEnd(){
		df_sprite.Opacity = 0;
		Debug.Log("aniEnd");
	}

	public void aniStart(){
		df_float.Play();
		Debug.Log("aniStart");
	}
}
