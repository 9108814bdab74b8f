/*
 * Input neuron that always outputs a fixed score, 1 by default.
 */
using NNetData;
using UnityEngine;

public class DebugInput : InputNeuron {

    protected float score = 1f;

    public DebugInput(string id) : base(id)
    {


    }

    public override void Evaluate()
    {
        this._lastValue = this.score;
    }


    /// <summary>
    /// This is declared with new, not override, so only a call made through a DebugInput reference
    /// adds "score".
    /// </summary>
    public new NeuronData ToData()
    {
        NeuronData data = base.ToData();
        data.Set("score", score.ToString());
        return data;
    }





}
