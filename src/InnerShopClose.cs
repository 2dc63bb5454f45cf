/*
 * On click, hides the shop panel and moves the drawer panel to a fixed position.
 */
using UnityEngine;

public class InnerShopClose : MonoBehaviour 
{

    public dfPanel pnShop, drawer;

	// Use this for initialization
	void Start () 
    {
	    if (null == pnShop)
	    {
	        pnShop = GetComponent<dfPanel>();
	    }

	    // With neither field assigned, both resolve to the same dfPanel on this GameObject.
	    if (null == drawer)
	    {
	        drawer = GetComponent<dfPanel>();
	    }
    }
	
	// Update is called once per frame
	void Update () 
    {
	    
	}

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        pnShop.Hide();
        drawer.Position = new Vector3(-2338, 2552, 0);
    }
}
