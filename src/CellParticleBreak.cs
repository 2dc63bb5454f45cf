/*
 * Particle-system variant of the cell break: it moves itself rather than its parent under the FX
 * root, counts itself in the cell's refCount for one particle lifetime, then stops, clears and
 * reattaches at offset. It has no random enable gate.
 */
using UnityEngine;
using System.Collections;

public class CellParticleBreak : CellFXBreak
{
	protected override void Start()
	{
		base.Start();
	}
	
	public override void show()
	{
		transform.parent = fxRoot;
		particleSystem.Play();

		StartCoroutine(laterHide());
	}

	IEnumerator laterHide()
	{
		originCell.refCount++;
		yield return new WaitForSeconds(particleSystem.startLifetime);
		hide();
    }
	
	public override void hide()
	{
		if (originCell == null)
		{
			Destroy(gameObject);
			return;
		}
		if (transform.parent != originParent)
		{
			particleSystem.Stop();
			particleSystem.Clear();
			transform.parent = originParent;
			transform.localPosition = offset;

			originCell.refCount--;
		}
	}
}
