/*
 * Hides the control that raised the click.
 */
using UnityEngine;

public class mask_click2 : MonoBehaviour
{
	void Start ()
	{

	}
	
	void Update ()
	{
		
	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		control.Hide ();
	}
}
