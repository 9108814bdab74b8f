/*
 * A scene component for diagnostic aids: counting a network's genes by origin, drawing short-lived
 * debug lines, and tinting sprites while remembering their first colours. Lines drawn in one frame
 * replace those from earlier frames. Reset undoes everything: it destroys the lines, restores the
 * tints and clears the debug neuron. GameManager calls Reset when diagnostics are switched off and
 * when a session is torn down.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiagnosticManager : MonoBehaviour
{
    public class NNetDebugData
    {
        public int totalGenomeCount;
        public IDictionary<string, int> speciesBreakdown = new Dictionary<string, int>();
        public IDictionary<string, int> botBreakdown = new Dictionary<string, int>();
    }
    public BaseNeuron debugNeuron;
    public List<GameObject> debugLines = new List<GameObject>();
    // Sprites tinted by MarkDiagnostic with the colour they had before, given back on Reset.
    public Dictionary<SpriteRenderer, Color> markedRenderers = new Dictionary<SpriteRenderer, Color>();
    /// <summary>
    /// Starts at -1, which frameCount never equals, so the first DrawDebug always takes the clear
    /// branch and records the frame.
    /// </summary>
    protected int debugLinesFrame = -1;

    // Counts the network's genes by the species and by the network they came from.
    public NNetDebugData DebugNNet(NNet nNet)
    {
        NNetDebugData data = new NNetDebugData();
        foreach (NeuronDep neuronDep in nNet.GetNeuronDeps())
        {
            data.totalGenomeCount++;
            // Genes with no recorded origin are counted under "none".
            Count(data.speciesBreakdown, neuronDep.origenSpecies ?? "none");
            Count(data.botBreakdown, neuronDep.origenNNetId ?? "none");
        }
        return data;
    }

    private static void Count(IDictionary<string, int> counts, string key)
    {
        int count;
        // TryGetValue leaves count at 0 for an unseen key, so the first sighting stores 1.
        counts.TryGetValue(key, out count);
        counts[key] = count + 1;
    }

    // The lines of a frame replace those of an earlier one, so a neuron in debug redrawing each tick does not pile them up.
    public void DrawDebug(Vector2 start, Vector2 end, Color color)
    {
        if (debugLinesFrame != Time.frameCount)
        {
            ClearDebugLines();
            debugLinesFrame = Time.frameCount;
        }
        GameObject debugLine = new GameObject("DiagnosticLine");
        LineRenderer lineRenderer = debugLine.AddComponent<LineRenderer>();
        lineRenderer.positionCount = 2;
        lineRenderer.SetPosition(0, start);
        lineRenderer.SetPosition(1, end);
        lineRenderer.startWidth = 0.05f;
        lineRenderer.endWidth = lineRenderer.startWidth;
        lineRenderer.sortingOrder = 1;
        // Each line gets its own material, tinted along with the line's start and end colours.
        lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
        lineRenderer.material.color = color;
        lineRenderer.startColor = color;
        lineRenderer.endColor = color;
        debugLines.Add(debugLine);
    }

    public void ClearDebugLines()
    {
        foreach (GameObject debugLine in debugLines)
        {
            // A line already destroyed elsewhere compares equal to null in Unity and is skipped.
            if (debugLine != null)
            {
                Destroy(debugLine);
            }
        }
        debugLines.Clear();
    }

    public void MarkDiagnostic(SpriteRenderer spriteRenderer, Color color)
    {
        // Only the colour before the first tint is kept. A sprite tinted red and then yellow still
        // returns to its first colour on Reset.
        if (!markedRenderers.ContainsKey(spriteRenderer))
        {
            markedRenderers.Add(spriteRenderer, spriteRenderer.color);
        }
        spriteRenderer.color = color;
    }

    public void Reset()
    {
        ClearDebugLines();
        foreach (KeyValuePair<SpriteRenderer, Color> marked in markedRenderers)
        {
            // Renderers destroyed since they were marked are skipped.
            if (marked.Key != null)
            {
                marked.Key.color = marked.Value;
            }
        }
        markedRenderers.Clear();
        debugNeuron = null;
    }

    public void SetDebugNeuron(BaseNeuron baseNeuron)
    {
        debugNeuron = baseNeuron;
    }
}
