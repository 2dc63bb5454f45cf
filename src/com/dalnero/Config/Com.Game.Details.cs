/*
 * Declares an empty class and a component that plays one clip at scene start.
 */
using UnityEngine;

namespace Com.Dalnero.Config
{
	public class Vesion
	{
		public Vesion ()
		{
		}
	}
}

public class ffffaa : MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
		// Plays the clip by this name through the object's legacy Animation component.
		animation.Play ("fffffff");
	}
	
	// Update is called once per frame
	private void Update ()
	{
	
	}

}
