/*
 * Prepares the battle scene and watches hardware keys. On first launch, when
 * "tutorialTheFirstTime" still reads 0, it sets "tutorial" to 1 and stores a nonzero marker so
 * this happens only once. The "tutorial" value then decides whether TutorialMaster runs. The
 * foreground, light and background are stretched horizontally to the screen's aspect ratio, and
 * Escape pauses time and opens the quit panel.
 */
using UnityEngine;
public class ActiveTutorial:MonoBehaviour{
	
	public bool isQuitBattle=true;
	public int showCourse;
	public CellMaster cellMaster;
	private int isFirst;
	public Transform FGTransform;
	public Transform lightTransform;
	public Transform backTransform;
	bool isAndroid;
	bool isIos;
	public Main mainClass;
	public dfPanel quitBattle;
	public BoxCollider2D bc2d;
	void Awake(){
		
		isFirst = PlayerPrefs.GetInt ("tutorialTheFirstTime");
		if (isFirst == 0) {
			PlayerPrefs.SetInt ("tutorial", 1);
			PlayerPrefs.SetInt ("tutorialTheFirstTime", 9);
			PlayerPrefs.Save();
		}
	
		bool isOpen = false;
		isAndroid = true;
		if (isOpen == false) {
			// Screen aspect divided by 1154:2088; a 1080x1920 screen gives 2255040 / 2215680 ≈
			// 1.018.
			float scale = (float)(Screen.width * 2088) / (Screen.height * 1154);
			FGTransform.localScale = new Vector3 (FGTransform.localScale.x * scale, FGTransform.localScale.y, 1);
			lightTransform.localScale = new Vector3 (lightTransform.localScale.x * scale, lightTransform.localScale.y, 1);
			backTransform.position = new Vector3 (backTransform.position.x * scale, backTransform.position.y, 0);
			backTransform.localScale = new Vector3 (scale, 1, 1);
		}
		showCourse = PlayerPrefs.GetInt("tutorial");
		if(showCourse == 1){
			GetComponent<TutorialMaster>().enabled = true;
		}else if(showCourse == 0){
			GetComponent<TutorialMaster>().enabled = false;
			cellMaster.IsTutorialsING=false;
		}
	}
	// Update is called once per frame
	void Update () {
		if (isAndroid) {
						if (Input.GetKeyDown (KeyCode.Home)) {
							mainClass.showPausePanel2();
						}	
			if(isQuitBattle)
			{
				if (Input.GetKeyDown (KeyCode.Escape)) {
					Time.timeScale=0;
					bc2d.enabled=true;
					quitBattle.BringToFront();
					quitBattle.Show();
					// Cleared so repeated Escape presses do nothing until isQuitBattle is set true
					// again.
					isQuitBattle=false;
				}	
			}			
				}
		
		if (isIos) {
						if (Input.GetKeyDown (KeyCode.Home)) {
				mainClass.showPausePanel2();
		}
				
				}
		
	}
}
