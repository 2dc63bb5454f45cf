/*
 * Holds the scene's FX container as a static instance set in Awake; reset sends every break effect
 * under it back to its cell.
 */
using UnityEngine;

public sealed class FXRoot : MonoBehaviour
{
	static FXRoot instance = null;
	
	public static FXRoot Instance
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

	public void reset()
	{
		CellFXBreak[] c = GetComponentsInChildren<CellFXBreak>();
		foreach (CellFXBreak b in c)
		{
			b.hide();
		}
	}
}
