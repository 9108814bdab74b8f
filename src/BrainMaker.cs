/*
 * Builds and changes NEAT-style networks. With a parent, Populate mutates the given network
 * NEATMutationsPerGeneration times. Without one, it builds a fresh network from the input and
 * output groups switched on in the config and links them with random genes. Every gene gets an
 * innovation number from a static table keyed by its connection, so the same connection carries
 * the same number in every network of the session. ParseNNetData rebuilds saved networks and
 * reconciles their numbers and id counter with that table.
 */
using System;
using System.Collections.Generic;
using NNetData;
using UnityEngine;

public class BrainMaker
{
    /// <summary>
    /// One breed or mutate request; resultNNet is the network being filled, and mutateAction
    /// collects the notes.
    /// </summary>
    public class Action
    {
        public BotController parentBotController;
        public NNet resultNNet;
        public BrainMakerMutationRateData mutationRateData;
        public float parentNNetSimilarityScore;
        public bool flagAsFailedToEvolve = false;
        public string evolveAction;
        public string mutateAction;
    }

    // Innovation numbers keyed by "fromId->toId", shared by every network.
    public static IDictionary<string, int> innovationNumbers = new Dictionary<string, int>();
    public static int nextInnovationNumber = 1;
    /// <summary>
    /// Counters are static and last for the session, shared by all BrainMaker instances.
    /// </summary>
    public static int nNetCount = 0;

    public static int GetInnovationNumber(string key)
    {
        int innovationNumber;
        // The first request for a connection takes the next number; later requests get the same
        // one.
        if (!innovationNumbers.TryGetValue(key, out innovationNumber))
        {
            innovationNumber = nextInnovationNumber++;
            innovationNumbers.Add(key, innovationNumber);
        }
        return innovationNumber;
    }

    // A loaded gene keeps its number unless this session already gave the connection or the
    // number another one.
    public static int RegisterInnovationNumber(string key, int innovationNumber)
    {
        int registered;
        // For example, if the session has "A->B" as 4, a loaded "A->B" with 9 gets 4.
        if (innovationNumbers.TryGetValue(key, out registered)) return registered;
        // A number already held by another connection is replaced with a fresh one, so no two
        // connections share a number.
        if (innovationNumbers.Values.Contains(innovationNumber)) return GetInnovationNumber(key);
        innovationNumbers.Add(key, innovationNumber);
        // Keeps the counter above every loaded number; for example, loading 12 while the next is 5
        // makes the next 13.
        if (innovationNumber >= nextInnovationNumber) nextInnovationNumber = innovationNumber + 1;
        return innovationNumber;
    }

    public static string NewNNetId()
    {
        // Post-increment, so the first id is "nnet_0".
        return "nnet_" + nNetCount++;
    }

    public void Populate(Action action)
    {
        NNet nNet = action.resultNNet;
        BrainMakerConfigData config = GameManager.instance.trainingRoomData.brainMakerConfigData;
        nNet.id = NewNNetId();
        // A child gets a new id but only mutations of what resultNNet already holds; no input or
        // output neurons are added.
        if (action.parentBotController != null)
        {
            for (int i = 0; i < config.NEATMutationsPerGeneration; i++)
            {
                Mutate(action);
            }
            return;
        }
        PrefabManager prefabManager = GameManager.instance.prefabManager;
        // DebugInput is added to every fresh network.
        nNet.AddNeuron(Prepare(nNet, new DebugInput("DebugInput")));
        if (config.inputBasicMovment)
        {
            nNet.AddNeuron(Prepare(nNet, new VelocityInput("VelocityInput")));
            nNet.AddNeuron(Prepare(nNet, new AngularVelocityInput("AngularVelocityInput")));
            nNet.AddNeuron(Prepare(nNet, new IsFacingAngleInput("IsFacingAngleInput")));
        }
        if (config.inputBasicSelfAwearness)
        {
            nNet.AddNeuron(Prepare(nNet, new HealthInput("HealthInput")));
            nNet.AddNeuron(Prepare(nNet, new LifespanInput("LifespanInput")));
        }
        if (config.ioBasicNoise)
        {
            // the pitches a bomb's fuse makes
            for (int pitch = 12; pitch <= 17; pitch++)
            {
                // Six inputs, one for each pitch from 12 to 17.
                CanHearNoiseInput canHearNoiseInput = Prepare(nNet, new CanHearNoiseInput("CanHearNoiseInput_" + pitch));
                canHearNoiseInput.pitch = pitch;
                nNet.AddNeuron(canHearNoiseInput);
            }
        }
        if (config.inputBasicVision)
        {
            // Eye ids come from the training room template, not from a bot's own biology.
            foreach (BotBiologyData.EyeData eyeData in GameManager.instance.trainingRoomData.botBiologyData.eyes)
            {
                // Per eye: one input per entity prefab, one or two per tile prefab, plus three
                // fixed ones; for example, 3 eyes, 4 entities and 5 tiles give 3 × 12 = 36 inputs
                // without tile memory.
                foreach (GameObject entity in prefabManager.entities)
                {
                    AddCanSeeInput(nNet, eyeData.id, CanSeeInput.CAN_SEE, entity.name);
                }
                foreach (GameObject tile in prefabManager.tiles)
                {
                    AddCanSeeInput(nNet, eyeData.id, CanSeeInput.CAN_SEE, tile.name);
                    if (config.botTileMemoryActive)
                    {
                        AddCanSeeInput(nNet, eyeData.id, "CAN_SEE_TILE_PREV_ENTERED", tile.name);
                    }
                }
                AddCanSeeInput(nNet, eyeData.id, "ENTITY_HEALTH", "Player");
                AddCanSeeInput(nNet, eyeData.id, "FLOAT_STATE_1", "BombEntity");
                AddCanSeeInput(nNet, eyeData.id, "FLOAT_STATE_1", "SpikedFloorTileObject");
            }
        }
        if (config.botTileMemoryActive)
        {
            foreach (GameObject tile in prefabManager.tiles)
            {
                OnEnterTileInput onEnterTileInput = Prepare(nNet, new OnEnterTileInput("OnEnterTileInput_" + tile.name));
                onEnterTileInput.tileClass = tile.name;
                nNet.AddNeuron(onEnterTileInput);
            }
        }
        if (config.outputBasicMovment)
        {
            nNet.AddNeuron(Prepare(nNet, new MoveOutput("MoveOutput")));
            nNet.AddNeuron(Prepare(nNet, new TurnOutput("TurnOutput")));
        }
        if (config.lstmLogicEnabled)
        {
            RememberOutput rememberOutput = Prepare(nNet, new RememberOutput("RememberOutput_0"));
            rememberOutput.memoryLocation = 0;
            nNet.AddNeuron(rememberOutput);
        }
        // These are attempts; AddRandomNeuronDep can return null, so fewer genes may result.
        for (int i = 0; i < config.NEATStartNeuronDepCount; i++)
        {
            AddRandomNeuronDep(nNet);
        }
    }

    public void MutateNEATNNet(Action action)
    {
        Mutate(action);
    }

    public NNet ParseNNetData(NNetSerializer nNetData)
    {
        NNet nNet = new NNet();
        nNet.id = nNetData.id;
        nNet.generation = nNetData.generation;
        nNet.speciesId = nNetData.speciesId;
        // First pass: every neuron exists before any gene is linked, so genes may name neurons in
        // any order.
        foreach (NeuronData neuronData in nNetData.neurons)
        {
            nNet.AddNeuron(NeuronFromData(neuronData));
        }
        foreach (NeuronData neuronData in nNetData.neurons)
        {
            BaseNeuron neuron = nNet.neurons[neuronData.id];
            foreach (NeuronDepData depData in neuronData.dependencies)
            {
                NeuronDep dep = new NeuronDep();
                dep.neuron = neuron;
                dep.depNeuron = nNet.neurons[depData.depNeuronId];
                dep.weight = depData.weight;
                dep.enabled = depData.enabled;
                dep.origenNNetId = depData.origenNNetId;
                dep.origenGen = depData.origenGen;
                dep.origenSpecies = depData.origenSpecies;
                dep.innovationNumber = RegisterInnovationNumber(dep.key, depData.innovationNumber);
                neuron.dependencies.Add(dep);
            }
        }
        nNet.history.AddRange(nNetData.history);
        int count;
        // Moves nNetCount past loaded ids so NewNNetId does not reissue them; for example, loading
        // "nnet_41" while the count is 10 sets it to 42.
        if (nNet.id != null && nNet.id.StartsWith("nnet_") && int.TryParse(nNet.id.Substring(5), out count) && count >= nNetCount)
        {
            nNetCount = count + 1;
        }
        return nNet;
    }

    public static NeuronData NeuronToData(BaseNeuron neuron)
    {
        DebugInput debugInput = neuron as DebugInput;
        return debugInput != null ? debugInput.ToData() : neuron.ToData();
    }

    // A neuron of the data's class with its settings, without its genes.
    public static BaseNeuron NeuronFromData(NeuronData neuronData)
    {
        // The class is looked up by name in BaseNeuron's assembly and needs a constructor taking
        // the id string.
        Type type = typeof(BaseNeuron).Assembly.GetType(neuronData.type);
        BaseNeuron neuron = (BaseNeuron)Activator.CreateInstance(type, neuronData.id);
        neuron.ParseData(neuronData);
        return neuron;
    }

    public static NeuronDep AddNeuronDep(NNet nNet, BaseNeuron from, BaseNeuron to, double weight)
    {
        NeuronDep dep = new NeuronDep();
        // The gene lives in the target's list, and depNeuron is the source it reads from.
        dep.neuron = to;
        dep.depNeuron = from;
        dep.weight = weight;
        dep.innovationNumber = GetInnovationNumber(dep.key);
        dep.origenNNetId = nNet.id;
        dep.origenGen = nNet.generation;
        dep.origenSpecies = nNet.speciesId;
        to.dependencies.Add(dep);
        return dep;
    }

    protected T Prepare<T>(NNet nNet, T neuron) where T : BaseNeuron
    {
        // nNet is set first because PopulateRandom reads its id, generation and species.
        neuron.nNet = nNet;
        neuron.PopulateRandom();
        return neuron;
    }

    protected void AddCanSeeInput(NNet nNet, string eyeIndex, string attributeId, string targetClass)
    {
        CanSeeInput canSeeInput = Prepare(nNet, new CanSeeInput(null));
        canSeeInput.Setup(eyeIndex, attributeId, targetClass);
        nNet.AddNeuron(canSeeInput);
    }

    // A new gene from an input/hidden neuron to a hidden/output neuron; null when none was found.
    protected NeuronDep AddRandomNeuronDep(NNet nNet)
    {
        List<BaseNeuron> froms = new List<BaseNeuron>();
        List<BaseNeuron> tos = new List<BaseNeuron>();
        foreach (BaseNeuron neuron in nNet.neurons.Values)
        {
            // Hidden neurons can be source or target; inputs can only be sources and outputs only
            // targets.
            if (neuron._base_type != "output") froms.Add(neuron);
            if (neuron._base_type != "input") tos.Add(neuron);
        }
        if (froms.Count == 0 || tos.Count == 0) return null;
        // There are up to 20 random picks, so a dense network can return null even when a free
        // pair exists.
        for (int tries = 0; tries < 20; tries++)
        {
            BaseNeuron from = froms[UnityEngine.Random.Range(0, froms.Count)];
            BaseNeuron to = tos[UnityEngine.Random.Range(0, tos.Count)];
            // Only a link in the same direction counts as a duplicate, so a reverse link can form
            // a cycle, which EvaluateOnce stops.
            if (from == to || to.dependencies.Exists(d => d.depNeuron == from)) continue;
            return AddNeuronDep(nNet, from, to, UnityEngine.Random.Range(-1f, 1f));
        }
        return null;
    }

    protected void Mutate(Action action)
    {
        NNet nNet = action.resultNNet;
        // Fallback order: the drawn action, then ADD_NEURON_DEP, then ADJUST_BIAS; if all three
        // fail, nothing is recorded.
        string mutateAction = action.mutationRateData.GetRandomMutateAction();
        string notes = Mutate(nNet, mutateAction, action.mutationRateData);
        if (notes == null)
        {
            mutateAction = "ADD_NEURON_DEP";
            notes = Mutate(nNet, mutateAction, action.mutationRateData);
        }
        if (notes == null)
        {
            mutateAction = "ADJUST_BIAS";
            notes = Mutate(nNet, mutateAction, action.mutationRateData);
        }
        if (notes == null) return;
        NNetMutateHistory history = new NNetMutateHistory();
        history.action = mutateAction;
        history.notes = notes;
        history.generation = nNet.generation;
        nNet.history.Add(history);
        // Repeated calls on one action append "; "-separated entries.
        action.mutateAction = action.mutateAction == null ? history.ToString() : action.mutateAction + "; " + history.ToString();
    }

    // Applies one mutation; the notes say what changed, null when it could not be applied.
    protected string Mutate(NNet nNet, string mutateAction, BrainMakerMutationRateData rates)
    {
        List<NeuronDep> deps = nNet.GetNeuronDeps();
        // One random gene is picked up front for the weight and toggle cases; ADD_NEURON picks
        // again among enabled genes.
        NeuronDep dep = deps.Count > 0 ? deps[UnityEngine.Random.Range(0, deps.Count)] : null;
        double oldWeight = dep == null ? 0 : dep.weight;
        switch (mutateAction)
        {
            case "ADJUST_NEURON_DEP_WEIGHT":
                if (dep == null) return null;
                // For example, with a rate of 0.5 a weight of 1.2 ends between 0.7 and 1.7.
                dep.weight += UnityEngine.Random.Range(-rates.adjustNeuronDepRate, rates.adjustNeuronDepRate);
                return dep.key + " " + oldWeight.ToString("0.00") + " -> " + dep.weight.ToString("0.00");
            case "SET_NEW_NEURON_DEP_WEIGHT":
                if (dep == null) return null;
                dep.weight = UnityEngine.Random.Range(-rates.setNewNeuronDepWeightRate, rates.setNewNeuronDepWeightRate);
                return dep.key + " " + oldWeight.ToString("0.00") + " -> " + dep.weight.ToString("0.00");
            case "TOGGLE_NEURON_DEP_ENABLED":
                if (dep == null) return null;
                dep.enabled = !dep.enabled;
                return dep.key + (dep.enabled ? " enabled" : " disabled");
            case "ADD_NEURON_DEP":
                NeuronDep newDep = AddRandomNeuronDep(nNet);
                return newDep == null ? null : newDep.ToString();
            case "ADD_NEURON":
                List<NeuronDep> enabledDeps = deps.FindAll(d => d.enabled);
                if (enabledDeps.Count == 0) return null;
                dep = enabledDeps[UnityEngine.Random.Range(0, enabledDeps.Count)];
                // The gene is split: the old gene is disabled, the new in-gene has weight 1 and
                // the out-gene keeps the old weight.
                dep.enabled = false;
                string hiddenId = "HiddenNeuron_" + dep.innovationNumber;
                // Suffixes avoid clashes: "HiddenNeuron_7", then "HiddenNeuron_7_1",
                // "HiddenNeuron_7_2" and so on.
                for (int i = 1; nNet.neurons.ContainsKey(hiddenId); i++)
                {
                    hiddenId = "HiddenNeuron_" + dep.innovationNumber + "_" + i;
                }
                HiddenNeuron hiddenNeuron = Prepare(nNet, new HiddenNeuron(hiddenId));
                HiddenNeuron fromHidden = dep.depNeuron as HiddenNeuron;
                // One layer deeper than a hidden source, and 0 when the source is not hidden.
                hiddenNeuron.layer = fromHidden == null ? 0 : fromHidden.layer + 1;
                nNet.AddNeuron(hiddenNeuron);
                AddNeuronDep(nNet, dep.depNeuron, hiddenNeuron, 1);
                AddNeuronDep(nNet, hiddenNeuron, dep.neuron, dep.weight);
                return dep.key + " split by " + hiddenId;
            case "ADJUST_BIAS":
                List<BaseNeuron> neurons = new List<BaseNeuron>();
                foreach (BaseNeuron neuron in nNet.neurons.Values)
                {
                    // Only hidden and output neurons get bias changes.
                    if (neuron._base_type != "input") neurons.Add(neuron);
                }
                if (neurons.Count == 0) return null;
                BaseNeuron biasNeuron = neurons[UnityEngine.Random.Range(0, neurons.Count)];
                float oldBias = biasNeuron.bias;
                biasNeuron.bias += UnityEngine.Random.Range(-rates.adjustBiasNeuronRate, rates.adjustBiasNeuronRate);
                return biasNeuron.id + " bias " + oldBias.ToString("0.00") + " -> " + biasNeuron.bias.ToString("0.00");
        }
        // Unknown action names return null, and the caller falls back.
        return null;
    }
}
