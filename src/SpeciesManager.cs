/*
 * Keeps the live species by id, picks one at random, caps how many bots a generation may spawn,
 * and retires stale species, raising onSpeciesExtinct once per removal. Its limits come from the
 * fitness config of GameManager's current training room and from the attached game mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class SpeciesManager
{
    public IDictionary<string, SpeciesObject> species = new Dictionary<string, SpeciesObject>();
    public UnityEvent onSpeciesExtinct = new UnityEvent();
    public IGameModeWithSpawnables gameMode;

    // Species founded during this generation (age 0) do not raise the count until it ends.
    public int realMaxSpawnCount {
        get {
            FitnessManagerConfigData config = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
            int agedSpeciesCount = species.Values.Count(speciesObject => speciesObject.speciesAge > 0);
            // e.g. maxBotCount 20, allowance 5, bonus 4: with 3 aged species, max(20, 19) gives
            // 20; with 4, it gives 24.
            return Math.Max(gameMode.maxBotCount, agedSpeciesCount * config.minSpeciesSpawnAllowence + config.bonusSpawnCountPerGeneration);
        }
    }

    public SpeciesObject GetRandom()
    {
        // Range's upper bound is exclusive; with no species, ElementAt(0) throws, so callers need
        // at least one species.
        return species.Values.ElementAt(UnityEngine.Random.Range(0, species.Count));
    }

    public void OnSpeciesExtinct(UnityAction action)
    {
        onSpeciesExtinct.AddListener(action);
    }

    // Stale species die out, lowest sortable score first, while more than minSpeciesCount remain.
    public void RemoveStaleSpecies()
    {
        FitnessManagerConfigData config = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
        List<SpeciesObject> staleSpecies = species.Values
            .Where(s => s.speciesAge >= config.speciesMaxTurnsToOptimizeBeforeSubjectToExtinction && s.generationsSinceLastImprovment >= config.speciesMaxGenerationsSinceLastImprovment)
            .OrderBy(s => s.LastSortableScore())
            .ToList();
        foreach (SpeciesObject speciesObject in staleSpecies)
        {
            // Checked before each removal: with 5 species, a minimum of 3 and 4 stale, only the
            // two lowest scorers go.
            if (species.Count <= config.minSpeciesCount)
            {
                return;
            }
            species.Remove(speciesObject.id);
            onSpeciesExtinct.Invoke();
        }
    }
}
