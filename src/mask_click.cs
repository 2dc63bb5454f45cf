/*
 * Clicking the mask closes every menu panel it covers and then hides the mask itself.
 */
using UnityEngine;

public class mask_click : MonoBehaviour
{
	public dfPanel ranking;
	public dfPanel setting;
	public dfPanel reward;
	public dfPanel shop;
	public dfPanel naming;
	
	/// <summary>
	/// Panels that are not assigned fall back to this object's own dfPanel. naming has no fallback
	/// and must be assigned.
	/// </summary>
	void Start ()
	{
		if (ranking == null) {
			ranking = GetComponent<dfPanel> ();
		}
		if (setting == null) {
			setting = GetComponent<dfPanel> ();
		}
		if (reward == null) {
			reward = GetComponent<dfPanel> ();
		}
		if (shop == null) {
			shop = GetComponent<dfPanel> ();
		}
	}
	
	void Update ()
	{
		
	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		ranking.Hide ();
		setting.Hide ();
		reward.Hide ();
		shop.Hide ();
		naming.Hide();

		control.Hide ();
	}
}
