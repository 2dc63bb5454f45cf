/*
 * Sets the music and effect button sprites and the tutorial checkbox from the saved settings. A
 * click on a wired control closes the pause panel and hides that control.
 */
using UnityEngine;

public class SettingPanel2 : MonoBehaviour 
{
	public dfButton music;
	public dfButton effect;
	public dfCheckbox tutorial;

	public Main main;

	public AudioSource clip;

	void Start () {
	}
	
	void Update () {
	}

	public void initButtonState()
	{
		if(GameConfig.getSoundState() == 0)
		{
			effect.BackgroundSprite = "button_sound_off";
		}
		else
		{
			effect.BackgroundSprite = "button_sound_on";
		}
		
		if(GameConfig.getMusicState() == 0)
		{
			music.BackgroundSprite = "button_music_off";
		}
		else
		{
			music.BackgroundSprite = "button_music_on";
		}

		if(GameConfig.getTutorial() == 0)
		{
			tutorial.IsChecked = false;
		}
		else
		{
			tutorial.IsChecked = true;
		}
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
		main.closePausePanel();
		control.Hide();
	}

}
