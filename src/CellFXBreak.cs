/*
 * Plays one sprite shard of a cell breaking and then returns it to that cell. show detaches the
 * shard's parent to the shared FX root, randomises scale, spin, colour and offset, and tweens a
 * fade, stretch and fall over 1.5 seconds; hide reattaches it and undoes those changes.
 * originCell.refCount counts shards in flight: laterHide adds one and hide removes one.
 */
using UnityEngine;
using System.Collections;

public class CellFXBreak : MonoBehaviour
{
	public string sortingLayer;
	public int sortingOrder = 0;
	public Transform originParent;
	public Vector3 offset;
	public Vector2 scaleRange;
	public Vector2 rotateRange;
	public Vector2 startAlphaRange;
	public float enableRatio = 1;
	public float startOffsetRadius = 0.2f;
	public float falldownRatio = 1;

	float startAlpha;
	public Color[] startColors;

	protected Cell originCell;
	protected tk2dSprite sprite;
	protected Transform fxRoot;

	protected virtual void Start()
	{
		gameObject.renderer.sortingLayerName = sortingLayer;
		gameObject.renderer.sortingOrder = sortingOrder;

		originCell = originParent.GetComponent<Cell>();
		sprite = GetComponent<tk2dSprite>();
		fxRoot = FXRoot.Instance.transform;
	}
	
	public virtual void show()
	{
		// Random gate: enableRatio 1 always plays, 0.3 plays about 30% of the time. A skipped
		// shard stays attached, so a later hide changes nothing.
		if (Random.Range(0f, 1f) > enableRatio)
			return;
		transform.parent.parent = fxRoot;
		transform.parent.rotation = Quaternion.identity;
		
		LTDescr ltd = LeanTween.value(gameObject, animUpdate, 0, 1, 1.5f);
		ltd.setLoopOnce();
		ltd.setEase(LeanTweenType.easeInCirc);

		float scale = Random.Range(scaleRange.x, scaleRange.y);
		sprite.scale = new Vector3(scale, scale, 1);
		transform.Rotate(Vector3.forward, Random.Range(rotateRange.x, rotateRange.y));
		// startColors holds a pair per cell ID, e.g. ID 2 blends entries 4 and 5; an ID outside
		// the array falls back to the cell's MainColor.
		int startColorPos = originCell.ID * 2;
		Color color;
		if (startColorPos < 0 || startColorPos >= startColors.Length)
		{
			color = originCell.MainColor;
		}
		else
		{
			color = Color.Lerp(startColors[startColorPos], startColors[startColorPos + 1], Random.Range(0f, 1f));
		}
		sprite.color = color;
		transform.parent.Translate(Random.Range(-startOffsetRadius, startOffsetRadius), Random.Range(-startOffsetRadius, startOffsetRadius), 0);
		startAlpha = Random.Range(startAlphaRange.x, startAlphaRange.y);

		StartCoroutine(laterHide());
	}

	void animUpdate(float t)
	{
		Color c = sprite.color;
		c.a = (1 - t) * startAlpha;
		sprite.color = c;
		Vector3 scale = transform.parent.localScale;
		scale.y = 1 + t;
		transform.parent.localScale = scale;
		// The offset grows with t on every call, so the fall speeds up over the tween.
		transform.parent.Translate(0, -t * falldownRatio, 0);
	}

	IEnumerator laterHide()
	{
		renderer.enabled = true;
		// The renderer is hidden between uses, so it is shown here.
		originCell.refCount++;
		yield return new WaitForSeconds(1.5f);
		hide();
	}
	
	public virtual void hide()
	{
		if (originCell == null)
		{
			if (name == "Particle3Shape")
			{
				Destroy(transform.parent.gameObject);
			}
			else
			{
				Destroy(gameObject);
			}
			return;
		}
		// The parent test keeps a second hide, e.g. from FXRoot.reset and from the timer, from
		// lowering refCount twice.
		if (transform.parent.parent != originParent)
		{
			transform.parent.parent = originParent;
			transform.parent.localPosition = offset;

			originCell.refCount--;
			Color c = sprite.color;
			c.a = 1f;
			sprite.color = c;
			transform.parent.localScale = Vector3.one;
			renderer.enabled = false;
		}
	}
}
