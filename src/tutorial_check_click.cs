using UnityEngine;

public class tutorial_check_click : MonoBehaviour {
	public AudioSource clip;
	public dfCheckbox check;
	private bool isChecked = false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnCheckChanged(dfControl control, bool value) {
		if(GameConfig.IsCanPlaySound){
			clip.Play();
		}

		//将相关选项写入配置文件
		if (value) {
			GameConfig.setTutorial(1);
		} else {
			GameConfig.setTutorial(0);
		}
	}
}
