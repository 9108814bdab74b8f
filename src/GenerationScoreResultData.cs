/*
 * A serializable summary of one generation's scores, holding max, min, mean and median twice: once
 * for all scores, and once for those left after the cull.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GenerationScoreResultData
{
    public int generation;
    public float max;
    public float min;
    public float mean;
    public float median;
    public float preCull_max;
    public float preCull_min;
    public float preCull_mean;
    public float preCull_median;

    // preCull: every score of the generation; kept: the scores left after the cull.
    public static GenerationScoreResultData Create(int generation, List<float> preCull, List<float> kept)
    {
        GenerationScoreResultData result = new GenerationScoreResultData() { generation = generation };
        Stats(preCull, out result.preCull_max, out result.preCull_min, out result.preCull_mean, out result.preCull_median);
        Stats(kept, out result.max, out result.min, out result.mean, out result.median);
        return result;
    }

    static void Stats(List<float> scores, out float max, out float min, out float mean, out float median)
    {
        // An empty list leaves every statistic at 0.
        max = min = mean = median = 0;
        if (scores.Count == 0)
        {
            return;
        }
        // Sorting a copy leaves the caller's list in its original order.
        List<float> sorted = new List<float>(scores);
        sorted.Sort();
        int n = sorted.Count;
        min = sorted[0];
        max = sorted[n - 1];
        float sum = 0;
        foreach (float score in sorted)
        {
            sum += score;
        }
        mean = sum / n;
        // An odd count takes the middle value: [1, 3, 4] gives 3. An even count averages the two
        // middle values: [1, 3, 4, 8] gives 3.5.
        median = n % 2 == 1 ? sorted[n / 2] : (sorted[n / 2 - 1] + sorted[n / 2]) * 0.5f;
    }
}
