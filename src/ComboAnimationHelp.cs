using UnityEngine;

/// <summary>
/// The appraisal popup (COOL/GOOD/GREAT/PERFECT): colours its text by colorIndex, which Main sets after Instantiate.
/// </summary>
public class ComboAnimationHelp : MonoBehaviour
{
	public int colorIndex;
	public Color[] colors = { Color.white, Color.green, Color.yellow, new Color(1f, 0.5f, 0f) };

	void Start()
	{
		tk2dTextMesh tm = GetComponentInChildren<tk2dTextMesh>();
		if (tm != null && colorIndex >= 0 && colorIndex < colors.Length)
		{
			tm.color = colors[colorIndex];
		}
	}
}
