/*
 * Hides its panel when clicked, and auto-hides it ten seconds after it becomes visible unless it
 * is hidden again first.
 */
using UnityEngine;

public class GetRewardScript : MonoBehaviour
{

    // Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        control.Hide();
    }

    public void OnIsVisibleChanged(dfControl control, bool value)
    {
        if(value)
        {
            // Started by name so the string overload of StopCoroutine below can cancel the pending
            // ten-second wait.
            StartCoroutine("waitTillClose", 10);
        }else{
            StopCoroutine("waitTillClose");
        }
    }

    public System.Collections.IEnumerator waitTillClose(int sec)
    {
        yield return new WaitForSeconds(sec);
        dfPanel tmp = GetComponent<dfPanel>();
        if(tmp.IsVisible == true)
        {
            tmp.Hide();
        }
        StopCoroutine("waitTillClose");
    }
}
