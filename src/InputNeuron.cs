/*
 * Abstract base for neurons whose base type reports as input.
 */
using System;

public abstract class InputNeuron : BaseNeuron
{
    public override string _base_type { get { return "input"; } }
    protected InputNeuron(string id) : base(id) { }
}
