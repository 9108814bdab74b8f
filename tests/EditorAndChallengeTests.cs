/*
 * Builds a room in the level editor and runs challenges with saved bots, all through the same
 * command strings, then checks the room's saved data, the challenge's spawns and its stat lines.
 * Pick clicks a sidebar button by prefab name; SaveBots trains room R, saves bots taken from the
 * board and ends on room 0's run panel, where the challenge tests go on. The game is read through
 * GameManager.instance at each use.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorAndChallengeTests : Play
{
    static GameManager game => GameManager.instance;

    // Clicks the sidebar's button of that tile or entity.
    void Pick(string prefab)
    {
        // FindIndex gives -1 when no button's prefab has that name, and the index goes into the
        // command as it is.
        int index = game.menuManager.levelBuilderSidebar.gameObjectTypeList.FindIndex(b => b.gameObjectPrefab.name == prefab);
        Do("click LevelBuilderSidebarPanel.gameObjectTypeList[" + index + "]");
    }

    // Trains room "R" briefly and saves bots under these names, each clicked on the board.
    void SaveBots(params string[] names)
    {
        NewRoom("R");
        OpenRoom(0);
        // Half a second of training so bots are on the board to be clicked.
        Do("click TrainingRoomRunPanel.trainButton", "wait 0.5");
        for (int i = 0; i < names.Length; i++)
        {
            // Read anew for each name, taking the i-th live spawned bot in the bot dictionary's
            // order; ElementAt throws when fewer bots are alive than names.
            Vector3 p = game.botManager.bots.Values.Where(b => b.entity != null && b.isSpawned && b.entity.isAlive()).ElementAt(i).entity.transform.position;
            // Coordinates printed in the invariant culture so the command holds dots as decimal
            // marks; the save button is clicked right after the mouse down, with no mouse up.
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1} down", p.x, p.y), "click BotDetailPanel.saveBotButton",
                "type BotSavePanel.botNameInputField " + names[i], "click BotSavePanel.saveButton");
        }
        // Out to the room list and into room 0 again, leaving its run panel open for the caller.
        Do("click MenuBarPanel.mainMenuBarLeftButton", "click TrainBasicMainMenuBarLeftPanel.exitButton", "click MainMenuPanel.trainingRoomsButton");
        OpenRoom(0);
    }

    [Fact]
    public void EditedRoomIsSavedAndTrainedWithBotsOnItsSpawnTileAndCoins()
    {
        NewRoom("R");
        OpenRoom(0);
        Do("click TrainingRoomRunPanel.editButton");
        Pick("SpawnTile");
        // Down and up on one tile places a single spawn tile at (2, 2).
        Do("mouse 2 2 down", "mouse 2 2 up");
        Pick("LavaTile");
        // A drag along row 6 from x 1 to x 8; only x 1 to 7 must end as lava.
        Do("mouse 1 6 down", "mouse 8 6 up");
        Pick("FactoryEntity");
        // A factory at (5, 2) set to build two coins per trigger, updated, then the room saved.
        Do("mouse 5 2 down", "mouse 5 2 up", "set LevelBuilderSelectedEntityPanel.factoryEntityForm.entityPrefabDropdown CoinEntity",
            "type LevelBuilderSelectedEntityPanel.factoryEntityForm.productsToBuildOnTriggerInputField 2",
            "click LevelBuilderSelectedEntityPanel.updateButton", "click LevelBuilderSidebarPanel.levelBuilderSaveButton");

        TrainingRoomData room = TrainingRoomData.LoadFromLocal(Path.Combine(data, "save_data", "R"), true);
        // The 9x9 room, walls included, keeps one tile record per cell.
        Assert.Equal(81, room.tiles.Count);
        Assert.Equal("SpawnTile", room.tiles.Single(t => t.x == 2 && t.y == 2).type);
        Assert.Equal(Enumerable.Range(1, 7), room.tiles.Where(t => t.y == 6 && t.type == "LavaTile").Select(t => t.x).OrderBy(x => x));
        TrainingRoomData.EntityData factory = room.entities.Single();
        // Type, product and count compared at once as a tuple.
        Assert.Equal(("FactoryEntity", "CoinEntity", "2"), (factory.type, factory.Get("productPrefabName"), factory.Get("productsToBuildOnTrigger")));

        Start();
        Do("click MainMenuPanel.trainingRoomsButton");
        OpenRoom(0);
        Do("click TrainingRoomRunPanel.trainButton");
        List<BotController> bots = game.botManager.bots.Values.ToList();
        Assert.NotEmpty(bots);
        // Every bot spawned on the one spawn tile.
        Assert.All(bots, b => Assert.Equal(new Vector3(2, 2, 0), b.entity.transform.position));
        // FactoryEntity (first commit) looks for a Floor1 tile at random within 50 tiles and throws "No valid tiles
        // found" after 40 misses: in a 9x9 room most of its triggers fail. Only that log is let through here.
        Do("click FooterPanel.fastButton", "click FooterPanel.fastButton", "click FooterPanel.fastButton", "click FooterPanel.fastButton");
        // Up to 40 half-second waits, stopping once a coin pool exists.
        for (int i = 0; i < 40 && !game.boardManager.objectPoolCollections.ContainsKey("CoinEntity"); i++)
        {
            // host.Execute returns what the command printed, checked line by line.
            string printed = host.Execute("wait 0.5");
            Assert.DoesNotContain("error: ", printed);
            Assert.All(printed.Split('\n').Where(l => l.Contains("Exception: ")), l => Assert.Contains("No valid tiles found", l));
        }
        // The pool holds at least one coin.
        Assert.NotEmpty(game.boardManager.objectPoolCollections["CoinEntity"].objects);
    }

    [Fact]
    public void ChallengeSpawnsEachChosenBotUpToTheLimitAndDrawsTheirScoreLines()
    {
        // Three saved bots, listed in the order saved.
        SaveBots("alpha", "beta", "gamma");
        Do("click TrainingRoomRunPanel.challengeButton");
        ChallengeRunPanel panel = game.menuManager.challengeRunPanel;
        Assert.Equal(new[] { "alpha", "beta", "gamma" }, panel.potentialBotListScrollView.botControllerSingleButtons.Select(b => b.nameText.text));
        // A first challenge of alpha alone at limit 2, its stats shown, then exit; the next challenge starts alpha afresh.
        Do("click ChallengeRunPanel.potentialBotListScrollView.botControllerSingleButtons[0]",
            "click ChallengeRunPanel.potentialBotListScrollView.botControllerSingleButtons[0]",
            "click ChallengeRunPanel.selectedBotListScrollView.botControllerSingleButtons[1]");
        // After the three clicks alpha is selected once.
        Assert.Equal(new[] { "alpha" }, panel.selectedBotListScrollView.botControllerSingleButtons.Select(b => b.bot.id));
        // A limit of two spawns, then the run with the fast button pressed twice.
        Do("type ChallengeRunPanel.maxIndividualBotSpawnCountInputField 2", "click ChallengeRunPanel.runButton", "click FooterPanel.fastButton", "click FooterPanel.fastButton");
        BotController alpha = ((ChallengeBasicGameMode)game.gameMode).botsInPlay.Single();
        // At most 50 seconds of waits until alpha has spawned twice.
        for (int i = 0; i < 100 && alpha.spawnCount < 2; i++) Do("wait 0.5");
        Do("click MenuBarPanel.mainMenuBarLeftButton", "click ChallengeBasicMainMenuBarLeftPanel.challengeStatsShowButton",
            "click MenuBarPanel.mainMenuBarLeftButton", "click ChallengeBasicMainMenuBarLeftPanel.exitButton", "click MainMenuPanel.trainingRoomsButton");
        OpenRoom(0);
        // Alpha is still selected on the new challenge panel, so clicking gamma gives alpha and
        // gamma.
        Do("click TrainingRoomRunPanel.challengeButton", "click ChallengeRunPanel.potentialBotListScrollView.botControllerSingleButtons[2]");
        Assert.Equal(new[] { "alpha", "gamma" }, panel.selectedBotListScrollView.botControllerSingleButtons.Select(b => b.bot.id));
        Do("type ChallengeRunPanel.maxIndividualBotSpawnCountInputField 3", "click ChallengeRunPanel.runButton");
        ChallengeBasicGameMode mode = (ChallengeBasicGameMode)game.gameMode;
        Assert.Equal(new[] { "alpha", "gamma" }, mode.botsInPlay.Select(b => b.id));
        // Right after the run starts, each bot has spawned once and has no score yet.
        Assert.All(mode.botsInPlay, b => Assert.Equal((1, 0), (b.spawnCount, b.botControllerScoreData.scores.Count)));
        // A live bot picked in the stats' list keeps its colour and the other fades, with no line drawn twice.
        Do("click MenuBarPanel.mainMenuBarLeftButton", "click ChallengeBasicMainMenuBarLeftPanel.challengeStatsShowButton",
            "click ChallengeModeStatsPanel.botListSelectScrollView.botControllerSingleButtons[1]");
        Color[] colors = game.menuManager.challengeModeStatsPanel.statDisplayBoard.GetComponentsInChildren<LineRenderer>().Select(l => l.startColor).ToArray();
        // Three lines: the first at alpha 0.5, the unpicked bot's faded to 0.4, and the picked one
        // at its own colour's alpha; three in all shows none is drawn twice.
        Assert.Equal(new[] { 0.5f, 0.4f, mode.botsInPlay[1].botBiology.color.a }, colors.Select(c => c.a));
        Do("click FooterPanel.fastButton", "click FooterPanel.fastButton", "click FooterPanel.fastButton", "click FooterPanel.fastButton", "click FooterPanel.fastButton");
        // Up to 50 seconds until each bot has three scores, spawn counts staying within 1 to 3
        // throughout.
        for (int i = 0; i < 100 && mode.botsInPlay.Any(b => b.botControllerScoreData.scores.Count < 3); i++)
        {
            Do("wait 0.5");
            Assert.All(mode.botsInPlay, b => Assert.InRange(b.spawnCount, 1, 3));
        }
        // The limit of three reached: three spawns and three scores each.
        Assert.All(mode.botsInPlay, b => Assert.Equal((3, 3), (b.spawnCount, b.botControllerScoreData.scores.Count)));
        Do("wait 2");
        // Two seconds on, no Player entity remains active, so no bot spawned past its limit.
        Assert.DoesNotContain(game.boardManager.entities.Values, e => e._real_type == "Player" && e.gameObject.activeSelf);

        Do("click MenuBarPanel.mainMenuBarLeftButton", "click ChallengeBasicMainMenuBarLeftPanel.challengeStatsShowButton");
        List<LineRenderer> lines = Get<List<GameObject>>("ChallengeModeStatsPanel.lines").Select(l => l.GetComponent<LineRenderer>()).ToList();
        // The first line has two points; each bot's line has one point per score.
        Assert.Equal(new[] { 2, 3, 3 }, lines.Select(l => l.positionCount));
        // Bot lines follow botsInPlay order and take each bot's colour.
        Assert.Equal(mode.botsInPlay.Select(b => b.botBiology.color), lines.Skip(1).Select(l => l.startColor));

        // Scores from 0 up span the board from its foot, where the zero line lies, to its top.
        mode.botsInPlay[0].botControllerScoreData.scores = new List<float> { 0, 10, 20 };
        mode.botsInPlay[1].botControllerScoreData.scores = new List<float> { 5, 15, 25 };
        // Reopened so the lines are drawn from the replaced scores.
        Do("click MenuBarPanel.mainMenuBarLeftButton", "click ChallengeBasicMainMenuBarLeftPanel.challengeStatsShowButton");
        lines = Get<List<GameObject>>("ChallengeModeStatsPanel.lines").Select(l => l.GetComponent<LineRenderer>()).ToList();
        Rect board = ((RectTransform)game.menuManager.challengeModeStatsPanel.statDisplayBoard.transform).rect;
        // Scores run from 0 to 25, so alpha's first point (0) sits at the foot with the first
        // line's start, and gamma's last (25, the highest) at the board's height.
        Assert.Equal(new[] { 0f, 0f, board.height }, new[] { lines[0].GetPosition(0).y, lines[1].GetPosition(0).y, lines[2].GetPosition(2).y });
    }

    [Fact]
    public void ChallengeRunWithNoBotChosenLogsItsMessageAndStaysPaused()
    {
        SaveBots("alpha");
        Do("click TrainingRoomRunPanel.challengeButton");
        // The run click's printed output is captured to find the message.
        string printed = host.Execute("click ChallengeRunPanel.runButton");
        Assert.Contains("Must select a few `botsInPlay`", printed);
        // The game stays paused with no bot in play.
        Assert.True(game.isPaused);
        Assert.Empty(((ChallengeBasicGameMode)game.gameMode).botsInPlay);
    }
}
