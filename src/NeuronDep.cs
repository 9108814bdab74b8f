/*
 * A weighted, switchable link from depNeuron into neuron, with an innovation number and origin,
 * that formats itself for display.
 */
using System;

public class NeuronDep
{
    public BaseNeuron neuron;
    public BaseNeuron depNeuron;
    public double weight;
    public bool enabled = true;
    public int innovationNumber;
    public string origenNNetId;
    public int origenGen;
    public string origenSpecies;
    public float lastValue;

    public string key { get { return depNeuron.id + "->" + neuron.id; } }

    public override string ToString()
    {
        // e.g. innovation 7, ids a and b, weight 0.5, disabled gives "#7 a->b w:0.50 (off)".
        return "#" + innovationNumber + " " + key + " w:" + weight.ToString("0.00") + (enabled ? "" : " (off)");
    }
}
