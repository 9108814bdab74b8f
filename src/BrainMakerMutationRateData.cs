/*
 * Holds the tunable chances that decide which mutation or evolve step a network gets next. Mutate
 * actions are drawn from a weighted table that is built on the first draw. Each action name
 * appears in it as many times as its integer chance, so the defaults (10, 3, 1, 1, 2, 1) give 18
 * entries, and weight adjustment is drawn 10 times in 18. Evolve actions come from comparing one
 * random integer against the breed chance.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BrainMakerMutationRateData
{
    public int adjustNeuronDepWeightChance = 10;
    public int addNewNeuronDepChance = 3;
    public int setNewNeuronDepWeightChance = 1;
    public int addNewNeuronChance = 1;
    public int adjustBiasNeuronChance = 2;
    public int toggleNeuronDepEnabledChance = 1;
    public float adjustNeuronDepRate = 0.1f;
    public float setNewNeuronDepWeightRate = 1f;
    public float adjustBiasNeuronRate = 0.1f;
    public int EVOLVE_ACTION_breedChance = 1;
    public int EVOLVE_ACTION_mutateChance = 3;
    public float BREED_ACTION_interSpecies = 0.1f;

    // Each mutate action as many times as its chance: the table a random entry is drawn from.
    private List<string> mutateActionOdds;

    /// <summary>
    /// The table is built only when it is null, so after changing any chance field, call this again
    /// or the old odds stay in use.
    /// </summary>
    public void RefreshOdds()
    {
        mutateActionOdds = new List<string>();
        AddOdds("ADJUST_NEURON_DEP_WEIGHT", adjustNeuronDepWeightChance);
        AddOdds("ADD_NEURON_DEP", addNewNeuronDepChance);
        AddOdds("SET_NEW_NEURON_DEP_WEIGHT", setNewNeuronDepWeightChance);
        AddOdds("ADD_NEURON", addNewNeuronChance);
        AddOdds("ADJUST_BIAS", adjustBiasNeuronChance);
        AddOdds("TOGGLE_NEURON_DEP_ENABLED", toggleNeuronDepEnabledChance);
    }

    private void AddOdds(string action, int chance)
    {
        // A zero or negative chance adds no entries, so that action can never be drawn.
        for (int i = 0; i < chance; i++)
        {
            mutateActionOdds.Add(action);
        }
    }

    public string GetRandomMutateAction()
    {
        if (mutateActionOdds == null)
        {
            RefreshOdds();
        }
        // When every chance is zero or below, the table is empty; weight adjustment is returned
        // instead of indexing an empty list.
        if (mutateActionOdds.Count == 0)
        {
            return "ADJUST_NEURON_DEP_WEIGHT";
        }
        return mutateActionOdds[UnityEngine.Random.Range(0, mutateActionOdds.Count)];
    }

    public string GetRandomEvolveAction()
    {
        int total = EVOLVE_ACTION_breedChance + EVOLVE_ACTION_mutateChance;
        // With the defaults the total is 4: a draw of 0 gives BREED and 1 to 3 give MUTATE, so
        // breeding happens one time in four.
        return UnityEngine.Random.Range(0, total) < EVOLVE_ACTION_breedChance ? "BREED" : "MUTATE";
    }

    public BrainMakerMutationRateData Clone()
    {
        BrainMakerMutationRateData clone = (BrainMakerMutationRateData)MemberwiseClone();
        // MemberwiseClone would share the list with the original; nulling it makes the clone build
        // its own table from its own chances.
        clone.mutateActionOdds = null;
        return clone;
    }
}
