using System.Collections.Generic;

// Live-object counts by class name; finalizers call it from their own thread, so every access locks.
public class CTGarbageCollector
{
    private readonly Dictionary<string, int> counts = new Dictionary<string, int>();

    public void RegisterNewObject(string className) { Add(className, 1); }
    public void DeregisterObject(string className) { Add(className, -1); }

    private void Add(string className, int change)
    {
        if (className == null)
        {
            return;
        }
        lock (counts)
        {
            int count;
            counts.TryGetValue(className, out count);
            counts[className] = count + change;
        }
    }
}
