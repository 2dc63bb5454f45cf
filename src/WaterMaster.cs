using UnityEngine;

/// <summary>
/// The scene's water: floatingWater.floatingCenter is the transform the board floats on.
/// </summary>
public sealed class WaterMaster : MonoBehaviour
{
	static WaterMaster instance = null;

	public FloatingWater floatingWater;

	public static WaterMaster Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}
}

public class FloatingWater : MonoBehaviour
{
	public Transform floatingCenter;
}
