using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random picks for lines, letters and rolls. Both bounds of RandomInt are inclusive.
/// </summary>
public static class Randomizer
{
    public static int RandomInt(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    /// <summary>
    /// Picks among the entries in [min, max] that have been used the least so far, so a line is
    /// not repeated before the others have had their turn. The caller bumps counts[pick].
    /// </summary>
    public static int RandomInt(int min, int max, int[] counts)
    {
        int least = int.MaxValue;
        for (int i = min; i <= max; i++)
            if (counts[i] < least)
                least = counts[i];

        List<int> candidates = new List<int>();
        for (int i = min; i <= max; i++)
            if (counts[i] == least)
                candidates.Add(i);

        return candidates[Random.Range(0, candidates.Count)];
    }

    public static double RandomDouble(double min, double max)
    {
        return min + Random.value * (max - min);
    }
}
