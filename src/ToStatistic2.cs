/*
 * Starts the rebirthToStatistic tween group on click unless it is already playing.
 */
using UnityEngine;

public class ToStatistic2 : MonoBehaviour
{
	public dfTweenGroup rebirthToStatistic;
	
	private void Start ()
	{
	}
	
	private void Update ()
	{
	}
	
	public void OnClick( dfControl control, dfMouseEventArgs mouseEvent)
	{
		if(!rebirthToStatistic.IsPlaying)
		{
			rebirthToStatistic.Play();
		}
	}
}
