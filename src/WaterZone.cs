using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a box zone's height in step with a moving reference node and spawns fish until their count
/// matches a curve over time. Spawned fish get this zone and topNode; reset destroys them and
/// restarts the curve clock.
/// </summary>
public class WaterZone : MonoBehaviour
{
	public Transform referenceNode;
	public GameObject[] fishPrefab;
	public float[] fishScaler;
	public Transform topNode;
	public AnimationCurve fishNumCurve;

	BoxCollider zone;
	float lastY = 0;
	LinkedList<Fish> fishList = new LinkedList<Fish>();
	
	float fishMakeClock = 0;

	public AudioClip[] clips;
	
	void Start()
	{
		zone = GetComponent<BoxCollider>();
		reset();
	}

	public void reset()
	{
		fishMakeClock = 0;
		foreach(var v in fishList)
		{
			Destroy(v.gameObject);
		}
		fishList.Clear();
	}
	
	void Update()
	{
		float y = referenceNode.localPosition.y;
		// The first frame compares against 0, so a node already at y = 2 adds 2 to the height.
		float delty = y - lastY;
		if (Mathf.Abs(delty) > 0.01f)
		{
			lastY = y;
			Vector3 s = zone.size;
			Vector3 c = zone.center;
			s.y += delty;
			// The centre goes to half the height, so the box spans local y 0 to size.y, e.g.
			// height 4 plus a rise of 1 gives 5 with centre 2.5.
			c.y = s.y * 0.5f;
			zone.size = s;
			zone.center = c;
		}

		if (fishMakeClock >= 0)
		{
			fishMakeClock += Time.deltaTime;
			int total = (int)fishNumCurve.Evaluate(fishMakeClock);
			int countBefore = fishList.Count;
			// Spawns only the shortfall between the curve value and the current count; a falling
			// curve never removes fish.
			for (int i = 0, end = total - fishList.Count; i < end; ++i)
			{
				GameObject fishObj = Instantiate(fishPrefab[Random.Range(0, fishPrefab.Length)]) as GameObject;
				fishObj.transform.parent = transform;
				fishObj.transform.localScale = Vector3.one * fishScaler[Random.Range(0, fishScaler.Length)];
				Fish fish = fishObj.GetComponent<Fish>();
				fish.zone = collider as BoxCollider;
				fish.topNode = topNode;
				fishList.AddLast(fish);
			}
			// The sound plays once per frame that spawned any fish.
			if (total > countBefore)
			{
				if(Main.Instance.soundEnable)
					audio.Play();
			}
		}
	}
}
