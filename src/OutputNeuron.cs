/*
 * Base for neurons that act on the bot: Execute takes a score, and _base_type reports "output".
 */
using NNetData;
using UnityEngine;


public abstract class OutputNeuron : BaseNeuron {

    public override string _base_type { get { return "output"; } }

    public abstract void Execute(float score);

    protected OutputNeuron(string id) : base(id) {
    }
}
