/*
 * Output neuron that writes its score into one slot of the bot's memory on each execution. The
 * slot index and a bool value are saved and loaded as "memoryLocation" and "value", and are set at
 * random.
 */
using NNetData;
using UnityEngine;

public class RememberOutput : OutputNeuron {

    public int memoryLocation;

    protected bool value;

    public RememberOutput(string id) : base(id)
    {


    }

    public override void Execute(float score)
    {
        // This overwrites the slot every call, so the slot keeps only the latest score.
        bot.memory.SetFloat(memoryLocation, score);
       
    }

    public override NeuronData ToData()
    {
        NeuronData data = base.ToData();
        data.Set("memoryLocation", memoryLocation.ToString());
        data.Set("value", value.ToString());
        return data;
    }

    public override void ParseData(NeuronData neuronData)
    {
        base.ParseData(neuronData);
      
        string mem = neuronData.Get("memoryLocation");
        this.memoryLocation = int.Parse(mem);

        
        string val = neuronData.Get("value");
        // bool.Parse accepts the "True"/"False" text that ToData writes and throws on anything
        // else.
        this.value = bool.Parse(val);

    }

    public override void PopulateRandom()
    {
        base.PopulateRandom();
        // Gives slots 0 to 6, since the upper bound is excluded.
        this.memoryLocation = Random.Range(0, 7);

        // The int Range gives 0 or 1, so value is true about half the time.
        if (Random.Range(0, 2) > 0.5)
        {
            this.value = true;
        } else
        {
            this.value = false;
        }





    }
}
