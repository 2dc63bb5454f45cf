/*
 * Positions a fish along the loading bar in ScaleFactor, starting near its left end and, once
 * scaleFactor reaches 0.2, tracking its growing right edge.
 */
using UnityEngine;

public class fishMove : MonoBehaviour
{
    ScaleFactor sf;
    void Start()
    {
        sf = GameObject.FindWithTag("forward").GetComponent<ScaleFactor>();
        // Start x is 11% of the bar's full width in from the left end; tempLength 5 gives -5 + 1.1
        // = -3.9.
        transform.position = new Vector3(-sf.tempLength + 0.11f * sf.tempLength * 2f, transform.position.y, 0f);

    }
    // Update is called once per frame
    void Update()
    {
        if (sf.scaleFactor >= 0.2f)
        {
            // x follows the bar's fill minus 9.3% of its width; tempLength 5 and scaleFactor 0.5
            // give -5 - 0.93 + 5 = -0.93.
            transform.position = new Vector3(-sf.tempLength - 0.093f * sf.tempLength * 2f + sf.tempLength * 2 * sf.scaleFactor, transform.position.y, 0);
        }



    }
}
