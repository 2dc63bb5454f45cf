/*
 * Caches its animator and the main camera, and on mouse release casts a ray from the pointer
 * against its own collider, returning on a hit.
 */
using UnityEngine;

public class Button_Start:MonoBehaviour {
	
	private Animator currentAnimator;
	private Camera    mainCamera;
	private bool	   isPress;
	void Awake() {
		currentAnimator = GetComponent<Animator>();
		mainCamera      = Camera.mainCamera;
		isPress=false;
	}
	void Update () {
		if (Input.GetMouseButtonUp (0)) {
					Ray  ray = mainCamera.ScreenPointToRay( Input.mousePosition );
					RaycastHit  hit;
					if ( collider.Raycast( ray  ,out hit , 100000000) )
							return ;
				}
	}
}
