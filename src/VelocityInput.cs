/*
 * Input neuron that reports the body's current speed. It has no settings of its own beyond the
 * base neuron data.
 */
using NNetData;
using UnityEngine;

public class VelocityInput : InputNeuron {

    public VelocityInput(string id) : base(id)
    {


    }

    public override void Evaluate()
    {
        if (bot.entity.rigidbody2D == null)
        {

            return;
        }


        // Unlike the other inputs this is not scaled: it is the raw magnitude and never negative.
        this._lastValue = bot.entity.rigidbody2D.velocity.magnitude;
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
