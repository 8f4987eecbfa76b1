using UnityEngine;

/// <summary>
/// Random helpers built on UnityEngine.Random.
/// </summary>
public static class RandFuncs
{
	/// <summary>
	/// Shuffles the array in place (Fisher-Yates), every order equally likely.
	/// </summary>
	public static void Shuffle(int[] values)
	{
		for (int i = values.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int swap = values[i];
			values[i] = values[j];
			values[j] = swap;
		}
	}

	/// <summary>
	/// Returns a random whole number from 0 to n - 1.
	/// </summary>
	public static int RndRange(int n)
	{
		return Random.Range(0, n);
	}
}
