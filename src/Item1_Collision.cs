/*
 * Passes each trigger hit on to Item1, with this child's x scale as the push direction.
 */
using UnityEngine;

public class Item1_Collision : MonoBehaviour {
    public Item1 host;

    void OnTriggerEnter2D(Collider2D other)
    {
        host.collideCell(other.GetComponent<Cell>(),transform.localScale.x);
    }
}
