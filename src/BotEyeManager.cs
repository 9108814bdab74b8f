/*
 * Builds one pooled eye collider for each eye in the bot's biology, parents it to the board,
 * initializes it for the bot's entity and indexes it by eye id, while tracking the largest vision
 * distance. Construction registers the instance with GameManager's garbageCollector under the
 * class name, and the finalizer deregisters it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BotEyeManager
{
    public const string _class_name = "BotEyeManager";
    public IDictionary<string, Eye> eyes = new Dictionary<string, Eye>();
    protected bool hasSearched = false;
    protected float maxVisionDist;

    public BotEyeManager(BotController botController)
    {
        GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
        foreach (BotBiologyData.EyeData eyeData in botController.botBiology.eyes)
        {
            GameObject eyeObject = GameManager.instance.boardManager.AddMisc("EyeCollider", new Vector3(), Quaternion.identity);
            Eye eye = eyeObject.GetComponent<Eye>();
            eyeObject.transform.SetParent(GameManager.instance.boardManager.boardHolder, false);
            eyeObject.transform.localPosition = new Vector3();
            // Init must run before the Add below, because the key is read from the eye's stored
            // eyeData; a repeated eye id makes Add throw.
            eye.Init(eyeData, botController.entity);
            eye.name = "eye_" + botController.id + "_" + eyeData.id;
            eyes.Add(eye.eyeData.id, eye);
            if (eyeData.visionDistance > maxVisionDist)
            {
                maxVisionDist = eyeData.visionDistance;
            }
        }
    }

    ~BotEyeManager()
    {
        GameManager.instance.garbageCollector.DeregisterObject(_class_name);
    }
}
