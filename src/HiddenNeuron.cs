/*
 * A neuron of the hidden type that also saves and restores its layer number.
 */
using System;
using NNetData;

public class HiddenNeuron : BaseNeuron
{
    public int layer = 0;
    public override string _base_type { get { return "hidden"; } }
    public HiddenNeuron(string id) : base(id) { }

    public override NeuronData ToData()
    {
        NeuronData data = base.ToData();
        data.Set("layer", layer.ToString());
        return data;
    }

    public override void ParseData(NeuronData neuronData)
    {
        base.ParseData(neuronData);
        // The layer is stored as text and parsed back into an int.
        layer = int.Parse(neuronData.Get("layer"));
    }
}
