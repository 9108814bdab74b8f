/*
 * A network of neurons keyed by id, tied to one bot and carrying its mutation history. Evaluate
 * runs one tick: it clears each neuron's evaluated flag, evaluates each once, then lets output
 * neurons act on their last value. GetNeuronDeps flattens every neuron's dependencies;
 * GetSerializer turns the net into NNetSerializer data through BrainMaker.NeuronToData.
 */
using System;
using System.Collections.Generic;
using NNetData;

public class NNet
{
    public string id;
    public int generation = 0;
    public string speciesId;
    public IDictionary<string, BaseNeuron> neurons = new Dictionary<string, BaseNeuron>();
    public List<NNetMutateHistory> history = new List<NNetMutateHistory>();
    public BotController bot;

    public void AddNeuron(BaseNeuron neuron)
    {
        neuron.nNet = this;
        // Dictionary.Add throws on a duplicate id, after nNet has already been set on the neuron.
        neurons.Add(neuron.id, neuron);
    }

    public void AttachBot(BotController botController)
    {
        bot = botController;
    }

    public void Evaluate()
    {
        foreach (BaseNeuron neuron in neurons.Values)
        {
            neuron.hasBeenEvaluatedThisTick = false;
        }
        foreach (BaseNeuron neuron in neurons.Values)
        {
            neuron.EvaluateOnce();
        }
        // Outputs act only after every neuron has evaluated, each on this tick's lastValue.
        foreach (BaseNeuron neuron in neurons.Values)
        {
            OutputNeuron outputNeuron = neuron as OutputNeuron;
            if (outputNeuron != null)
            {
                outputNeuron.Execute(outputNeuron.lastValue);
            }
        }
    }

    public List<NeuronDep> GetNeuronDeps()
    {
        List<NeuronDep> deps = new List<NeuronDep>();
        foreach (BaseNeuron neuron in neurons.Values)
        {
            deps.AddRange(neuron.dependencies);
        }
        return deps;
    }

    public NNetSerializer GetSerializer()
    {
        NNetSerializer data = new NNetSerializer();
        data.id = id;
        data.generation = generation;
        data.speciesId = speciesId;
        foreach (BaseNeuron neuron in neurons.Values)
        {
            data.neurons.Add(BrainMaker.NeuronToData(neuron));
        }
        // History records are added by reference.
        data.history.AddRange(history);
        return data;
    }
}
