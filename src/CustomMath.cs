using UnityEngine;

/// <summary>
/// Small angle and position helpers. Angles on a circle are measured from the +x axis,
/// counter-clockwise; GetAngleOnCircle gives radians, the others take degrees.
/// </summary>
public static class CustomMath
{
	/// <summary>
	/// The angle, in radians, of the point as seen from the centre.
	/// </summary>
	public static float GetAngleOnCircle(Vector2 center, Vector2 point)
	{
		return Mathf.Atan2(point.y - center.y, point.x - center.x);
	}

	/// <summary>
	/// The point at the distance from the origin in the direction of the angle, in degrees.
	/// </summary>
	public static Vector2 PolarOffset(Vector2 origin, float distance, float angle)
	{
		float radians = angle * Mathf.Deg2Rad;
		return origin + new Vector2(Mathf.Cos(radians), Mathf.Sin(radians)) * distance;
	}

	public static float RandomValueInRange(float min, float max)
	{
		return Random.Range(min, max);
	}

	/// <summary>
	/// The same angle, in degrees, brought into 0..360 as Transform.eulerAngles gives it.
	/// </summary>
	public static float WrapAngle(float angle)
	{
		angle %= 360f;
		if (angle < 0f)
		{
			angle += 360f;
		}
		return angle;
	}
}
