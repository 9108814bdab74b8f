/*
 * Input neuron that reports the body's facing angle as a fraction of a full turn. It has no
 * settings of its own beyond the base neuron data.
 */
using NNetData;
using UnityEngine;

public class IsFacingAngleInput : InputNeuron {

    public IsFacingAngleInput(string id) : base(id)
    {


    }

    public override void Evaluate()
    {
        // Without a body, _lastValue keeps its previous value.
        if (bot.entity.rigidbody2D == null)
        {

            return;
        }


        // A rotation of 90 gives 0.25. The angle is not wrapped here before dividing.
        this._lastValue = bot.entity.rigidbody2D.rotation / 360f;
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
