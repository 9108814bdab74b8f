/*
 * Serializable settings read by BrainMaker and the neurons: which input and output groups a fresh
 * network gets, whether inputs are binary, how many starting genes and mutations per generation to
 * use, and the mutation rates.
 */
using System;

[Serializable]
public class BrainMakerConfigData
{
    public bool inputBasicMovment = true;
    public bool outputBasicMovment = true;
    public bool ioBasicNoise = false;
    public bool inputBasicVision = true;
    public bool inputBasicSelfAwearness = true;
    public decimal backPropigationRate = 0.1m;
    public bool lstmLogicEnabled = false;
    public bool botTileMemoryActive = false;
    public bool useBinaryNeuronOutput = false;
    public bool useBinaryNeuronInput = false;
    /// <summary>
    /// The number of random link attempts for a fresh network, not a guaranteed gene count.
    /// </summary>
    public int NEATStartNeuronDepCount = 5;
    public int NEATMutationsPerGeneration = 1;
    public float NEATMaxGenomeDiffBeforeNewSpecies = 3f;
    public float accellerateMutationAsSpeciesGetsStaleRate = 0f;
    public BrainMakerMutationRateData mutationRateData = new BrainMakerMutationRateData();
}
