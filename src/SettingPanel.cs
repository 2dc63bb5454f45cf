/*
 * Shows one of two buttons for each of sound and music from the saved state, with the 1 variant
 * shown when the state is 0; a click on a wired control closes the pause panel and hides that
 * control.
 */
using UnityEngine;

public class SettingPanel : MonoBehaviour 
{
	public dfButton sound0;
	public dfButton sound1;
	
	public dfButton music0;
	public dfButton music1;

	public Main main;

	public void initButtonState()
	{
		if(GameConfig.getSoundState() == 0)
		{
			sound0.IsVisible = false;
			sound1.IsVisible = true;
		}
		else
		{
			sound0.IsVisible = true;
			sound1.IsVisible = false;
		}

		if(GameConfig.getMusicState() == 0)
		{
			music0.IsVisible = false;
			music1.IsVisible = true;
		}
		else
		{
			music0.IsVisible = true;
			music1.IsVisible = false;
		}
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
		main.closePausePanel();
		control.Hide();
	}

}
