/*
 * A serialisable trigger: its type and its string key–value settings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TriggerData
{
    public string type;
    public Dictionary<string, string> data = new Dictionary<string, string>();
}
