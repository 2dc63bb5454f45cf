/*
 * Recognizes a quick horizontal swipe on a DF-GUI control and reports it through the swipeGesture
 * event and an onSwipeGesture signal to the game object. Pressing arms the gesture as Possible,
 * and moving makes it Began. Release chooses between Ended and Failed using the time since
 * StartTime and the distance travelled. A multi-touch resets the gesture to None.
 */
using UnityEngine;

public class dfSwipeGesture : dfGestureBase {

	public event dfGestureEventHandler<dfSwipeGesture> swipeGesture;

	#region Serialized variables

	[SerializeField]
	private float timeout = 0.25f;
	
	[SerializeField]
	private float minDistance = 25f;

	#endregion

	/// <summary>
	/// Holds the time of the last move. A hover that follows no move for timeout seconds restarts
	/// the swipe from the current point and time.
	/// </summary>
	private float hoverTime;

	#region Public properties

	public float Timeout
	{
		get { return timeout; }
		set { timeout = value; }
	}
	
	public float MinimumDistance
	{
		get { return minDistance; }
		set { minDistance = value; }
	}

	public float DeltaTime { get; protected set; }

	public int SwipeDirection { get; protected set; }

	#endregion

	#region Unity events

	protected void Start()
	{
	}
	

	#endregion
	
	#region Mouse/touch event handlers

	protected void OnMouseDown(dfControl source, dfMouseEventArgs args)
	{
		StartPosition = CurrentPosition = args.Position;
		State = dfGestureState.Possible;
		StartTime = Time.realtimeSinceStartup;
		hoverTime = Time.realtimeSinceStartup;
	}
	
	protected void OnMouseHover(dfControl source, dfMouseEventArgs args)
	{
		Debug.Log("mouse is hovering");
		if (State == dfGestureState.Possible && Time.realtimeSinceStartup - hoverTime >= timeout)
		{
			StartPosition = CurrentPosition = args.Position;
			StartTime = Time.realtimeSinceStartup;
		}
	}
	
	protected void OnMouseMove(dfControl source, dfMouseEventArgs args)
	{
		Debug.Log("mouse is moving");
		hoverTime = Time.realtimeSinceStartup;

		if (State == dfGestureState.Possible || State == dfGestureState.Began)
		{
			State = dfGestureState.Began;
			CurrentPosition = args.Position;
		}
	}

	protected void OnMouseUp(dfControl source, dfMouseEventArgs args)
	{
		if (State == dfGestureState.Began)
		{
			CurrentPosition = args.Position;

			// Example with the defaults: a press at (100, 200) and a release at (140, 210) after
			// 0.2 s give a distance of about 41.2. That is at least 25 and within 0.25 s, so the
			// gesture ends with direction 1.
			if ((Time.realtimeSinceStartup - StartTime) <= timeout)
			{
				var dist = Vector2.Distance(CurrentPosition, StartPosition);
				if( dist >= minDistance) {
					// Direction depends only on x: right is 1, left is -1, and 0 means x is
					// unchanged. This holds even for a long vertical drag.
					if (CurrentPosition.x > StartPosition.x) {
						SwipeDirection = 1;
					} else if (CurrentPosition.x < StartPosition.x) {
						SwipeDirection = -1;
					} else if (CurrentPosition.x == StartPosition.x) {
						SwipeDirection = 0;
					}
					
					State = dfGestureState.Ended;
					DeltaTime = Time.realtimeSinceStartup - StartTime;
					
					if (swipeGesture != null) swipeGesture(this);
					ReflectionExtensions.Signal(gameObject, "onSwipeGesture", this);

				}
				else
				{
					State = dfGestureState.Failed;
				}
			}
			else
			{
				State = dfGestureState.Failed;
			}

		}
	}
	
	protected void OnMultiTouchEnd()
	{
		endGesture();
	}

	protected void OnMultiTouch()
	{
		endGesture();
	}




	private void endGesture()
	{
		State = dfGestureState.None;
		
	}
	
	#endregion
	
}
