/*
 * Keeps a descending list of bots by score, capped at maxStoredCount.
 */
using System.Collections.Generic;

public class FitnessSortingBlock
{
    public class ScoreBlock
    {
        public BotController botController;
        public float score;
    }

    public List<ScoreBlock> storedStats = new List<ScoreBlock>();
    public int maxStoredCount = 10;

    public void AddScore(BotController botController, float score)
    {
        // Finds the first entry scoring strictly lower, so an equal score goes after entries
        // already there. Example with a cap of 3 and [9, 5, 2]: adding 5 gives index 2, then [9,
        // 5, 5, 2], which is trimmed to [9, 5, 5].
        int index = storedStats.FindIndex(scoreBlock => score > scoreBlock.score);
        if (index < 0)
        {
            index = storedStats.Count;
        }
        // A score that would land at or past the cap is dropped without being inserted.
        if (index >= maxStoredCount)
        {
            return;
        }
        storedStats.Insert(index, new ScoreBlock() { botController = botController, score = score });
        if (storedStats.Count > maxStoredCount)
        {
            storedStats.RemoveAt(storedStats.Count - 1);
        }
    }

    public List<BotController> GetBotControllers()
    {
        return storedStats.ConvertAll(scoreBlock => scoreBlock.botController);
    }
}
