/*
 * Input neuron that reports how far the bot is through its expected life. It has no settings of
 * its own beyond the base neuron data.
 */
using NNetData;
using UnityEngine;

public class LifespanInput : InputNeuron {

    public LifespanInput(string id) : base(id)
    {


    }

    public override void Evaluate()
    {
        if (bot.entity.rigidbody2D == null)
        {

            return;
        }


        // This uses decimal division, so an age of 30 against 60 gives 0.5. A maxLifeExpectancy of
        // zero throws DivideByZeroException.
        this._lastValue = (float)(bot.realGameAge / (decimal)bot.maxLifeExpectancy);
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
