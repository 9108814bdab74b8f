using System;
using System.Collections.Generic;

[Serializable]
public class BotControllerScoreData
{
    /// <summary>
    /// The final cumulative fitness of each life, in the order the deaths happened.
    /// </summary>
    public List<float> scores = new List<float>();
}
