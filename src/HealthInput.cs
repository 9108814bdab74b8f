/*
 * Input neuron that reports the bot's health rescaled around zero. It has no settings of its own
 * beyond the base neuron data.
 */
using NNetData;
using UnityEngine;

public class HealthInput : InputNeuron {

    public HealthInput(string id) : base(id)
    {


    }

    public override void Evaluate()
    {
        // Without a body, _lastValue keeps its previous value.
        if (bot.entity.rigidbody2D == null)
        {

            return;
        }
        // With floating-point health, 100 maps to 1, 50 to 0 and 0 to -1.
        this._lastValue = bot.entity.health / 100 * 2 - 1;
    }

    public override NeuronData ToData()
    {
        return base.ToData();
    }

    public override void ParseData(NeuronData neuronData)
    {
        base.ParseData(neuronData);
    }

    public override void PopulateRandom()
    {
        base.PopulateRandom();
    }
}
