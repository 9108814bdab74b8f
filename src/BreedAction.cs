/*
 * Crosses the networks of two or more parent bots into a child network, NEAT-style, and scores how
 * far apart two networks are. AddParent registers parents under sequential indexes. Populate then
 * groups every connection gene of all parents by innovation number, choosing which parent's copy
 * each gene uses and whether the child keeps it. GenerateNNet builds the child from those choices,
 * so Populate must run after the last AddParent and before GenerateNNet. Compare is static and
 * works on any two networks, without the parents. Fitness throughout is a parent's best recorded
 * score.
 */
using System;
using System.Collections.Generic;

public class BreedAction
{
    public class CompareResult
    {
        public float score;
    }

    public class ParentHolder
    {
        public int parentIndex;
        public BotController botController;
    }

    /// <summary>
    /// One slot per innovation number: the parents that carry the gene, the copy chosen for the
    /// child, and whether the child gets it.
    /// </summary>
    public class GenomeHolder
    {
        public int innovationNumber;
        public BaseNeuron neuron;
        public NeuronDep neuronDep;
        public List<int> parentIndexs = new List<int>();
        public bool included = false;
    }

    // NEAT distance coefficients: excess, disjoint, average weight difference.
    public const float c1 = 1f;
    public const float c2 = 1f;
    public const float c3 = 0.4f;

    /// <summary>
    /// Keyed by parentIndex, which runs 0, 1, 2 in the order parents are added.
    /// </summary>
    public IDictionary<int, ParentHolder> parentBots = new Dictionary<int, ParentHolder>();
    /// <summary>
    /// Sorted, so Populate and GenerateNNet visit genes in ascending innovation order.
    /// </summary>
    public IDictionary<int, GenomeHolder> innovationGenomes = new SortedDictionary<int, GenomeHolder>();

    public void AddParent(BotController botController)
    {
        ParentHolder parentHolder = new ParentHolder();
        parentHolder.parentIndex = parentBots.Count;
        parentHolder.botController = botController;
        parentBots.Add(parentHolder.parentIndex, parentHolder);
    }

    // A parent's fitness is its best finished spawn score.
    protected static float Fitness(BotController botController)
    {
        float best = 0f;
        List<float> scores = botController.botControllerScoreData.scores;
        for (int i = 0; i < scores.Count; i++)
        {
            // Seeding from the first score rather than 0 lets an all-negative list return its
            // highest value: [-3, -1] gives -1. An empty list gives 0.
            if (i == 0 || scores[i] > best) best = scores[i];
        }
        return best;
    }

    // Matching genes come from a random parent; disjoint and excess ones from the fittest parent(s).
    public void Populate()
    {
        // Cleared so a second run does not mix in genes from an earlier parent set.
        innovationGenomes.Clear();
        Dictionary<int, Dictionary<int, NeuronDep>> parentGenes = new Dictionary<int, Dictionary<int, NeuronDep>>();
        // Starts at float.MinValue so the first parent's fitness always replaces it, even when
        // that fitness is negative.
        float bestFitness = float.MinValue;
        foreach (ParentHolder parentHolder in parentBots.Values)
        {
            bestFitness = Math.Max(bestFitness, Fitness(parentHolder.botController));
            Dictionary<int, NeuronDep> genes = new Dictionary<int, NeuronDep>();
            parentGenes.Add(parentHolder.parentIndex, genes);
            foreach (NeuronDep dep in parentHolder.botController.nNet.GetNeuronDeps())
            {
                // If one parent has two deps with the same innovation number, the last one wins.
                genes[dep.innovationNumber] = dep;
                GenomeHolder genomeHolder;
                if (!innovationGenomes.TryGetValue(dep.innovationNumber, out genomeHolder))
                {
                    genomeHolder = new GenomeHolder();
                    genomeHolder.innovationNumber = dep.innovationNumber;
                    innovationGenomes.Add(dep.innovationNumber, genomeHolder);
                }
                // A parent is listed once per gene, even when it carries the innovation number
                // twice.
                if (!genomeHolder.parentIndexs.Contains(parentHolder.parentIndex)) genomeHolder.parentIndexs.Add(parentHolder.parentIndex);
            }
        }
        foreach (GenomeHolder genomeHolder in innovationGenomes.Values)
        {
            // Collects the carriers of this gene that are tied for the best fitness.
            List<int> from = new List<int>();
            foreach (int parentIndex in genomeHolder.parentIndexs)
            {
                if (Fitness(parentBots[parentIndex].botController) >= bestFitness) from.Add(parentIndex);
            }
            // A gene is kept when every parent has it (matching) or when a fittest parent has it.
            // Example: A has fitness 5 and B has fitness 3. A gene in both is kept. A gene only in
            // A is kept. A gene only in B is dropped. If both have fitness 5, genes unique to
            // either are kept.
            genomeHolder.included = genomeHolder.parentIndexs.Count == parentBots.Count || from.Count > 0;
            // Matching genes, and genes no fittest parent carries, pick from all carriers. Other
            // genes pick only from the fittest carriers. This keeps the list non-empty for the
            // random index below.
            if (genomeHolder.parentIndexs.Count == parentBots.Count || from.Count == 0) from = genomeHolder.parentIndexs;
            genomeHolder.neuronDep = parentGenes[from[UnityEngine.Random.Range(0, from.Count)]][genomeHolder.innovationNumber];
            genomeHolder.neuron = genomeHolder.neuronDep.neuron;
        }
    }

    public NNet GenerateNNet()
    {
        NNet nNet = new NNet();
        nNet.id = BrainMaker.NewNNetId();
        ParentHolder fittest = null;
        foreach (ParentHolder parentHolder in parentBots.Values)
        {
            NNet parentNNet = parentHolder.botController.nNet;
            // The child is one generation past the newest parent. For example, parents of
            // generations 4 and 7 give a child of generation 8.
            nNet.generation = Math.Max(nNet.generation, parentNNet.generation + 1);
            // A strict comparison, so on a fitness tie the parent added first supplies the
            // species.
            if (fittest == null || Fitness(parentHolder.botController) > Fitness(fittest.botController)) fittest = parentHolder;
            foreach (BaseNeuron neuron in parentNNet.neurons.Values)
            {
                // The non-hidden neurons of every parent are copied, so inputs and outputs exist
                // even when no kept gene touches them. Hidden neurons enter only through kept
                // genes.
                if (neuron._base_type != "hidden") CopyNeuron(nNet, neuron);
            }
        }
        if (fittest != null) nNet.speciesId = fittest.botController.nNet.speciesId;
        foreach (GenomeHolder genomeHolder in innovationGenomes.Values)
        {
            if (!genomeHolder.included) continue;
            NeuronDep parentDep = genomeHolder.neuronDep;
            NeuronDep dep = new NeuronDep();
            // CopyNeuron reuses a neuron already in the child under the same id, so a neuron
            // shared by several genes is copied once and the genes link the same objects.
            dep.depNeuron = CopyNeuron(nNet, parentDep.depNeuron);
            dep.neuron = CopyNeuron(nNet, parentDep.neuron);
            dep.weight = parentDep.weight;
            dep.enabled = parentDep.enabled;
            dep.innovationNumber = parentDep.innovationNumber;
            dep.origenNNetId = parentDep.origenNNetId;
            dep.origenGen = parentDep.origenGen;
            dep.origenSpecies = parentDep.origenSpecies;
            // The new dep lives in its owning neuron's dependency list; the child network holds
            // its genes this way.
            dep.neuron.dependencies.Add(dep);
        }
        return nNet;
    }

    protected static BaseNeuron CopyNeuron(NNet nNet, BaseNeuron neuron)
    {
        BaseNeuron copy;
        if (!nNet.neurons.TryGetValue(neuron.id, out copy))
        {
            // The round trip through neuron data gives the child its own neuron object with the
            // parent's saved fields, instead of the parent's instance.
            copy = BrainMaker.NeuronFromData(BrainMaker.NeuronToData(neuron));
            nNet.AddNeuron(copy);
        }
        return copy;
    }

    // NEAT distance: c1 * excess / N + c2 * disjoint / N + c3 * average difference of matching
    // genes (weight, enabled) and shared neurons' biases; N is the larger genome, 1 below 20 genes.
    public static CompareResult Compare(NNet a, NNet b)
    {
        Dictionary<int, NeuronDep> genesA = new Dictionary<int, NeuronDep>();
        Dictionary<int, NeuronDep> genesB = new Dictionary<int, NeuronDep>();
        // The highest innovation number on each side separates excess genes (beyond the other
        // network's highest) from disjoint ones (gaps inside its range).
        int maxA = 0;
        int maxB = 0;
        foreach (NeuronDep dep in a.GetNeuronDeps()) { genesA[dep.innovationNumber] = dep; maxA = Math.Max(maxA, dep.innovationNumber); }
        foreach (NeuronDep dep in b.GetNeuronDeps()) { genesB[dep.innovationNumber] = dep; maxB = Math.Max(maxB, dep.innovationNumber); }
        int excess = 0;
        int disjoint = 0;
        int matching = 0;
        double diff = 0;
        foreach (NeuronDep dep in genesA.Values)
        {
            NeuronDep other;
            if (genesB.TryGetValue(dep.innovationNumber, out other))
            {
                matching++;
                // Each matching gene adds its weight gap, plus 1 if one copy is enabled and the
                // other is not.
                diff += Math.Abs(dep.weight - other.weight) + (dep.enabled == other.enabled ? 0 : 1);
            }
            else if (dep.innovationNumber > maxB) excess++;
            else disjoint++;
        }
        foreach (NeuronDep dep in genesB.Values)
        {
            if (genesA.ContainsKey(dep.innovationNumber)) continue;
            if (dep.innovationNumber > maxA) excess++;
            else disjoint++;
        }
        foreach (BaseNeuron neuron in a.neurons.Values)
        {
            BaseNeuron other;
            // Neurons are matched by id, skipping inputs. Their bias gaps share the matching count
            // with the genes, so both are averaged together.
            if (neuron._base_type != "input" && b.neurons.TryGetValue(neuron.id, out other))
            {
                matching++;
                diff += Math.Abs(neuron.bias - other.bias);
            }
        }
        int n = Math.Max(genesA.Count, genesB.Count);
        // Small genomes are not normalised. With 3 excess and 2 disjoint genes below 20 genes, the
        // first two terms give 3 + 2 = 5. With 40 genes they give 3/40 + 2/40 = 0.125.
        if (n < 20) n = 1;
        CompareResult compareResult = new CompareResult();
        // With nothing matching, the third term is 0 rather than a division by zero.
        compareResult.score = (float)(c1 * excess / n + c2 * disjoint / n + (matching > 0 ? c3 * diff / matching : 0));
        return compareResult;
    }
}
