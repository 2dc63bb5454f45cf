// Stand-in for the dfGUI plug-in's gesture base: the state and positions a gesture recogniser keeps.
using UnityEngine;

public enum dfGestureState { None, Possible, Began, Ended, Failed }

public delegate void dfGestureEventHandler<T>(T gesture) where T : dfGestureBase;

public abstract class dfGestureBase : MonoBehaviour
{
    public dfGestureState State { get; protected set; }
    public Vector2 StartPosition { get; protected set; }
    public Vector2 CurrentPosition { get; protected set; }
    public float StartTime { get; protected set; }
}
