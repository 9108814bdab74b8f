/*
 * Input neuron that adds up how loud the noises of one pitch are that the bot heard during the
 * current tick. The pitch is saved and loaded as the "pitch" entry.
 */
using NNetData;
using UnityEngine;

public class CanHearNoiseInput : InputNeuron {


    public int pitch;

    public CanHearNoiseInput(string id) : base(id)
    {


    }

    public override void Evaluate()
    {
        // The value is reset first, so only the events held in tickEvents at this call count.
        _lastValue = 0;

        foreach (WorldEvent worldEvent in bot.tickEvents )
        {
            if (worldEvent.eventType == "NOISE_ENTER")
            {
               // Every event tagged NOISE_ENTER must really be a WorldNoiseEvent, or this cast
               // throws.
               WorldNoiseEvent noiseEvent = (WorldNoiseEvent)worldEvent;
                if (noiseEvent.noiseObject.pitch == pitch)
                {
                    // Volumes are summed without a cap: two matches of 0.3 and 0.5 give 0.8.
                    _lastValue += noiseEvent.noiseObject.volume;
                }



            }
        }

    }


    public override NeuronData ToData()
    {
        NeuronData data = base.ToData();
        data.Set("pitch", pitch.ToString());
        return data;
    }

    public override void ParseData(NeuronData neuronData)
    {
        base.ParseData(neuronData);
        // int.Parse throws if the entry is missing or not a whole number.
        pitch = int.Parse(neuronData.Get("pitch"));
    }

    public override void PopulateRandom()
    {
        base.PopulateRandom();
        pitch = Random.Range(0, 7);
    }
}
