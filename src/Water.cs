using UnityEngine;

/// <summary>
/// The water surface of one cell: a row of springs that a landing block splashes
/// and that settles frame by frame through update0 (springs) and update1 (spread to the neighbours).
/// </summary>
public class Water : MonoBehaviour
{
	public int SurfaceVertices = 8;
	public float springConstant = 0.02f;
	public float damping = 0.04f;
	public float spread = 0.05f;

	float[] heights;
	float[] velocities;

	void init()
	{
		if (heights == null)
		{
			heights = new float[SurfaceVertices];
			velocities = new float[SurfaceVertices];
		}
	}

	public void setColor(ref Color color)
	{
		renderer.material.color = color;
	}

	public void Splash(float speed, int index)
	{
		init();
		if (index >= 0 && index < SurfaceVertices)
		{
			velocities[index] = -speed;
		}
	}

	public void update0()
	{
		init();
		for (int i = 0; i < SurfaceVertices; i++)
		{
			float a = -springConstant * heights[i] - velocities[i] * damping;
			heights[i] += velocities[i];
			velocities[i] += a;
		}
	}

	public void update1()
	{
		init();
		for (int i = 1; i < SurfaceVertices; i++)
		{
			float d = spread * (heights[i] - heights[i - 1]);
			velocities[i - 1] += d;
			velocities[i] -= d;
			heights[i - 1] += d;
			heights[i] -= d;
		}
	}
}
