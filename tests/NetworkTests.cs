/*
 * Checks the bot network view and the network's own behaviour: how neurons, genes and history are
 * drawn and described, how mutation, breeding and innovation numbers line up, and that a saved
 * network evaluates as the live one. It builds on BotPlay: Train starts the run, a bot is picked,
 * and OpenNetwork clicks it and opens its network. Some tests call BrainMaker.MutateNEATNNet
 * directly with rate data that sets every chance it names to 0 but one, to force one kind of
 * change. Genes are NeuronDep links, named by Key from their two neuron ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetworkTests : BotPlay
{
    /// <summary>
    /// The network panel inside the bot detail panel.
    /// </summary>
    static BotNNetPanel View => Menus.botDetailPanel.nNetPanel;

    /// <summary>
    /// A bot's genes are the dependency links GetNeuronDeps returns.
    /// </summary>
    static List<NeuronDep> Genes(BotController bot) => bot.nNet.GetNeuronDeps();

    /// <summary>
    /// Names a gene by its two ends, the dependency's id first, then the neuron it feeds.
    /// </summary>
    static string Key(NeuronDep gene) => gene.depNeuron.id + "->" + gene.neuron.id;

    /// <summary>
    /// Opens the bot's detail by clicking it, then its network view; a run must be training.
    /// </summary>
    void OpenNetwork(BotController bot)
    {
        Click(bot);
        Do("click BotDetailPanel.nNetDefaultButton");
    }

    [Fact]
    public void NetworkViewShowsNeuronsHistoryAndGeneCounts()
    {
        Train();
        // A second generation, so some networks carry history.
        NextGeneration();
        // An unobstructed bot whose network has at least one history entry.
        BotController bot = Lonely(b => b.nNet.history.Count > 0);
        OpenNetwork(bot);
        Assert.True(View.gameObject.activeSelf);
        // The same neurons drawn as held, compared in id order.
        Assert.Equal(bot.nNet.neurons.Values.OrderBy(n => n.id), View.neuronDisplayBoard.GetComponentsInChildren<NeuronDisplayPrefab>().Select(n => n.neuron).OrderBy(n => n.id));
        string info = View.infoText.text;
        // Each history entry stands on a line of its own in the info text.
        Assert.All(bot.nNet.history, h => Assert.Contains(h + "\n", info));
        Assert.Contains("Total Genomes: " + Genes(bot).Count + "\n", info);
        // Genes counted per origin species, a null species as none, each shown as a name - count
        // line.
        foreach (var species in Genes(bot).GroupBy(g => g.origenSpecies ?? "none")) Assert.Contains("\n" + species.Key + " - " + species.Count() + "\n", info);
        // Then counted per origin network id.
        foreach (var nNet in Genes(bot).GroupBy(g => g.origenNNetId)) Assert.Contains("\n" + nNet.Key + " - " + nNet.Count() + "\n", info);
    }

    // Each kind is spread evenly on its arc: the inputs but the eyes' on a half circle (tile memory puts some after the
    // eyes), three hidden neurons of one layer round the centre, the outputs on a half circle; a network may have no output.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NetworkViewSpreadsEachKindOfNeuronEvenlyOnItsArc(bool outputs)
    {
        Train(room => {
            room.brainMakerConfigData.botTileMemoryActive = true;
            room.brainMakerConfigData.outputBasicMovment = outputs;
        });
        // With outputs an unobstructed bot; without, the first live one.
        BotController bot = outputs ? Lonely() : Alive.First();
        // Only with outputs: up to 50 forced neuron additions until layer 0 holds three hidden
        // neurons.
        for (int i = 0; i < 50 && outputs && bot.nNet.neurons.Values.OfType<HiddenNeuron>().Count(n => n.layer == 0) < 3; i++)
            GameManager.instance.botManager.brainMaker.MutateNEATNNet(new BrainMaker.Action { resultNNet = bot.nNet, mutationRateData = new BrainMakerMutationRateData {
                adjustNeuronDepWeightChance = 0, addNewNeuronDepChance = 0, setNewNeuronDepWeightChance = 0, toggleNeuronDepEnabledChance = 0, addNewNeuronChance = 1, adjustBiasNeuronChance = 0 } });
        OpenNetwork(bot);
        // From here the bot shown in the panel is the one checked.
        bot = Menus.botDetailPanel.botController;
        Rect board = ((RectTransform)View.neuronDisplayBoard.transform).rect;
        NeuronDisplayPrefab[] shown = View.neuronDisplayBoard.GetComponentsInChildren<NeuronDisplayPrefab>();
        Assert.Equal(bot.nNet.neurons.Count, shown.Length);
        // Angle of each neuron of a kind around the board's centre, from straight up and growing
        // to the left (a point left of centre is at 90), turned by turn and kept in 0 to 360; the
        // sorted angles must sit at the middles of count equal slices of arc, e.g. 13 inputs on
        // 180 degrees at 6.92, 20.77 and so on, to two decimals.
        void Even(Func<BaseNeuron, bool> kind, float turn, float arc, int count)
        {
            List<float> angles = shown.Where(n => kind(n.neuron)).Select(n => n.transform.localPosition - new Vector3(board.width / 2, board.height / 2))
                .Select(p => (Mathf.Atan2(-p.x, p.y) * Mathf.Rad2Deg + turn + 720) % 360).OrderBy(a => a).ToList();
            Assert.Equal(count, angles.Count);
            for (int i = 0; i < count; i++) Assert.Equal((i + 0.5) * arc / count, angles[i], 2);
        }
        // Thirteen inputs other than the eyes', turned a quarter circle onto their half.
        Even(n => n._base_type == "input" && !(n is CanSeeInput), 90, 180, 13);
        // All hidden neurons spread over the full circle.
        Even(n => n._base_type == "hidden", 0, 360, bot.nNet.neurons.Values.OfType<HiddenNeuron>().Count());
        // The outputs on a half circle, none when the setting is off.
        Even(n => n._base_type == "output", 0, 180, outputs ? 2 : 0);
        // With outputs, the additions reached three hidden neurons on layer 0.
        Assert.True(!outputs || bot.nNet.neurons.Values.OfType<HiddenNeuron>().Count(n => n.layer == 0) >= 3);
    }

    [Fact]
    public void SelectingANeuronShowsItsIdClassValueOriginsAndGenes()
    {
        Train();
        BotController bot = Lonely();
        OpenNetwork(bot);
        // A neuron with at least one dependency, so gene blocks appear.
        BaseNeuron neuron = bot.nNet.neurons.Values.First(n => n.dependencies.Count > 0);
        // Paused so the value shown matches lastValue as read below.
        GameManager.instance.Pause();
        // Clicks the neuron's display by its id.
        Do("pointer BotNNetPanel.neurons[" + neuron.id + "] click");
        string info = View.infoText.text;
        // Id, class name, last value, origin network, generation 0, then the origin species line.
        Assert.StartsWith(neuron.id + "\n" + neuron.GetType().Name + "\n" + neuron.lastValue + "\nOrigen NNet:" + bot.nNet.id + "\nOrigen Gen:0\nOrigen Species:", info);
        // Each dependency shows its source id, its weight and an enabled flag.
        Assert.All(neuron.dependencies, g => Assert.Contains("Dep Neruon Id: " + g.depNeuron.id + "\nWeight: " + g.weight + "\nEnabled: True", info));
        // Splitting on the label gives one more part than there are blocks, so the count matches
        // the dependencies exactly.
        Assert.Equal(neuron.dependencies.Count, info.Split("Dep Neruon Id: ").Length - 1);
        // Selecting a neuron shows the debug toggle.
        Assert.True(View.debugToggle.gameObject.activeSelf);
    }

    [Fact]
    public void DebugSliderDrawsTheEyesConeAndTintsWhatItSees()
    {
        Train();
        BotController bot = Lonely();
        OpenNetwork(bot);
        // An eye input that sees at least one tile now.
        CanSeeInput input = bot.nNet.neurons.Values.OfType<CanSeeInput>().First(n => n.eye.currentlyObserved.OfType<TileObject>().Any());
        // Setting the toggle to 1 turns it on; the tenth of a second lets the debug view draw.
        Do("pointer BotNNetPanel.neurons[" + input.id + "] click", "set BotNNetPanel.debugToggle 1", "wait 0.1");
        DiagnosticManager diagnostics = GameManager.instance.diagnosticManager;
        Assert.True(GameManager.instance.diagnosticsMode);
        Assert.Same(input, diagnostics.debugNeuron);
        BotBiologyData.EyeData eye = input.eye.eyeData;
        List<LineRenderer> lines = diagnostics.debugLines.Select(l => l.GetComponent<LineRenderer>()).ToList();
        // Four cone lines, all Yello1.
        Assert.Equal(4, lines.Count);
        Assert.All(lines, l => Assert.Equal(CTColor.Yello1, l.startColor));
        // Every end point lies at the eye's start distance from the body or at start plus vision
        // distance, within 0.001: with start 0.5 and vision 2, at 0.5 or 2.5.
        foreach (float r in lines.SelectMany(l => new[] { l.GetPosition(0), l.GetPosition(1) }).Select(p => (p - bot.entity.transform.position).magnitude))
            Assert.True(Math.Abs(r - eye.startDistance) < 1e-3 || Math.Abs(r - eye.startDistance - eye.visionDistance) < 1e-3, "reach " + r);
        List<TileObject> seen = input.eye.currentlyObserved.OfType<TileObject>().ToList();
        // Tiles the eye sees take the same tint.
        Assert.All(seen, t => Assert.Equal(CTColor.Yello1, t.GetComponent<SpriteRenderer>().color));
        Do("set BotNNetPanel.debugToggle 0");
        // Off again: diagnostics mode ends, the lines are cleared and the tints are gone.
        Assert.False(GameManager.instance.diagnosticsMode);
        Assert.Empty(diagnostics.debugLines);
        Assert.All(seen, t => Assert.NotEqual(CTColor.Yello1, t.GetComponent<SpriteRenderer>().color));
        // A dead bot has no body to draw a cone from.
        ((Player)bot.entity).SleepMe();
        Do("wait 0.1", "set BotNNetPanel.debugToggle 1");
        Assert.Empty(diagnostics.debugLines);
    }

    [Fact]
    public void ChildDiffersFromItsParentByTheMutationsItsHistoryLists()
    {
        Train();
        // Every species breeds across species and mutates with chance 1.
        foreach (SpeciesObject species in ((TrainBasicGameMode)GameManager.instance.gameMode).speciesManager.species.Values)
            species.brainMakerMutationRateData.BREED_ACTION_interSpecies = species.brainMakerMutationRateData.EVOLVE_ACTION_mutateChance = 1;
        NextGeneration();
        // Bots whose brainMakerAction has no evolveAction are the children checked here.
        List<BotController> children = Alive.Where(b => b.brainMakerAction.evolveAction == null).ToList();
        Assert.NotEmpty(children);
        foreach (BotController child in children)
        {
            // The parent's network, reached through the action's parent bot.
            NNet parent = child.brainMakerAction.parentBotController.nNet;
            Assert.Equal(parent.generation + 1, child.nNet.generation);
            // The child's history starts with the parent's, entry for entry as strings.
            Assert.Equal(parent.history.Select(h => h.ToString()), child.nNet.history.Take(parent.history.Count).Select(h => h.ToString()));
            // Notes of the entries past the parent's are the mutations to account for.
            List<string> notes = child.nNet.history.Skip(parent.history.Count).Select(h => h.notes).ToList();
            Assert.NotEmpty(notes);
            // Parent genes keyed by innovation number.
            Dictionary<int, NeuronDep> before = parent.GetNeuronDeps().ToDictionary(g => g.innovationNumber);
            foreach (NeuronDep gene in Genes(child))
            {
                NeuronDep old;
                // A gene that is new or has a changed weight or enabled flag must have a note
                // naming both its neurons.
                if (!before.TryGetValue(gene.innovationNumber, out old) || old.weight != gene.weight || old.enabled != gene.enabled)
                    Assert.Contains(notes, n => n.Contains(gene.depNeuron.id) && n.Contains(gene.neuron.id));
            }
            foreach (BaseNeuron neuron in child.nNet.neurons.Values)
            {
                BaseNeuron old;
                // A neuron that is new or has a changed bias must have a note naming it.
                if (!parent.neurons.TryGetValue(neuron.id, out old) || old.bias != neuron.bias) Assert.Contains(notes, n => n.Contains(neuron.id));
            }
            // The child differs from its parent by a positive score, the same one stored in its
            // action.
            float score = child.CompareWithBot(child.brainMakerAction.parentBotController).score;
            Assert.True(score > 0);
            Assert.Equal(score, child.brainMakerAction.parentNNetSimilarityScore);
        }
        // A bred child's detail gives its difference from its first parent.
        BotController bred = Lonely(b => b.brainMakerAction.evolveAction == "BREED" && b.CompareWithBot(b.brainMakerAction.parentBotController).score > 0);
        float diff = bred.CompareWithBot(bred.brainMakerAction.parentBotController).score;
        // Shown in the detail as the score in default float text.
        Assert.Contains("Diff From Parent: " + diff + "\n", Click(bred).botInfoText.text);
    }

    // Every neuron class is made under some setting; all come back from the bot's file the same.
    [Fact]
    public void NetworkSavedWithABotGivesTheSameOutputsWhenLoaded()
    {
        Train(room => {
            BrainMakerConfigData config = room.brainMakerConfigData;
            // Noise, tile memory and LSTM logic on, with three starting genes.
            config.ioBasicNoise = config.botTileMemoryActive = config.lstmLogicEnabled = true;
            config.NEATStartNeuronDepCount = 3;
        });
        BotController bot = Lonely();
        // Hidden neurons (some on a second layer) and biases: ten genes split, then two biases moved.
        for (int i = 0; i < 12; i++) GameManager.instance.botManager.brainMaker.MutateNEATNNet(new BrainMaker.Action { resultNNet = bot.nNet, mutationRateData =
            new BrainMakerMutationRateData { adjustNeuronDepWeightChance = 0, addNewNeuronDepChance = 0, setNewNeuronDepWeightChance = 0, toggleNeuronDepEnabledChance = 0,
                addNewNeuronChance = i < 10 ? 1 : 0, adjustBiasNeuronChance = i < 10 ? 0 : 1 } });
        // At least one hidden neuron lies past layer 0.
        Assert.Contains(bot.nNet.neurons.Values, n => n is HiddenNeuron && ((HiddenNeuron)n).layer > 0);
        // Every concrete BaseNeuron subclass in its assembly, ordered by name.
        Type[] classes = typeof(BaseNeuron).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseNeuron)) && !t.IsAbstract).OrderBy(t => t.Name).ToArray();
        // The network uses each of those classes, and no other.
        Assert.Equal(classes, bot.nNet.neurons.Values.Select(n => n.GetType()).Distinct().OrderBy(t => t.Name));

        Click(bot);
        // Saved through the panel under the name Saved.
        Do("click BotDetailPanel.saveBotButton", "type BotSavePanel.botNameInputField Saved", "click BotSavePanel.saveButton");
        // A bot built from the saved file alone; Single needs exactly one saved bot.
        BotController loaded = new BotController();
        loaded.Init(null);
        loaded.ParseData(BotControllerData.LoadAll().Single());
        // Both networks' serializers give identical JSON.
        Assert.Equal(JsonConvert.SerializeObject(bot.nNet.GetSerializer()), JsonConvert.SerializeObject(loaded.nNet.GetSerializer()));
        // A comparison score of 0 between the loaded and the live bot.
        Assert.Equal(0, loaded.CompareWithBot(bot).score);

        // Both networks read the same body and eyes, frame after frame.
        loaded.nNet.AttachBot(bot);
        foreach (CanSeeInput input in loaded.nNet.neurons.Values.OfType<CanSeeInput>()) input.eye = bot.botEyeManager.eyes[input.eyeIndex];
        for (int frame = 0; frame < 5; frame++)
        {
            Do("wait 0.1");
            foreach (NNet nNet in new[] { bot.nNet, loaded.nNet })
            {
                // Flags cleared on all neurons first, so none counts as already evaluated from the
                // last frame when EvaluateOnce runs.
                foreach (BaseNeuron neuron in nNet.neurons.Values) neuron.hasBeenEvaluatedThisTick = false;
                foreach (BaseNeuron neuron in nNet.neurons.Values) neuron.EvaluateOnce();
            }
            // Both networks list the same ids with the same values, in their dictionary order.
            Assert.Equal(bot.nNet.neurons.Values.Select(n => n.id + " " + n.lastValue), loaded.nNet.neurons.Values.Select(n => n.id + " " + n.lastValue));
        }
    }

    // The handler nothing registers, run as a button would run it.
    [Fact]
    public void BreedingViewLinesUpTheParentsGenesBesideTheChildsAndBreedLogsTheChild()
    {
        Train();
        Do("click MenuBarPanel.mainMenuBarLeftButton");
        // Reached by reflection as a non-public instance method and invoked on the left menu
        // panel.
        MethodInfo showBreeding = typeof(TrainBasicMainMenuBarLeftPanel).GetMethod("BotBreedingPanelShowButtonClickEvent", BindingFlags.Instance | BindingFlags.NonPublic);
        showBreeding.Invoke(Menus.trainBasicMainMenuBarLeftPanel, null);
        // A frame for the breeding view to fill.
        Do("wait 0.05");
        BotBreedingPanel panel = Menus.botBreedingPanel;
        Assert.True(panel.gameObject.activeSelf);
        // The breed action's parents, in its dictionary order.
        BotController[] parents = panel.breedAction.parentBots.Values.Select(p => p.botController).ToArray();
        // The two parents come from different species.
        Assert.NotSame(parents[0].speciesObject, parents[1].speciesObject);
        Assert.Equal(parents[1].id + " " + parents[1].speciesObject.id, panel.parent2NameText.text);
        HashSet<int>[] held = parents.Select(p => new HashSet<int>(Genes(p).Select(g => g.innovationNumber))).ToArray();
        // Innovation numbers held by either parent, ascending.
        int[] all = held[0].Union(held[1]).OrderBy(i => i).ToArray();
        BotBreedingButton[][] columns = new[] { panel.parent1ScrollViewContent, panel.parent2ScrollViewContent, panel.childScrollViewContent }
            .Select(c => c.GetComponentsInChildren<BotBreedingButton>()).ToArray();
        // Each column, both parents' and the child's, lists all of them in order, read from the
        // text before " - ".
        foreach (BotBreedingButton[] rows in columns) Assert.Equal(all, rows.Select(r => int.Parse(r.innovationNumberText.text.Split(" - ")[0])));
        // A parent's row is gray when both parents hold the gene, green when only that parent
        // does, and red when it lacks it.
        for (int p = 0; p < 2; p++)
            Assert.Equal(all.Select(i => held[0].Contains(i) && held[1].Contains(i) ? Color.gray : held[p].Contains(i) ? Color.green : Color.red), columns[p].Select(r => r.GetComponent<Image>().color));
        // Child rows that are not red are the genes the child keeps.
        int kept = columns[2].Count(r => !r.GetComponent<Image>().color.Equals(Color.red));
        string log = Do("click BotBreedingPanel.breedButton");
        // The breed log's counts on lines starting nnet_ add up to the kept genes, and so do those
        // on none - lines.
        Assert.Equal(kept, log.Split('\n').Where(l => l.StartsWith("nnet_")).Sum(l => int.Parse(l.Split(" - ")[1])));
        Assert.Equal(kept, log.Split('\n').Where(l => l.StartsWith("none - ")).Sum(l => int.Parse(l.Split(" - ")[1])));
        // Shown again for another breed action, the view holds its rows alone.
        showBreeding.Invoke(Menus.trainBasicMainMenuBarLeftPanel, null);
        Do("wait 0.05");
        // After a second show the child column holds just one row per genome of the new action.
        Assert.Equal(panel.breedAction.innovationGenomes.Count, panel.childScrollViewContent.childCount);
    }

    // One connection has one innovation number in every network, and one number one connection.
    [Fact]
    public void GenesShareInnovationNumbersAcrossNetworks()
    {
        Train();
        NextGeneration();
        // Live bots and each species' first bot, across two generations.
        IEnumerable<BotController> bots = Alive.Concat(((TrainBasicGameMode)GameManager.instance.gameMode).speciesManager.species.Values.Select(s => s.firstBotController));
        List<NeuronDep> genes = bots.SelectMany(Genes).ToList();
        // Each connection key has a single innovation number.
        Assert.All(genes.GroupBy(Key), same => Assert.Single(same.Select(g => g.innovationNumber).Distinct()));
        // Each innovation number names a single connection.
        Assert.All(genes.GroupBy(g => g.innovationNumber), same => Assert.Single(same.Select(Key).Distinct()));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BinaryNeuronInputTurnsInputValuesToZeroOrOne(bool binary)
    {
        Train(room => room.brainMakerConfigData.useBinaryNeuronInput = binary);
        // A second of play so the inputs hold values.
        Do("wait 1");
        IEnumerable<float> values = Alive.SelectMany(b => b.nNet.neurons.Values.OfType<InputNeuron>()).Select(n => n.lastValue);
        // All values are 0 or 1 when the setting is on; with it off, some value must be neither.
        Assert.Equal(binary, values.All(v => v == 0 || v == 1));
    }
}
