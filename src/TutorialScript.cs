/*
 * Toggles the tutorial setting on click. The button's background sprite serves as both the check
 * mark and the current state.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
	public dfButton tutorial;
	public AudioSource clip;

	void Start ()
	{
		if (tutorial == null) {
			tutorial = GetComponent<dfButton> ();
		}
	}
	
	void Update ()
	{
	
	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(GameConfig.IsCanPlaySound) {
			clip.Play();
		}
		// A set sprite means on, so clearing it stores 0. An empty sprite gets "button_ok" and
		// stores 1.
		if (tutorial.BackgroundSprite != null) {
			tutorial.BackgroundSprite = null;
			
			GameConfig.setTutorial(0);

		} else if (tutorial.BackgroundSprite == null) {
			tutorial.BackgroundSprite = "button_ok";
			
			GameConfig.setTutorial(1);
		}
	}
}
