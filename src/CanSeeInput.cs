/*
 * An input neuron that reads one attribute of what one of the bot's eyes sees, limited to
 * observables of one target class. Setup fixes the eye, attribute and target and builds the
 * neuron's id from them. ToData and ParseData carry the three settings through saved neuron data.
 * PopulateRandom picks all three at random from the room's eyes and the prefab tiles and entities.
 */
using System;
using System.Collections.Generic;
using NNetData;
using UnityEngine;

public class CanSeeInput : InputNeuron
{
    public const string CAN_SEE = "CAN_SEE";
    public static readonly string[] attributeIds = { CAN_SEE, "ENTITY_HEALTH", "FLOAT_STATE_1", "CAN_SEE_TILE_PREV_ENTERED" };

    public string eyeIndex;
    public string attributeId;
    public string targetClass;
    public Eye eye;

    public CanSeeInput(string id) : base(id) { }

    public void Setup(string _eyeIndex, string _attributeId, string _targetClass)
    {
        eyeIndex = _eyeIndex;
        attributeId = _attributeId;
        targetClass = _targetClass;
        // The id depends only on the three settings, so two inputs set up alike get the same id,
        // and BreedAction's CopyNeuron treats them as one neuron.
        id = "CanSeeInput_" + eyeIndex + "_" + attributeId + "_" + targetClass;
    }

    // The largest value among the seen observables of targetClass; 0 when none is seen.
    public override void Evaluate()
    {
        _lastValue = 0f;
        // Without an eye or a living body, the input reads 0.
        if (!eye || !bot.entity)
        {
            return;
        }
        if (debug)
        {
            eye.DrawDebug(bot, CTColor.Yello1);
            eye.MarkDiagnostic(bot, CTColor.Yello1);
        }
        bool found = false;
        foreach (CTBaseObservableGameObject observable in eye.PolyHits())
        {
            if (observable._class_name != targetClass) continue;
            // CAN_SEE is answered with 1 without asking the observable. Other attributes are
            // asked, and the base observable answers -1 for any attribute it has no value for.
            float value = attributeId == CAN_SEE ? 1f : observable.OnObserve(attributeId, bot.entity);
            // Seeding from the first value lets negative answers through: a lone observable
            // answering -1 gives -1, not 0.
            if (!found || value > _lastValue) _lastValue = value;
            found = true;
        }
    }

    public override NeuronData ToData()
    {
        NeuronData data = base.ToData();
        data.Set("eyeIndex", eyeIndex);
        data.Set("attributeId", attributeId);
        data.Set("targetClass", targetClass);
        return data;
    }

    public override void ParseData(NeuronData neuronData)
    {
        base.ParseData(neuronData);
        eyeIndex = neuronData.Get("eyeIndex");
        attributeId = neuronData.Get("attributeId");
        targetClass = neuronData.Get("targetClass");
    }

    public override void PopulateRandom()
    {
        base.PopulateRandom();
        List<BotBiologyData.EyeData> eyes = GameManager.instance.trainingRoomData.botBiologyData.eyes;
        PrefabManager prefabManager = GameManager.instance.prefabManager;
        // One index spans tiles, then entities. With 3 tiles and 2 entities, 0 to 2 pick a tile
        // and 3 to 4 pick entities[i - 3], so every prefab is equally likely.
        int i = UnityEngine.Random.Range(0, prefabManager.tiles.Length + prefabManager.entities.Length);
        string target = i < prefabManager.tiles.Length ? prefabManager.tiles[i].name : prefabManager.entities[i - prefabManager.tiles.Length].name;
        Setup(eyes[UnityEngine.Random.Range(0, eyes.Count)].id, attributeIds[UnityEngine.Random.Range(0, attributeIds.Length)], target);
    }
}
