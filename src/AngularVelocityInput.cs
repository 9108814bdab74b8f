/*
 * Input neuron that reads the bot body's spin rate and stores a rescaled value. It has no settings
 * of its own beyond the base neuron data.
 */
using NNetData;
using UnityEngine;

public class AngularVelocityInput : InputNeuron {

    public AngularVelocityInput(string id) : base(id)
    {


    }

    public override void Evaluate()
    {
       // With no body the early return leaves _lastValue as it was on the previous call.
       if (bot.entity.rigidbody2D == null)
        {

            return;
        }

        // A spin rate of 180 gives 0.5*2-1 = 0, 0 gives -1 and 360 gives 1. Faster spins fall
        // outside -1..1.
        this._lastValue = bot.entity.rigidbody2D.angularVelocity / 360f * 2f - 1f;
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
