/*
 * Destroys its own object delay seconds after Awake, or earlier on a trigger enter or exit when
 * that flag is set.
 */
using UnityEngine;

public sealed class Thanatos : MonoBehaviour
{
	public bool triggerEnter = false;
	public bool triggerExit = false;
	public float delay = 1;

	void Awake()
	{
		Destroy(gameObject, delay);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (triggerEnter)
		{
			Destroy(gameObject);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (triggerExit)
		{
			Destroy(gameObject);
		}
	}
}
