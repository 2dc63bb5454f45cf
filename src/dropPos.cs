/*
 * Gives a spawned water drop a random uniform scale between 0.4 and 0.9. It destroys it once its
 * elapsed time passes the length of the child's "dropAnim" clip plus 0.02 s.
 */
using UnityEngine;
using System;

public class dropPos : MonoBehaviour
{
    Transform waterStart;
    Animation anima;
    float startTime;
    void Start()
    {
        anima = transform.GetComponentInChildren<Animation>();
        float temp = UnityEngine.Random.Range(0.4f, 0.9f);
        transform.localScale = new Vector3(temp, temp, 1);
    }

    void Update()
    {
        startTime += Time.deltaTime;
        if (startTime > anima["dropAnim"].length + 0.02f)
        {
            Destroy(this.gameObject);
        }
    }

}
