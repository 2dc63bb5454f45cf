/*
 * Scales a block sprite at start to a fixed share of the main camera's visible width, and clears a
 * flag when a collider tagged "block" enters its trigger.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    private float mwidth;
    bool stretch = true;
    void Start()
    {
        // Visible width is orthographicSize * 2 * aspect, and the float operands keep the division
        // from being integer; size 5 at 16:9 gives about 17.78 units, times 0.085 is about 1.51.
        mwidth = Camera.main.orthographicSize * 2 * Screen.width / Screen.height * 0.085f;
        gameObject.transform.localScale = new Vector3(1f * mwidth, 1f * mwidth, 1f);
    }

    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D colliderOther)
    {
        print("trigger");
        if (colliderOther.tag == "block")
        {
            stretch = false;
        }
    }
}
