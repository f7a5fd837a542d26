/*
 * Weighted random selection helpers built on UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomUtils
{
	/// <summary>
	/// Draws a point in [0, total] and walks the weights, subtracting each one until the point
	/// falls inside one. For weights {1, 3}, a draw of 2.5 skips index 0 (2.5 - 1 = 1.5) and
	/// returns 1. Returns -1 for an empty list.
	/// </summary>
	public static int randomWeightedId(List<float> weights)
	{
		if (weights.Count == 0)
			return -1;
		
		float totalWeights = 0.0f;
		for (int i = 0; i < weights.Count; i++)
			totalWeights += weights[i];
		
		float pos = UnityEngine.Random.Range(0.0f, totalWeights);
		for (int i = 0; i < weights.Count; i++)
		{
			if (pos < weights[i])
				return i;
			pos -= weights[i];
		}
		
		// The float Range can return the total itself, and then no index matches, so the last
		// index is returned.
		return weights.Count - 1;
	}
	
	public static int randomWeightedId(float[] weights)
	{
		if (weights.Length == 0)
			return -1;
		
		float totalWeights = 0.0f;
		for (int i = 0; i < weights.Length; i++)
			totalWeights += weights[i];
		
		float pos = UnityEngine.Random.Range(0.0f, totalWeights);
		for (int i = 0; i < weights.Length; i++)
		{
			if (pos < weights[i])
				return i;
			pos -= weights[i];
		}
		
		return weights.Length - 1;
	}
	
	/// <summary>
	/// The keys, truncated to int, serve as the weights for picking an index, and the value found
	/// at that index is returned.
	/// </summary>
	public static float randomWeightedDict(Dictionary<float, float> data)
	{
		var w = new List<float>();
		var keys = new List<float>();
		foreach (var s in data.Keys)
		{
			keys.Add((int)s);
			w.Add(data[s]);
		}
		int pos = randomWeightedId(keys);
		
		return w[pos];
	}
}
