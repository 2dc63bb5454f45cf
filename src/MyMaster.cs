/*
 * Scene singleton set in Awake, which also caches the stored high score once. changeScore starts
 * the new-record animation the first time a score beats that cached value, and only once per
 * instance. surpassPlayer puts a name on a label.
 */
using UnityEngine;


public class MyMaster : MonoBehaviour {
	static MyMaster instance;
	public NewRecordScr newRecordScript;
	public dfLabel mySurpassLabel;
	int highScore;
	bool isShowNewRecord;
	public static MyMaster Instance
	{
		get
		{
			return instance;
		}
	}
	public void jqInit(){
	}
	void Awake()
	{
		instance = this;
		highScore = GameConfig.getHighScore();
	}

	public void jqZYKG(int touchCol, int maxCol){
		int num = 2;
		if (touchCol < num) {
		}
		if (touchCol > maxCol-1 - num) {
		}
	}

	public void jqWYS(bool isTouchCorrect){
		if (isTouchCorrect) {
		} else {
		}
	}

	public void jqQSHSSayHelp(){
		Debug.Log("say help");
	}
	public void jqQSHS(){
	}

	public void changeScore(int newScore_t){
		// Compares against the value cached in Awake, so a high score saved later in the session
		// is not seen.
		if(newScore_t > highScore){
			if(isShowNewRecord == false){
				isShowNewRecord = true;
				newRecordPlay();
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}

	public void surpassPlayer(string playerName){
		mySurpassLabel.Text = playerName;
		

	}

	public void newRecordPlay(){
		newRecordScript.aniStart();
	}

	// Update is called once per frame
	void Update () {
		
	}
}
