/*
 * Shows a pointing finger on this item during the tutorial. Once the item has no parent, time
 * accumulates, and after 1.5 seconds the shared "Fingers" object is switched on and its animator
 * set to state 1. The finger is then moved beside the item every frame until Item3 reports a
 * click, which hides it.
 */
using UnityEngine;
public class BigFishTutorials:MonoBehaviour{
	
	private float totalTime;
	private float startTime=1.5f;
	private bool isVisible;
	private Transform tutorialFingerTR;
	private Vector3 tutorialFingerBoundsSize;
	private Animator animaFinger;
	private Item3 item3;
	private bool isOnly=true;
	void Start(){
		
		item3=GetComponent<Item3>();
		tutorialFingerTR=GameObject.FindWithTag ("tutorials").transform.FindChild("Fingers").transform;
		
		animaFinger = tutorialFingerTR.FindChild ("tutorialFinger").GetComponent<Animator>();
		tutorialFingerBoundsSize = tutorialFingerTR.FindChild ("tutorialFinger").FindChild("tutorial_finger_1").GetComponent<SpriteRenderer>().bounds.size*0.5f;
	
	}
	void Update(){
		if (isVisible) {
				if (item3.isClickss) {
					isVisible=false;
					tutorialFingerTR.gameObject.SetActive(false);
				}
				}
		
		if (isOnly) {
						if (transform.parent == null) {
					totalTime += Time.deltaTime;
					isVisible = true;	
						}
				}
		if (isVisible) {
			if (totalTime > startTime) {
					tutorialStart ();
				}
		}
	}
	void tutorialStart(){

		if (isOnly) {
					tutorialFingerTR.gameObject.SetActive (true);
					animaFinger.SetInteger ("animatorStates", 1);
					isOnly = false;
				}
			// Offset right by 0.7 of the finger's half width and down by its half height; a half
			// size of (0.5, 0.8) gives (0.35, -0.8).
			Vector3 pointOfFinger = new Vector3 (tutorialFingerBoundsSize.x * 0.7f, -tutorialFingerBoundsSize.y, 0);
			tutorialFingerTR.position = transform.position + pointOfFinger;
		
		}
}
