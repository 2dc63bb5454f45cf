/*
 * Sizes sprites to the loading bar found on the "forward" object. Objects tagged "backin" hide
 * their renderer and become its children, and every object is scaled each frame to twice
 * ScaleFactor.tempLength, the bar's full width.
 */
using UnityEngine;

public class scaleScript : MonoBehaviour
{
	GameObject forward;
    ScaleFactor sf;
    // Use this for initialization
    void Start()
    {
		forward	= GameObject.FindWithTag("forward");
        sf = GameObject.FindWithTag("forward").GetComponent<ScaleFactor>();
        if (tag == "backin")
        {
            renderer.enabled = false;
            // As a child of the bar, its world x scale is also multiplied by the bar's
            // scaleFactor.
            transform.parent = forward.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Set every frame, so it follows any change to tempLength; tempLength 5.33 gives 10.66.
        transform.localScale = new Vector3(sf.tempLength * 2, sf.tempLength * 2, 1);

    }
}
