/*
 * Drives one fish that wanders inside a box zone, steering back when it leaves, with speed and
 * animation tied to the game's health ratio. Update picks a new direction each time a random
 * interval expires; trigger enter and exit keep the inside flag. The sprite is mirrored to face
 * its direction, and low health plays the death trigger, after which die sinks the fish along a
 * curve.
 */
using UnityEngine;

public class Fish : MonoBehaviour 
{
	public string normalTrigger;
	public string turnTrigger;
	public string goodhitTrigger;
	public string frontwalkTrigger;
	public string dieTrigger;

	public BoxCollider zone;
	public Transform topNode;

	public Vector2 decisionIntervalRange;
	float decisionInterval = 0;

	float decisionClock = 0;
	
	public float moveSpeedLimit;
	public AnimationCurve moveSpeedCurve;
	float curMoveSpeed = 0;
	Vector3 curDirection;
	
	Animator animator;
	
	[Range(0f, 1f)]
	public float turnSpeedRatio = 0.2f;
	bool turning = false;
	
	bool inside = false;

	bool living = false;
	public float dieAnimTime = 2;
	float diePosY;
	public AnimationCurve dieAnimCurve;

	public Transform talkingRoot;
	public Animation talkingAnim;

	void Start()
	{
		animator = GetComponent<Animator>();
		renderer.enabled = false;
	}
	
	public void reset(bool isReborn = false)
	{
		// A zero interval makes the next Update choose a direction at once.
		decisionInterval = decisionClock = 0;
		turning = false;
		living = true;
		curDirection = Random.insideUnitCircle;
		turningMid();
		if (isReborn)
		{
			animator.SetTrigger("reborn");
		}
		else
		{
			// A fresh spawn gets a random spot within x -3 to 3 and y 1 to 2; a rebirth keeps its
			// position.
			transform.localPosition = new Vector3(Random.Range(-3f, 3f), Random.Range(1f, 2f), 0);
			
			animator.SetTrigger("born");
		}

		if (talkingAnim != null)
		{
			talkingAnim.Stop();
		}
	}

	public void enableRenderer()
	{
		renderer.enabled = true;
	}
	
	void Update()
	{
		if (living)
		{
			decisionClock += Time.deltaTime;
			if (decisionClock >= decisionInterval)
			{
				decision();
			}
			
			moveUpdate();
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		inside = true;
	}
	
	void OnTriggerExit(Collider other)
	{
		inside = false;
		decision();
	}
	
	void decision()
	{
		decisionClock = 0;
		decisionInterval = Random.Range(decisionIntervalRange.x, decisionIntervalRange.y);
		if (inside)
		{
			// Inside the zone, 80% of choices bend the heading by up to 30 degrees and the rest
			// pick a new random heading.
			if (Random.Range(0, 100) < 80)
			{
				curDirection = Quaternion.AngleAxis(Random.Range(-30, 30), Vector3.forward) * curDirection;
			}
			else
			{
				curDirection = Random.insideUnitCircle;
			}
		}
		else
		{
			// Outside, the fish aims at a random point within 40% of the box width on each side
			// and the lower 80% of its height, taken relative to its own position.
			float x = zone.size.x * 0.4f;
			float y = zone.size.y * 0.8f;
			curDirection.Set(Random.Range(-x, x), Random.Range(0, y), 0);
			curDirection -= transform.localPosition;
		}
		curDirection.Normalize();
		turningMid();
	}

	public void turningMid()
	{
		Vector3 s = transform.localScale;
		// Mathf.Sign returns 1 for zero, so a purely vertical heading faces right.
		float sign = Mathf.Sign(curDirection.x);
		s.x = Mathf.Abs(s.x) * sign;
		transform.localScale = s;
		if (talkingRoot != null)
		{
			talkingRoot.localScale = new Vector3(sign, 1, 1);
		}
	}

	public void turningEnd()
	{
		turning = false;
		if (talkingAnim != null)
		{
			talkingAnim.Stop();
		}
	}
	
	void moveUpdate()
	{
		float ratio = Main.Instance.healthRatio;
		float speedRatio = moveSpeedCurve.Evaluate(ratio);
		curMoveSpeed = moveSpeedLimit * speedRatio;
		
		float move = curMoveSpeed * Time.deltaTime;
		if (turning)
		{
			move *= turnSpeedRatio;
		}
		transform.Translate(curDirection * move);
		
		// Keeps the fish at or below topNode's height.
		if (transform.position.y > topNode.position.y)
		{
			Vector3 pos = transform.position;
			pos.y = topNode.position.y;
			transform.position = pos;
		}

		// playDie clears living, so Update stops calling this method and the trigger is set once.
		if (ratio < 0.01f)
		{
			playDie();
		}
		
		animator.SetFloat("hpratio", ratio);
	}

	public void playDie()
	{
		animator.SetTrigger(dieTrigger);
		living = false;
	}

	public void die()
	{
		living = false;
		diePosY = transform.localPosition.y;
		// Tweens t from 0 to 1, adding the curve's value to the height recorded at the start.
		LeanTween.value(gameObject, dieUpdate, 0, 1, dieAnimTime);
	}
	
	void dieUpdate(float t)
	{
		Vector3 p = transform.localPosition;
		p.y = diePosY + dieAnimCurve.Evaluate(t);
		transform.localPosition = p;
	}

	public void playTalking()
	{
		if (talkingAnim != null)
		{
			talkingAnim.Play();
			if(Main.Instance.soundEnable)
				audio.Play();
		}
	}
}
