/*
 * A network node that stores its incoming genes (NeuronDep), bias, last output and the network,
 * generation and species it came from. EvaluateOnce calls Evaluate, which pulls each enabled
 * dependency through its own EvaluateOnce, so values propagate from inputs on demand. Nothing here
 * clears hasBeenEvaluatedThisTick, so it has to be reset before each tick or the old value is
 * kept. ToData and ParseData convert to and from NeuronData, and PopulateRandom stamps the origin
 * from nNet.
 */
using System;
using System.Collections.Generic;
using NNetData;

public abstract class BaseNeuron
{
    public string id;
    public List<NeuronDep> dependencies = new List<NeuronDep>();
    protected float _lastValue;
    public bool hasBeenEvaluatedThisTick = false;
    public bool debug = false;
    public string origenNNetId;
    public int origenGen;
    public string origenSpecies;
    public float bias = 0f;
    public NNet nNet;

    protected BaseNeuron(string _id) { id = _id; }

    public abstract string _base_type { get; }
    public float lastValue { get { return _lastValue; } }
    public BotController bot { get { return nNet.bot; } }

    // Evaluates at most once a tick; an input's value becomes 0 or 1 with useBinaryNeuronInput.
    public void EvaluateOnce()
    {
        if (hasBeenEvaluatedThisTick) return;
        // The flag is set before Evaluate, so a dependency cycle that leads back here stops and
        // reads the value from the previous evaluation.
        hasBeenEvaluatedThisTick = true;
        Evaluate();
        if (this is InputNeuron && GameManager.instance.trainingRoomData.brainMakerConfigData.useBinaryNeuronInput)
        {
            // For example, an input of 0.3 becomes 1, and an input of 0 or less becomes 0.
            _lastValue = _lastValue > 0f ? 1f : 0f;
        }
    }

    public virtual void Evaluate()
    {
        float sum = bias;
        foreach (NeuronDep dep in dependencies)
        {
            // The gene is zeroed even when disabled, so a disabled gene reports 0 and not an
            // earlier contribution.
            dep.lastValue = 0f;
            if (!dep.enabled) continue;
            dep.depNeuron.EvaluateOnce();
            dep.lastValue = (float)(dep.weight * dep.depNeuron.lastValue);
            sum += dep.lastValue;
        }
        // This is a logistic sigmoid with output in (0,1); for example, bias 0 plus one gene of
        // weight 2 from an input of 1 gives sum 2 and an output of about 0.88.
        _lastValue = 1f / (1f + (float)Math.Exp(-sum));
    }

    public virtual NeuronData ToData()
    {
        NeuronData data = new NeuronData();
        data.id = id;
        // The concrete class name is stored so NeuronFromData can rebuild the same class by
        // reflection.
        data.type = GetType().Name;
        data.baseType = _base_type;
        data.bias = bias;
        data.origenNNetId = origenNNetId;
        data.origenGen = origenGen;
        data.origenSpecies = origenSpecies;
        foreach (NeuronDep dep in dependencies)
        {
            NeuronDepData depData = new NeuronDepData();
            depData.depNeuronId = dep.depNeuron.id;
            depData.weight = dep.weight;
            depData.enabled = dep.enabled;
            depData.innovationNumber = dep.innovationNumber;
            depData.origenNNetId = dep.origenNNetId;
            depData.origenGen = dep.origenGen;
            depData.origenSpecies = dep.origenSpecies;
            data.dependencies.Add(depData);
        }
        return data;
    }

    public virtual void ParseData(NeuronData neuronData)
    {
        // Only settings are read here; the genes are rebuilt by BrainMaker.ParseNNetData once all
        // neurons exist.
        id = neuronData.id;
        bias = neuronData.bias;
        origenNNetId = neuronData.origenNNetId;
        origenGen = neuronData.origenGen;
        origenSpecies = neuronData.origenSpecies;
    }

    public virtual void PopulateRandom()
    {
        bias = 0f;
        // nNet must already be set, as Prepare does before calling this.
        origenNNetId = nNet.id;
        origenGen = nNet.generation;
        origenSpecies = nNet.speciesId;
    }

    public override string ToString() { return id + " " + _lastValue.ToString("0.00"); }
}
