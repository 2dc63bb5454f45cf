/*
 * Logs each click on its control and marks the mouse event as used.
 */
using UnityEngine;

public class EventConsumer : MonoBehaviour
{
    
	void Start ()
	{
	    
	}
	
	void Update ()
	{
	    
	}

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        Debug.Log("click is consumed");
        mouseEvent.Use();
    }
}
