using UnityEngine;
using System.Collections.Generic;

// Degrees on the village ring (counter-clockwise from the top, as a z rotation) and random picks.
public class MathSupporter
{
	// The same degree in [0, 360).
	public static float getAbsDegree(float degree)
	{
		degree %= 360f;
		if (degree < 0)
		{
			degree += 360f;
		}
		return degree >= 360f ? 0 : degree;
	}
	
	// Whether degree lies on the arc that runs counter-clockwise from "from" to "to" (ends included).
	public static bool isInsideDegree(float from, float to, float degree)
	{
		from = getAbsDegree(from);
		to = getAbsDegree(to);
		degree = getAbsDegree(degree);
		if (from <= to)
		{
			return from <= degree && degree <= to;
		}
		return from <= degree || degree <= to;
	}
	
	// The point at degree on a circle of radius around the origin (0 degrees is the top).
	public static Vector2 getDegreePositionVec2(float radius, float degree)
	{
		float rad = degree * Mathf.Deg2Rad;
		return new Vector2(-Mathf.Sin(rad) * radius, Mathf.Cos(rad) * radius);
	}
	
	public static Vector3 getDegreePositionVec3(float radius, float degree)
	{
		return getDegreePositionVec2(radius, degree);
	}
	
	// The turn from direction a to direction b, clockwise, in (-180, 180].
	public static float getDegree(Vector3 a, Vector3 b)
	{
		return Mathf.Atan2(a.y * b.x - a.x * b.y, a.x * b.x + a.y * b.y) * Mathf.Rad2Deg;
	}
	
	// A random value of list other than except (except itself when nothing else is left).
	public static int randomIndex(List<int> list, int except)
	{
		return randomIndex(list, new List<int>{except});
	}
	
	// A random value from min to max - 1 that is not in exceptList.
	public static int randomIndex(int min, int max, List<int> exceptList)
	{
		List<int> list = new List<int>();
		for (int i = min; i < max; i++)
		{
			list.Add(i);
		}
		return randomIndex(list, exceptList);
	}
	
	static int randomIndex(List<int> list, List<int> exceptList)
	{
		List<int> candidates = list.FindAll(value => !exceptList.Contains(value));
		if (candidates.Count == 0)
		{
			candidates = list;
		}
		return candidates[Random.Range(0, candidates.Count)];
	}
}
