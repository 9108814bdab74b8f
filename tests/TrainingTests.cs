/*
 * Tests a running training session. Train edits a template room on disk, opens it and starts
 * training. The tests then speed the game up with the footer or the keyboard, wait in bounded
 * loops until the generation counter reaches a target, and compare the panels with the game mode's
 * own state: species, generation scores, leaderboard and save-state data. Because the waits are
 * bounded, a stalled game fails an assertion instead of hanging. Mode and Generation read the
 * current game mode on every access, so they follow a session started again after an exit or a
 * state load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrainingTests : Play
{
    /// <summary>
    /// The cast fails when no training mode is running, for example after an exit, when gameMode is
    /// null.
    /// </summary>
    static TrainBasicGameMode Mode => (TrainBasicGameMode)GameManager.instance.gameMode;
    static int Generation => Mode.trainBasicGameModeSaveStateData.generation;

    // A new room with a spawn tile at 2,2 and three fitness rules (bots live 10 s at first), then trained.
    void Train(Action<FitnessManagerConfigData> config = null)
    {
        NewRoom("Arena");
        // This edits a separately loaded copy of the template room, so none of the changes reach
        // the game unless Save runs before OpenRoom.
        TrainingRoomData room = TrainingRoomData.LoadFromLocal(Path.Combine(data, "save_data", "Arena"), true);
        // Find returns null if the template has no tile at 2,2, and setting the type on it would
        // then throw.
        room.tiles.Find(t => t.x == 2 && t.y == 2).type = "SpawnTile";
        room.fitnessManagerConfigData.initialMaxLifeExpectancy = 10;
        // Stuck is added after the template's two rules, which makes the three rules mentioned
        // above. Each HAS_NOT_MOVED event gives −1 to score and −1 to max life expectancy.
        room.fitnessManagerConfigData.botFitnessRules.Add(new FitnessManagerConfigData.BotFitnessRuleData { name = "Stuck", eventType = "HAS_NOT_MOVED", scoreEffect = -1, maxLifeExpectancyEffect = -1 });
        // The callback runs before the save, so any config changes it makes are written with the
        // room.
        config?.Invoke(room.fitnessManagerConfigData);
        room.Save();
        OpenRoom(0);
        Do("click TrainingRoomRunPanel.trainButton");
    }

    /// <summary>
    /// Speed doubles on each click and stops at 32, so five clicks take it from 1 to the top speed.
    /// </summary>
    void Fast() => Do(Enumerable.Repeat("click FooterPanel.fastButton", 5).ToArray());

    void WaitForGeneration(int generation)
    {
        // Waits at most 20 times 0.5 and stops as soon as the target generation is reached. The
        // assertion message shows the generation that was reached.
        for (int i = 0; i < 20 && Generation < generation; i++) Do("wait 0.5");
        Assert.True(Generation >= generation, "generation " + Generation);
    }

    void LeftMenu(string button) => Do("click MenuBarPanel.mainMenuBarLeftButton", "click TrainBasicMainMenuBarLeftPanel." + button);

    static string Text(string reference) => Get<Text>(reference).text;

    static void Summary(List<float> scores, float max, float min, float mean, float median)
    {
        // The scores are sorted so that min, max and median can be read off by index.
        List<float> s = scores.OrderBy(x => x).ToList();
        Assert.Equal(s.Last(), max);
        Assert.Equal(s.First(), min);
        // Mean and median are compared to 3 decimal places. Max and min must match exactly.
        Assert.Equal(s.Average(), mean, 3);
        // This median takes the average of the two middle values: for 20 scores, indices 9 and 10;
        // for an odd count, both indices point to the same middle element.
        Assert.Equal((s[(s.Count - 1) / 2] + s[s.Count / 2]) / 2, median, 3);
    }

    [Fact]
    public void TrainSpawnsBotsOnTheSpawnTileAndEndsGenerationsWithScores()
    {
        Train();
        Vector3 spawn = GameManager.instance.boardManager.spawnTiles.Single().transform.position;
        // The list of controllers is taken before any bot dies, so the first generation's final
        // scores can be read from it later.
        List<BotController> firstGeneration = GameManager.instance.botManager.bots.Values.ToList();
        Assert.Equal(20, firstGeneration.Count);
        Assert.All(firstGeneration, b => Assert.Equal(spawn, b.entity.transform.position));
        Assert.Equal("Gen: 0", Text("TrainBasicHeaderMenu.generationText"));
        Assert.Equal("20 / 20", Text("TrainBasicHeaderMenu.spawnCountText"));
        // The bodies are kept here so their movement can be checked after the wait.
        List<Player> bodies = firstGeneration.Select(b => (Player)b.entity).ToList();
        Do("wait 1");
        // At least one bot must have moved more than 0.3 from the spawn point within one second.
        Assert.Contains(bodies, p => (p.transform.position - spawn).magnitude > 0.3f);
        Fast();
        WaitForGeneration(2);
        Assert.Equal("Gen: " + Generation, Text("TrainBasicHeaderMenu.generationText"));
        List<GenerationScoreResultData> results = Mode.trainBasicGameModeSaveStateData.generationScores;
        // There is one result per finished generation, numbered 0 up to but not including the
        // current one.
        Assert.Equal(Enumerable.Range(0, Generation), results.Select(r => r.generation));
        // Generation 0: pre-cull over every bot's final score, the rest over the 10 best kept.
        List<float> scores = firstGeneration.Select(b => b.botFitnessController.cumulativeScore).ToList();
        GenerationScoreResultData r0 = results[0];
        Summary(scores, r0.preCull_max, r0.preCull_min, r0.preCull_mean, r0.preCull_median);
        // The 10 best of the 20 bots are the ones kept after the cull.
        Summary(scores.OrderByDescending(s => s).Take(10).ToList(), r0.max, r0.min, r0.mean, r0.median);
        // Every species older than one generation has its last score result stored as the last
        // entry of its history.
        Assert.All(Mode.speciesManager.species.Values.Where(s => s.speciesAge > 0), s => Assert.Equal(s.lastScoreResult, s.historicalScoreInfo.Last()));
    }

    [Fact]
    public void FooterChangesTheSpeedAndTheBotCountWithinItsBounds()
    {
        Train();
        // Speed starts at 1 and doubles on each click. The repeated 32 shows the upper bound.
        foreach (string speed in new[] { "2", "4", "8", "16", "32", "32" })
        {
            Do("click FooterPanel.fastButton");
            Assert.Equal(speed, Text("FooterPanel.speedText"));
        }
        // It takes seven halvings to go from 32 to 0.25. The eighth click shows that 0.25 is the
        // lower bound.
        Do(Enumerable.Repeat("click FooterPanel.slowButton", 8).ToArray());
        Assert.Equal("0.25", Text("FooterPanel.speedText"));
        // The spawn limit starts at 20 and doubles up to 160. It then halves back down to 5 and
        // stays there.
        foreach (string count in new[] { "40", "80", "160", "160" })
        {
            Do("click FooterPanel.increaseMaxSpawnButton");
            Assert.Equal(count, Text("FooterPanel.maxSpawnText"));
        }
        foreach (string count in new[] { "80", "40", "20", "10", "5", "5" })
        {
            Do("click FooterPanel.decreaseMaxSpawnButton");
            Assert.Equal(count, Text("FooterPanel.maxSpawnText"));
        }
        // The game mode's own limit follows the footer, not only the label.
        Assert.Equal(5, Mode.maxBotCount);
    }

    [Fact]
    public void SpeciesListIsSortedByScoreAndOpensASpeciesDetail()
    {
        Train();
        Fast();
        WaitForGeneration(1);
        LeftMenu("speciesListShowButton");
        List<SpeciesObjectSingleButton> buttons = Get<SpeciesListPanel>("SpeciesListPanel").speciesListSelectScrollView.speciesObjectSingleButtons;
        Assert.Equal(Mode.speciesManager.species.Count, buttons.Count);
        // There is one button per species, ordered by sortable score from highest to lowest.
        List<float> scores = buttons.Select(b => b.speciesObject.LastSortableScore()).ToList();
        Assert.Equal(scores.OrderByDescending(s => s), scores);
        SpeciesObject species = buttons[0].speciesObject;
        Do("click SpeciesListPanel.speciesListSelectScrollView.speciesObjectSingleButtons[0]");
        // The species detail panel shows the species id as its name.
        Assert.Equal(species.id, Text("SpeciesDetailPanel.speciesNameText"));
        Assert.Contains("Last Max Score: " + species.lastScoreResult.max, Text("SpeciesDetailPanel.infoText"));
        Do("click SpeciesDetailPanel.evolveRateButton");
        Assert.Contains("EVOLVE_ACTION_breedChance: " + species.brainMakerMutationRateData.EVOLVE_ACTION_breedChance, Text("SpeciesDetailPanel.infoText"));
        List<BotSingleButton> bots = Get<SpeciesDetailPanel>("SpeciesDetailPanel").botListScrollView.botControllerSingleButtons;
        // The game runs on while the panel is open, so the block may have taken in newer bots since.
        Assert.NotEmpty(bots);
        // Each listed bot is visible and belongs to the selected species.
        Assert.All(bots, b => Assert.True(b.gameObject.activeSelf && b.bot.speciesObject == species));
        Do("click SpeciesDetailPanel.botListScrollView.botControllerSingleButtons[0]");
        Assert.Equal(bots[0].bot.id, Text("BotDetailPanel.botNameText"));
        // This goes back from the bot to its species, then opens the species' first bot.
        Do("click BotDetailPanel.botSpeciesButton", "click SpeciesDetailPanel.viewFirstBotControllerButton");
        Assert.Equal(species.firstBotController.id, Text("BotDetailPanel.botNameText"));
    }

    [Fact]
    public void ASavedBotIsImportedAsANewSpecies()
    {
        Train();
        // Pressing and releasing at 2,2, the spawn tile, opens a bot's detail panel. From there
        // the bot is saved under the name Keeper.
        Do("mouse 2 2 down", "mouse 2 2 up", "click BotDetailPanel.saveBotButton", "type BotSavePanel.botNameInputField Keeper", "click BotSavePanel.saveButton");
        LeftMenu("speciesListShowButton");
        // The species count is taken before the import, so the import's one new species can be
        // counted.
        int count = Mode.speciesManager.species.Count;
        // The saved list closed once unchosen, then the bot chosen on the second import.
        Do("click SpeciesListPanel.importButton", "click SavedBotListPanel.closeButton");
        LeftMenu("speciesListShowButton");
        Do("click SpeciesListPanel.importButton", "click SavedBotListPanel.botListScrollView.botControllerSingleButtons[0]");
        // The imported species is keyed as "species_" plus the saved bot's name, and the saved bot
        // is its first bot.
        SpeciesObject species = Mode.speciesManager.species["species_Keeper"];
        Assert.Equal(count + 1, Mode.speciesManager.species.Count);
        Assert.Equal("Keeper", species.firstBotController.id);
        Assert.Contains(Get<SpeciesListPanel>("SpeciesListPanel").speciesListSelectScrollView.speciesObjectSingleButtons, b => b.speciesObject == species);
    }

    [Fact]
    public void StatsDrawAPointPerGenerationAndASpeciesOwnLines()
    {
        Train();
        Fast();
        WaitForGeneration(2);
        // Five halvings bring the speed down from 32 to 1.
        Do(Enumerable.Repeat("click FooterPanel.slowButton", 5).ToArray());
        LeftMenu("speciesStatsShowButton");
        TrainingRoomBasicStatsPanel stats = Get<TrainingRoomBasicStatsPanel>("TrainingRoomBasicStatsPanel");
        List<GenerationScoreResultData> results = Mode.trainBasicGameModeSaveStateData.generationScores;
        // Each chart line has one point per generation: x is the generation number and y is the
        // matching score field.
        Assert.Equal(results.Select(r => new Vector3(r.generation, r.max)), stats.maxLine.points);
        Assert.Equal(results.Select(r => new Vector3(r.generation, r.preCull_min)), stats.preCull_minLine.points);
        Assert.Contains(stats.meanLine, stats.lineChartPanel.lineDatas);
        SpeciesObject species = Get<SpeciesObjectSingleButton>("TrainingRoomBasicStatsPanel.speciesListSelectScrollView.speciesObjectSingleButtons[0]").speciesObject;
        Do("click TrainingRoomBasicStatsPanel.speciesListSelectScrollView.speciesObjectSingleButtons[0]");
        Assert.Equal(species, stats.selectedSpeciesObject);
        // Selecting a species fills its own lines from that species' historical scores.
        Assert.Equal(species.historicalScoreInfo.Select(r => new Vector3(r.generation, r.median)), stats.sMedianLine.points);
        Assert.Contains(stats.sMaxLine, stats.lineChartPanel.lineDatas);
        // Closed, the game takes keys again: = doubles the speed.
        float speed = Time.timeScale;
        Do("click TrainingRoomBasicStatsPanel.closeButton", "key Equals");
        Assert.Equal(speed * 2, Time.timeScale);
    }

    [Fact]
    public void ResultsListTheLeaderboardBotsAndOpenTheirDetail()
    {
        Train();
        Fast();
        WaitForGeneration(1);
        // The global leaderboard keeps the 10 best scores, highest first.
        List<float> best = Mode.globalLeaderBoard.storedStats.Select(s => s.score).ToList();
        Assert.Equal(10, best.Count);
        Assert.Equal(best.OrderByDescending(s => s), best);
        LeftMenu("trainingRoomResultsButton");
        List<BotSingleButton> buttons = Get<TrainingRoomResultsPanel>("TrainingRoomResultsPanel").botListScrollView.botControllerSingleButtons;
        // The results panel shows ten different bots.
        Assert.Equal(10, buttons.Select(b => b.bot).Distinct().Count());
        Assert.All(buttons, b => Assert.True(b.gameObject.activeSelf));
        // The screen dump is split into lines. The bot's name appears as an indented child line of
        // BotDetailPanel.
        string[] screen = Do("click TrainingRoomResultsPanel.botListScrollView.botControllerSingleButtons[1]", "show").Split('\n');
        Assert.Contains("BotDetailPanel", screen);
        Assert.Contains("  botNameText: " + buttons[1].bot.id, screen);
    }

    [Fact]
    public void SaveStateWritesAFileAndLoadStateBringsBackTheGenerationAndSpecies()
    {
        Train();
        Fast();
        WaitForGeneration(1);
        LeftMenu("trainingRoomSaveStateButton");
        Do("type TrainingRoomBasicSavePanel.saveNameInputField first", "click TrainingRoomBasicSavePanel.saveButton");
        // The save file is named after the typed name, inside the room's save-state directory.
        string file = GameManager.instance.trainingRoomData.saveStateDir + "/first";
        Assert.Equal("Saved: " + file, Text("TrainingRoomBasicSavePanel.infoText"));
        Assert.True(File.Exists(file));
        // What the file holds: at full speed a generation may end in the frame after the click.
        TrainBasicGameModeSaveStateData saved = TrainBasicGameModeSaveStateData.LoadFromLocal(file);
        int generation = saved.generation;
        Dictionary<string, int> ages = saved.species.ToDictionary(s => s.id, s => s.speciesAge);
        // The game runs on past the saved generation, so the load below can be seen moving it
        // back.
        WaitForGeneration(generation + 1);
        Do(Enumerable.Repeat("click FooterPanel.slowButton", 5).ToArray());
        LeftMenu("trainingRoomLoadStateButton");
        // The first load button is labelled with the save's name.
        Assert.Equal("first", Get<TrainingRoomStateLoadButton>("TrainingRoomStateManagmentPanel.saveStateButtons[0]").GetComponentInChildren<Text>().text);
        Do("click TrainingRoomStateManagmentPanel.saveStateButtons[0]");
        Assert.Equal(generation, Generation);
        // Each species in the file comes back with its saved age.
        Assert.All(ages, a => Assert.Equal(a.Value, Mode.speciesManager.species[a.Key].speciesAge));
        // Only species founded by the first spawns after the load may be new.
        Assert.All(Mode.speciesManager.species.Values, s => Assert.True(ages.ContainsKey(s.id) || s.speciesAge == 0));
        Do("wait 0.5");
        // After a short wait, every living bot belongs to one of the loaded species, so no bot
        // keeps a species from before the load.
        Assert.All(GameManager.instance.botManager.bots.Values, b => Assert.Contains(b.speciesObject, Mode.speciesManager.species.Values));
    }

    [Fact]
    public void ExitGoesToTheMainMenuWithTheBoardCleared()
    {
        Train();
        LeftMenu("exitButton");
        Assert.True(Get<MainMenuPanel>("MainMenuPanel").gameObject.activeInHierarchy);
        // Exiting clears the game mode as well as the board and the bots.
        Assert.Null(GameManager.instance.gameMode);
        Assert.Empty(GameManager.instance.boardManager.GetTiles());
        // Any entities still listed must be null or inactive.
        Assert.DoesNotContain(GameManager.instance.boardManager.entities.Values, e => e != null && e.gameObject.activeInHierarchy);
        Assert.Empty(GameManager.instance.botManager.bots);
    }

    // A second session in the same run: the species list and the stats chart show only its species.
    [Fact]
    public void ASecondTrainingAfterExitShowsOnlyItsOwnSpecies()
    {
        Train();
        LeftMenu("speciesListShowButton");
        // Both panels are opened in the first session so that they build buttons for that
        // session's species.
        LeftMenu("speciesStatsShowButton");
        LeftMenu("exitButton");
        Do("click MainMenuPanel.trainingRoomsButton");
        OpenRoom(0);
        // The short wait lets the first spawns found species before the list is checked.
        Do("click TrainingRoomRunPanel.trainButton", "wait 0.1");
        LeftMenu("speciesListShowButton");
        ICollection<SpeciesObject> species = Mode.speciesManager.species.Values;
        // Both sides are sorted by id because the panel orders its buttons by score.
        Assert.Equal(species.OrderBy(s => s.id), Get<SpeciesListPanel>("SpeciesListPanel").speciesListSelectScrollView.speciesObjectSingleButtons.Select(b => b.speciesObject).OrderBy(s => s.id));
        Do("click SpeciesListPanel.speciesListSelectScrollView.speciesObjectSingleButtons[0]");
        Assert.Contains(Get<SpeciesDetailPanel>("SpeciesDetailPanel").selectedSpeciesObject, species);
        LeftMenu("speciesStatsShowButton");
        // Get with a list type resolves the button list itself rather than a single button.
        Assert.Equal(species.OrderBy(s => s.id), Get<List<SpeciesObjectSingleButton>>("TrainingRoomBasicStatsPanel.speciesListSelectScrollView.speciesObjectSingleButtons").Select(b => b.speciesObject).OrderBy(s => s.id));
    }

    [Fact]
    public void SettingsReachTheirPanelsAndANewRuleScoresLaterBots()
    {
        Train();
        LeftMenu("trainingRoomSettingsButton");
        Do("click TrainingRoomSettingsPanel.brainMakerSettingsButton");
        Assert.True(Get<BrainMakerPanel>("BrainMakerPanel").gameObject.activeInHierarchy);
        LeftMenu("trainingRoomSettingsButton");
        Do("click TrainingRoomSettingsPanel.displaySettingsButton");
        Assert.True(Get<DisplaySettingsPanel>("DisplaySettingsPanel").gameObject.activeInHierarchy);
        LeftMenu("trainingRoomSettingsButton");
        // The Bonus rule gives 100 score and keeps the dropdown's default event type.
        Do("click TrainingRoomSettingsPanel.fitnessManagerSettingsButton", "click FitnessManagerConfigPanel.newBotFitnessRuleButton", "type FitnessRuleEditPanel.nameText Bonus",
            "type FitnessRuleEditPanel.scoreEffectInputField 100", "click FitnessRuleEditPanel.saveRuleButton");
        List<BotController> before = GameManager.instance.botManager.bots.Values.ToList();
        // Bots that are already alive do not get the new rule.
        Assert.All(before, b => Assert.DoesNotContain(b.botFitnessController.botFitnessRules, r => r.botFitnessRuleData.name == "Bonus"));
        // The new rule's panel hides the footer: the keyboard speeds the game up.
        Do(Enumerable.Repeat("key Equals", 5).ToArray());
        List<BotController> after = new List<BotController>();
        // Waits up to 40 times 0.25 and stops early once a bot spawned after the save has reached
        // 100.
        for (int i = 0; i < 40 && !after.Any(b => b.botFitnessController.cumulativeScore >= 100); i++)
        {
            Do("wait 0.25");
            // Bots that were alive before the save are excluded, so only later spawns are checked.
            after = GameManager.instance.botManager.bots.Values.Except(before).ToList();
        }
        Assert.NotEmpty(after);
        Assert.All(after, b => Assert.Contains(b.botFitnessController.botFitnessRules, r => r.botFitnessRuleData.name == "Bonus"));
        Assert.Contains(after, b => b.botFitnessController.cumulativeScore >= 100);
    }

    // Every species is stale at once: each generation's end keeps exactly minSpeciesCount, the best by sortable score.
    [Fact]
    public void StaleSpeciesDieOutLowestFirstButNeverBelowMinSpeciesCount()
    {
        // Allowing 1 turn to optimize and 0 generations without improvement makes every species
        // stale at once. Only the floor of 4 species holds them back.
        Train(c => { c.speciesMaxTurnsToOptimizeBeforeSubjectToExtinction = 1; c.speciesMaxGenerationsSinceLastImprovment = 0; c.minSpeciesCount = 4; });
        Fast();
        List<SpeciesObject> seen = Mode.speciesManager.species.Values.ToList();
        for (int i = 0; i < 200 && Generation < 2; i++)
        {
            int generation = Generation;
            // Each step advances a single frame, so a generation's end is seen in the step where
            // it happens.
            Do("wait 0");
            List<SpeciesObject> alive = Mode.speciesManager.species.Values.ToList();
            if (Generation > generation)
            {
                Assert.Equal(4, alive.Count);
                // Any species that was dropped scored no higher than the lowest survivor.
                Assert.All(seen.Except(alive), s => Assert.True(s.LastSortableScore() <= alive.Min(a => a.LastSortableScore())));
            }
            seen = alive;
        }
        // The loop stops as soon as generation 2 is reached, so it must equal exactly 2 here.
        Assert.Equal(2, Generation);
    }

    [Theory]
    [InlineData("MAX", 40f)]
    [InlineData("MIN", 13f)]
    [InlineData("MEAN", 26.5f)]
    [InlineData("MEDIAN", 25f)]
    public void SpeciesSortableScoreFollowsTheSortModeAndMedianRounding(string mode, float expected)
    {
        NewRoom("Arena");
        // Opening the room sets the game's room data without starting training. The two settings
        // below change it in memory only.
        OpenRoom(0);
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.globalSpeciesSortMode = mode;
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.medianScoreRoundTo = 5;
        // The scores before the cull are 1, 40, 2 and 13, and 40 and 13 are kept. The expected
        // values come from the kept list only: MIN is 13, not 1. MEAN is (40 + 13) / 2 = 26.5.
        // MEDIAN is also 26.5, rounded to the nearest 5, which gives 25.
        SpeciesObject species = new SpeciesObject { lastScoreResult = GenerationScoreResultData.Create(0, new List<float> { 1, 40, 2, 13 }, new List<float> { 40, 13 }) };
        Assert.Equal(expected, species.LastSortableScore());
    }
}
