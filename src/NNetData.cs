/*
 * Serializable plain-data forms of a network. NNetSerializer holds the net's id, generation,
 * species, neuron records and mutation history. Each NeuronData holds bias, origin, its dependency
 * records and a free string map of extra values.
 */
using System;
using System.Collections.Generic;

namespace NNetData
{
    [Serializable]
    public class NeuronData
    {
        public string id;
        public string type;
        public string baseType;
        public float bias;
        public string origenNNetId;
        public int origenGen;
        public string origenSpecies;
        public Dictionary<string, string> data = new Dictionary<string, string>();
        public List<NeuronDepData> dependencies = new List<NeuronDepData>();
        /// <summary>
        /// A missing key gives null, since TryGetValue leaves the out value at its default.
        /// </summary>
        public string Get(string key) { string value; data.TryGetValue(key, out value); return value; }
        /// <summary>
        /// Overwrites any existing value for the key.
        /// </summary>
        public void Set(string key, string value) { data[key] = value; }
    }

    [Serializable]
    public class NeuronDepData
    {
        public string depNeuronId;
        public double weight;
        public bool enabled;
        public int innovationNumber;
        public string origenNNetId;
        public int origenGen;
        public string origenSpecies;
    }

    [Serializable]
    public class NNetMutateHistory
    {
        public string action;
        public string notes;
        public int generation;
        /// <summary>
        /// e.g. generation 3, action A and notes n give "Gen 3 A: n".
        /// </summary>
        public override string ToString() { return "Gen " + generation + " " + action + ": " + notes; }
    }

    [Serializable]
    public class NNetSerializer
    {
        public string id;
        public int generation;
        public string speciesId;
        public List<NeuronData> neurons = new List<NeuronData>();
        public List<NNetMutateHistory> history = new List<NNetMutateHistory>();
    }
}
