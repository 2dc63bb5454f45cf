/*
 * Scatters the child pieces of one chip burst with random physics impulses and gathers them back
 * after a fixed lifetime. show pushes each child Rigidbody2D; hide zeroes their local pose and
 * hands this object back to the CellChipFX taken from the parent in Start; Update calls hide once
 * lifetime seconds pass since the last show or hide.
 */
using UnityEngine;

public sealed class CellChip : MonoBehaviour
{
	public int id = 0;
	public Vector2 torque;
	public Vector2 power;
	public Vector3 powerDir;
	public float lifetime = 5;

	float lifetimeClock = 0;
	bool raised = false;

	CellChipFX master;
	
	void Start()
	{
		master = transform.parent.GetComponent<CellChipFX>();
		lifetimeClock = 0;
	}
	
	void Update()
	{
		lifetimeClock += Time.deltaTime;
		if (lifetimeClock > lifetime)
		{
			lifetimeClock = 0;
			hide();
		}
	}
	
	public void show()
	{
		Transform t = transform;
		Vector2 force = new Vector2(0, powerDir.y);
		for (int i = 0, end = t.childCount; i < end; ++i)
		{
			Transform c = t.GetChild(i);
			float mod = Random.Range(power.x, power.y);
			// Each piece keeps the shared vertical force powerDir.y but draws its own horizontal
			// force and its own strength.
			force.x = Random.Range(powerDir.x, powerDir.z);
			c.localRotation = Random.rotationUniform;
			Rigidbody2D rigid = c.rigidbody2D;
			rigid.AddForce(force * mod);
			rigid.AddTorque(Random.Range(torque.x, torque.y));
		}

		if(Main.Instance.pausing == true)
		{
			tk2dSprite[] tk2ds = gameObject.GetComponentsInChildren<tk2dSprite>();

			for(int i = 0; i < tk2ds.Length; i++)
			{
				// While paused, the sprites are lifted 500 sorting steps; raised makes hide undo
				// this exactly once.
				tk2ds[i].SortingOrder += 500;
			}
			raised = true;
		}

		lifetimeClock = 0;
	}
	
	public void hide()
	{
		Transform t = transform;
		for (int i = 0, end = t.childCount; i < end; ++i)
		{
			Transform c = t.GetChild(i);
			c.localPosition = Vector3.zero;
			c.localRotation = Quaternion.identity;
		}

		if (raised)
		{
			foreach (tk2dSprite s in GetComponentsInChildren<tk2dSprite>())
			{
				s.SortingOrder -= 500;
			}
			raised = false;
		}
		
		if (master != null)
		{
			master.hide(this);
		}
	}
}
