/*
 * Serializable body description holding the eyes, RGB colour, speed and turn speed. A bot takes
 * the training room's template through MutateRandom and then PopulateRandom. PopulateRandom fills
 * eyes and colour only when they are empty or black, so a template that defines them is carried
 * forward with small colour drift.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class BotBiologyData
{
    [Serializable]
    public class EyeData
    {
        public string id;
        public float startDistance = 0.5f;
        public float visionDistance = 3f;
        public float angle = 0f;
        public float angularSpread = 15f;
    }

    public List<EyeData> eyes = new List<EyeData>();
    public float r;
    public float g;
    public float b;
    public float speed = 2f;
    public float turnSpeed = 90f;

    [JsonIgnore]
    public Color color { get { return new Color(r, g, b); } }

    // A copy with the same eyes (same ids, so a network's eye inputs still find them) and a colour
    // shifted a little; an unset (black) colour stays unset for PopulateRandom.
    public BotBiologyData MutateRandom()
    {
        // MemberwiseClone copies the numbers but would share the eyes list, so the list and each
        // EyeData are rebuilt below.
        BotBiologyData copy = (BotBiologyData)MemberwiseClone();
        copy.eyes = new List<EyeData>();
        foreach (EyeData eye in eyes)
        {
            copy.eyes.Add(new EyeData { id = eye.id, startDistance = eye.startDistance, visionDistance = eye.visionDistance, angle = eye.angle, angularSpread = eye.angularSpread });
        }
        if (r + g + b > 0)
        {
            // Each channel moves by less than 0.05 and is clamped; for example, r 0.98 plus 0.04
            // becomes 1.
            copy.r = Mathf.Clamp01(r + UnityEngine.Random.Range(-0.05f, 0.05f));
            copy.g = Mathf.Clamp01(g + UnityEngine.Random.Range(-0.05f, 0.05f));
            copy.b = Mathf.Clamp01(b + UnityEngine.Random.Range(-0.05f, 0.05f));
        }
        return copy;
    }

    public void PopulateRandom()
    {
        if (eyes.Count == 0)
        {
            // The integer Range excludes its upper bound, giving 2 to 4 eyes.
            int count = UnityEngine.Random.Range(2, 5);
            for (int i = 0; i < count; i++)
            {
                EyeData eye = new EyeData();
                // Ids follow the position in the list: eye_0, eye_1 and so on.
                eye.id = "eye_" + i;
                eye.angle = UnityEngine.Random.Range(-60f, 60f);
                eye.angularSpread = UnityEngine.Random.Range(10f, 30f);
                eye.visionDistance = UnityEngine.Random.Range(2f, 4f);
                eyes.Add(eye);
            }
        }
        if (r + g + b <= 0)
        {
            // Each channel is at least 0.1, so a filled colour is never black again.
            r = UnityEngine.Random.Range(0.1f, 1f);
            g = UnityEngine.Random.Range(0.1f, 1f);
            b = UnityEngine.Random.Range(0.1f, 1f);
        }
    }
}
