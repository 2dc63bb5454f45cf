/*
 * Extensions that reset a Transform to identity locally and add to a Vector3's y in place.
 */
using UnityEngine;

public static class UnityExtend
{

	public static void Identity(this Transform t)
	{
		t.localPosition 		= Vector3.zero;
		t.localRotation			= Quaternion.identity;
		t.localScale 			= Vector3.one;
	}

	public static void AddY(this ref Vector3 v, float increase)
	{
		v.y	+= increase;
	}

}
