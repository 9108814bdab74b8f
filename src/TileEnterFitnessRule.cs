/*
 * Scores a bot when it enters a tile, and returns a fitness event, or null when the rule does not
 * apply. Test runs its gates in order: the climb check, then the visited-tile bonus mode, then the
 * tile filter. Only after all three pass does it build the score, which can be scaled by the
 * tile's height above the bot's start. The rule instance keeps state between calls (the last
 * height and the set of visited tile keys), so a result depends on the events that came before it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileEnterFitnessRule : BotFitnessController.BotFitnessRule
{
    public class TileBonusModes
    {
        public static string HAS_NOT_TOUCHED_BEFORE = "HAS_NOT_TOUCHED_BEFORE";
        public static string HAS_TOUCHED_BEFORE = "HAS_TOUCHED_BEFORE";
    }

    public string tileBonusMode;
    /// <summary>
    /// Keys are "x,y" position strings, so z is ignored, and they persist for the life of this rule
    /// instance.
    /// </summary>
    public IList<string> tilesTouched = new List<string>();
    public float highestY = -1000f;


    public override BotFitnessController.BotFitnessScoreEvent Test(WorldEvent worldEvent, BotController botController)
    {
        if ("TILE_ENTER" != worldEvent.eventType) { return null; }

        if (botFitnessRuleData.tileFilterData.forceClimb)
        {
            if(worldEvent.tileObject.gameObject.transform.position.y <= highestY)
            {
                return null;
            }
        }
        // This runs before the bonus and filter checks, so a tile rejected later still moves the
        // bar. With forceClimb off, it simply follows the last tile entered.
        highestY = worldEvent.tileObject.gameObject.transform.position.y;


        if (botFitnessRuleData.tileBonusMode != null)
        {
            string hashString = worldEvent.tileObject.gameObject.transform.position.x + "," + worldEvent.tileObject.gameObject.transform.position.y;
            if (botFitnessRuleData.tileBonusMode == TileBonusModes.HAS_NOT_TOUCHED_BEFORE)
            {
                if (tilesTouched.Contains(hashString)) {
                    return null;
                }
                else
                {
                    tilesTouched.Add(hashString);
                }
            }
            else if (botFitnessRuleData.tileBonusMode == TileBonusModes.HAS_TOUCHED_BEFORE)
            {

                // On the first visit the tile is only recorded and nothing is scored; later visits
                // score. In both modes a tile is recorded before the filter, even if the filter
                // rejects it.
                if (tilesTouched.Contains(hashString) == false)
                {
                    tilesTouched.Add(hashString);
                    return null;
                }

            }
        }

        if (!botFitnessRuleData.tileFilterData.TestTile(worldEvent.tileObject, botController)){
            return null;
        }

        BotFitnessController.BotFitnessScoreEvent fitnessEvent = new BotFitnessController.BotFitnessScoreEvent();
        fitnessEvent.scoreEffect = botFitnessRuleData.scoreEffect;
        fitnessEvent.maxLifeExpectancyEffect = botFitnessRuleData.maxLifeExpectancyEffect;

        // A yMultipier of exactly -1 turns height scaling off. For example, a multiplier of 2 with
        // a tile 3 above the start multiplies by 8, so a score of 10 becomes 80, while a tile 1
        // below halves it.
        if (!botFitnessRuleData.yMultipier.Equals(-1f))
        {
            float startY = ((Player)worldEvent.self).startVector.y;
            float yDif = worldEvent.tileObject.gameObject.transform.position.y - startY;
            float multiplier = Mathf.Pow(botFitnessRuleData.yMultipier, yDif);
            fitnessEvent.scoreEffect = fitnessEvent.scoreEffect * multiplier;
            fitnessEvent.maxLifeExpectancyEffect = (int)Mathf.Round(fitnessEvent.maxLifeExpectancyEffect * multiplier);
        }

        fitnessEvent.notes = botFitnessRuleData.eventType + " - " + worldEvent.tileObject.GetRealType();
        return fitnessEvent;
    }

}
