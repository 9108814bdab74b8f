/*
 * Drives the game through its training mode and checks the bot detail panel and what happens to
 * bots on the board. BotPlay gives the shared steps: Train writes room settings and starts
 * training, Lonely or Only picks a bot that no other body covers, Click opens its detail, Put sets
 * a body on a tile, and NextGeneration pushes the run to its second generation. Each test calls
 * Train first, then picks a bot and asserts on panel text or game state. State is reached through
 * GameManager.instance at each use, and time passes through the wait commands given to Do.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Training on a new room (7x7 floor inside walls, lava at y 4), with the bots and their bodies at hand.
public abstract class BotPlay : Play
{
    protected static MenuManager Menus => GameManager.instance.menuManager;
    /// <summary>
    /// Each read calls GetAliveBots again, so a loop or query over it sees the bots of that moment.
    /// </summary>
    protected static List<BotController> Alive => GameManager.instance.botManager.GetAliveBots();

    /// <summary>
    /// The room's saved data is read, changed by setup, written back and only then opened and
    /// trained, so a setup change is what the run starts with; with no setup the room is trained as
    /// NewRoom made it.
    /// </summary>
    protected void Train(Action<TrainingRoomData> setup = null)
    {
        // Must match the folder name read on the next line.
        NewRoom("Room");
        TrainingRoomData room = TrainingRoomData.LoadFromLocal(Path.Combine(data, "save_data", "Room"), true);
        if (setup != null) setup(room);
        room.Save();
        OpenRoom(0);
        // The tenth of a second lets the run start before callers look for live bots.
        Do("click TrainingRoomRunPanel.trainButton", "wait 0.1");
    }

    /// <summary>
    /// True when each live bot other than but lies more than by from p; with but null no bot is let
    /// off. With by 0.75, one other body 0.5 away makes it false.
    /// </summary>
    static bool Clear(Vector3 p, BotController but, float by) => Alive.All(o => o == but || (o.entity.transform.position - p).magnitude > by);

    // A live bot far from the lava that no other body covers, so a click finds it.
    protected static BotController Lonely(Func<BotController, bool> which = null) =>
        Alive.Where(b => (which == null || which(b)) && Clear(b.entity.transform.position, b, 0.75f)).OrderBy(b => -Mathf.Abs(b.entity.transform.position.y - 4)).First();

    // A bot left alone on the board: the others die of old age, and no more spawn in this generation.
    protected BotController Only()
    {
        // Chosen before the others are put to sleep, while Alive still holds them all.
        BotController bot = Lonely();
        foreach (BotController other in Alive) if (other != bot) other.entity.SleepMe();
        // One short wait so the sleeps take effect before the caller acts.
        Do("wait 0.05");
        return bot;
    }

    // Floor tiles two rows or more from the lava with no body near.
    protected static List<Vector3> Free(int count) => GameManager.instance.boardManager.GetTiles().Select(t => t.transform.position)
        .Where(p => GameManager.instance.boardManager.GetTile((int)p.x, (int)p.y).GetRealType() == "Floor1" && Mathf.Abs(p.y - 4) >= 2 && Clear(p, null, 1.2f)).Take(count).ToList();

    /// <summary>
    /// The first lava tile in GetTiles order; First throws if the board has none.
    /// </summary>
    protected static Vector3 Lava => GameManager.instance.boardManager.GetTiles().First(t => t.GetRealType() == "LavaTile").transform.position;

    /// <summary>
    /// Round-trip format in the invariant culture, so a mouse command lands on the exact
    /// coordinates whatever the machine's culture (2.5 stays 2.5, not 2,5); z is dropped, so
    /// comparing two At strings compares x and y only, as the camera checks do.
    /// </summary>
    protected static string At(Vector3 p) => p.x.ToString("R", CultureInfo.InvariantCulture) + " " + p.y.ToString("R", CultureInfo.InvariantCulture);

    /// <summary>
    /// Presses and releases the mouse on the body's x and y and returns the detail panel whether it
    /// opened or not; callers check activeSelf themselves.
    /// </summary>
    protected BotDetailPanel Click(BotController bot)
    {
        string at = At(bot.entity.transform.position);
        Do("mouse " + at + " down", "mouse " + at + " up");
        return Menus.botDetailPanel;
    }

    // The body to the middle of a tile, at rest, then a frame.
    protected void Put(BotController bot, Vector3 tile)
    {
        bot.entity.transform.position = tile;
        // Zeroed so leftover speed does not carry the body off the tile during the wait.
        bot.entity.rigidbody2D.velocity = Vector2.zero;
        Do("wait 0.05");
    }

    // The first generation dies of old age (a new tile may lengthen a life); the next one comes from its species.
    protected void NextGeneration()
    {
        TrainBasicGameModeSaveStateData state = ((TrainBasicGameMode)GameManager.instance.gameMode).trainBasicGameModeSaveStateData;
        // At most ten rounds; each sets every live bot's life limit to its age so it dies on the
        // next frames, and the loop stops once the generation counter leaves 0.
        for (int i = 0; i < 10 && state.generation == 0; i++)
        {
            foreach (BotController bot in Alive) bot.maxLifeExpectancy = (float)bot.realGameAge;
            Do("wait 0.05");
        }
        // A further quarter second for the new generation before the counter must be exactly 1.
        Do("wait 0.25");
        Assert.Equal(1, state.generation);
    }

    /// <summary>
    /// Reads a Text widget by the same dotted reference the commands use, such as
    /// BotDetailPanel.botNameText.
    /// </summary>
    protected static string Text(string reference) => Get<Text>(reference).text;
}

public class BotTests : BotPlay
{
    [Fact]
    public void ClickingABotOpensItsDetailWithIdHealthScoreAndAge()
    {
        Train();
        // One second of play so the age shown is at least 1, as checked last.
        Do("wait 1");
        BotController bot = Lonely();
        BotDetailPanel panel = Click(bot);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(bot.id, panel.botNameText.text);
        Assert.Equal(bot.entity.health.ToString(), panel.healthText.text);
        Assert.Equal(bot.botFitnessController.cumulativeScore.ToString(), panel.scoreText.text);
        // Age and life are rounded to whole seconds: an age of 1.4 with a life of 30 gives 1/30
        // Sec.
        Assert.Equal(Mathf.Round((float)bot.realGameAge) + "/" + Mathf.Round(bot.maxLifeExpectancy) + " Sec", panel.timeText.text);
        Assert.True(bot.realGameAge >= 1);
    }

    // The room's rule scores TILE_ENTER of Floor1: a new tile, new tile, the first again.
    [Theory]
    [InlineData("HAS_NOT_TOUCHED_BEFORE", new[] { 1, 1, 0 })]
    [InlineData("HAS_TOUCHED_BEFORE", new[] { 0, 0, 1 })]
    public void ScoreFollowsTheRoomsTileEnterRule(string mode, int[] gains)
    {
        // Rule 0 is the room's TILE_ENTER rule for Floor1; only its tile bonus mode changes.
        Train(room => room.fitnessManagerConfigData.botFitnessRules[0].tileBonusMode = mode);
        BotController bot = Only();
        BotDetailPanel panel = Click(bot);
        // Each point the rule gives here also adds a second of life, so both start from their
        // current values and grow by the same gain.
        float score = bot.botFitnessController.cumulativeScore, life = bot.maxLifeExpectancy;
        List<Vector3> tiles = Free(2);
        // A third step back onto the first tile: with HAS_TOUCHED_BEFORE the gains are 0, 0, then
        // 1, the revisit being the only one scored.
        tiles.Add(tiles[0]);
        for (int i = 0; i < 3; i++)
        {
            Put(bot, tiles[i]);
            score += gains[i];
            life += gains[i];
            // Compared as text, as the panel shows it, after every step and not only at the end.
            Assert.Equal(score.ToString(), panel.scoreText.text);
            Assert.Equal(life, bot.maxLifeExpectancy);
        }
    }

    [Fact]
    public void FollowDrawsThePathAndKeepsTheCameraOnTheBot()
    {
        Train();
        // Two seconds of movement give the tracked path more than four points.
        Do("wait 2");
        BotController bot = Lonely();
        Click(bot);
        Transform camera = Camera.main.transform;
        // The camera must start off the bot, so the last check shows that following moved it.
        Assert.NotEqual(At(bot.entity.transform.position), At(camera.position));
        Do("click BotDetailPanel.followButton");
        // Single asserts one drawn line, and on the next line one tracked path, for the followed
        // bot.
        LineRenderer line = Get<List<GameObject>>("BotDetailPanel.debugLines").Single().GetComponent<LineRenderer>();
        List<Vector2> path = bot.debugPositionTracking.Single();
        Assert.True(path.Count > 4);
        // The line's points match the path point for point, z dropped by the cast.
        Assert.Equal(path, Enumerable.Range(0, line.positionCount).Select(i => (Vector2)line.GetPosition(i)));
        // Half a second for the camera to reach the bot.
        Do("wait 0.5");
        Assert.Equal(At(bot.entity.transform.position), At(camera.position));
    }

    [Fact]
    public void CinematicRevealsTheNetworkOnTheBotThenZoomsOut()
    {
        Train();
        BotController bot = Lonely();
        Click(bot);
        // A second for the cinematic to set in before the overlay is checked.
        Do("click BotDetailPanel.cinematicButton", "wait 1");
        CinimaticOverlayPanel cinematic = Menus.cinimaticOverlayPanel;
        Assert.True(cinematic.gameObject.activeSelf);
        // One neuron display per neuron of the bot's network.
        Assert.Equal(bot.nNet.neurons.Count, cinematic.GetComponent<BotNNetPanel>().neuronDisplayBoard.GetComponentsInChildren<NeuronDisplayPrefab>().Length);
        Assert.Equal(0.25f, Camera.main.orthographicSize);
        // Camera centred on the body within 0.1 in x and y.
        Assert.True(((Vector2)(bot.entity.transform.position - Camera.main.transform.position)).magnitude < 0.1f);
        // Two Equals presses and 2.5 seconds later the view is wider than the 0.25 of the
        // close-up.
        Do("key Equals", "key Equals", "wait 2.5");
        Assert.True(Camera.main.orthographicSize > 0.25f);
    }

    [Fact]
    public void TileMemoryMarksTheTilesTheBotEntered()
    {
        // Tile memory switched on in the room's brain settings before training.
        Train(room => room.brainMakerConfigData.botTileMemoryActive = true);
        BotController bot = Only();
        Click(bot);
        // Three free tiles: the bot is put on the first two, and the third is a control that must
        // stay unmarked.
        List<Vector3> tiles = Free(3);
        Put(bot, tiles[0]);
        Put(bot, tiles[1]);
        Do("click BotDetailPanel.viewTileMemoryButton");
        // Read after the memory view is on; only the two entered tiles must show BrightBlue1.
        Color[] colors = tiles.Select(t => GameManager.instance.boardManager.GetTile((int)t.x, (int)t.y).GetComponent<SpriteRenderer>().color).ToArray();
        Assert.Equal(new[] { true, true, false }, colors.Select(c => c.Equals(CTColor.BrightBlue1)));
    }

    [Fact]
    public void SpeciesButtonOpensTheBotsSpecies()
    {
        Train();
        BotController bot = Lonely();
        Click(bot);
        Do("click BotDetailPanel.botSpeciesButton");
        Assert.True(Menus.speciesDetailPanel.gameObject.activeSelf);
        // The panel holds the very species object of the bot, not merely one with the same id.
        Assert.Same(bot.speciesObject, Menus.speciesDetailPanel.selectedSpeciesObject);
        Assert.Equal(bot.speciesObject.id, Menus.speciesDetailPanel.speciesNameText.text);
    }

    [Fact]
    public void BackListsTheLiveBotsAndOneOpensItsDetail()
    {
        Train();
        // A second of play before the list is checked.
        Do("wait 1");
        Click(Lonely());
        Do("click BotDetailPanel.backButton");
        Assert.True(Menus.botListPanel.gameObject.activeSelf);
        List<BotSingleButton> buttons = Menus.botListPanel.botListScrollView.botControllerSingleButtons;
        // Every live bot has a button in the list.
        Assert.All(Alive, bot => Assert.Contains(bot, buttons.Select(b => b.bot)));
        // Only shown buttons are held to belong to live bots; hidden ones in the list are not
        // checked.
        Assert.All(buttons.Where(b => b.gameObject.activeSelf), b => Assert.True(b.bot.entity != null && b.bot.entity.isAlive()));
        // The last shown button, clicked by its index in the reference path; its bot's id must
        // then head the detail panel.
        int last = buttons.FindLastIndex(b => b.gameObject.activeSelf);
        Do("click BotListPanel.botListScrollView.botControllerSingleButtons[" + last + "]");
        Assert.Equal(buttons[last].bot.id, Text("BotDetailPanel.botNameText"));
    }

    [Fact]
    public void SavedBotGoesToTheDataFolderAndShowsInTheChallengeAndTheSpeciesImport()
    {
        Train();
        Click(Lonely());
        Do("click BotDetailPanel.saveBotButton");
        // The name field starts out holding the bot's id.
        Assert.Equal(Menus.botDetailPanel.botController.id, Get<FancyInputField>("BotSavePanel.botNameInputField").text);
        Do("type BotSavePanel.botNameInputField Runner", "click BotSavePanel.saveButton");
        // Saved under the data folder's bots directory, named by the typed name.
        string file = Path.Combine(data, "bots", "Runner.json");
        Assert.True(File.Exists(file));
        Assert.Equal("Saved to: " + file, Text("BotSavePanel.infoText"));
        // Through the in-game menu to the species list's import, whose list must hold just the
        // saved bot.
        Do("click MenuBarPanel.mainMenuBarLeftButton", "click TrainBasicMainMenuBarLeftPanel.speciesListShowButton", "click SpeciesListPanel.importButton");
        Assert.Equal(new[] { "Runner" }, Menus.savedBotListPanel.botListScrollView.botControllerSingleButtons.Select(b => b.nameText.text));
        // Back to the main menu and the room list, then room 0 again, so the challenge panel is
        // reached afresh.
        Do("click SavedBotListPanel.closeButton", "click MenuBarPanel.mainMenuBarLeftButton", "click TrainBasicMainMenuBarLeftPanel.exitButton",
            "click MainMenuPanel.trainingRoomsButton");
        OpenRoom(0);
        Do("click TrainingRoomRunPanel.challengeButton");
        Assert.Equal(new[] { "Runner" }, Menus.challengeRunPanel.potentialBotListScrollView.botControllerSingleButtons.Select(b => b.nameText.text));
    }

    // Each death ends the spawn with its score; a death by harm leaves a corpse, or parts, where entity shadows are on.
    [Theory]
    [InlineData("LavaTile", "BURN", "BurnCorps", true)]
    [InlineData("LavaTile", "BURN", null, false)]
    [InlineData("SpikedFloorTileObject", "IMPALE", "SplatSmeeredCorps", true)]
    [InlineData("BombEntity", "EXPLODE", "SplatSmeeredCorps", true)]
    [InlineData("WaypointTile", null, null, true)]
    [InlineData("old age", null, null, true)]
    public void BotDies(string killer, string cause, string corpse, bool shadows)
    {
        Train(room => room.displaySettingsData.entityShadows = shadows);
        BotController bot = Only();
        Player body = bot.entity;
        WorldIDiedEvent died = null;
        Vector3 where = Vector3.zero;
        // Keeps the first death event only, and where the body stood then; corpses are looked for
        // within 1 of that point.
        body.onWorldEvent.AddListener(e => { if (died == null && e is WorldIDiedEvent) { died = (WorldIDiedEvent)e; where = body.transform.position; } });
        BoardManager board = GameManager.instance.boardManager;
        // Corpse pools checked in this order; the last five are what harm other than burning
        // leaves.
        string[] corpses = { "BurnCorps", "SplatSmeeredCorps", "BotPart1Corps", "BotPart2Corps", "BotPart3Corps", "BotPart4Corps" };
        // Active objects of a pool, or none when the pool does not exist yet.
        Func<string, IEnumerable<GameObject>> shown = c => board.objectPoolCollections.ContainsKey(c) ? board.objectPoolCollections[c].objects.Where(o => o.activeSelf) : new GameObject[0];
        // Corpses already out before the death, left out of the final count.
        GameObject[] before = corpses.SelectMany(shown).ToArray();
        // The hazard is laid and the bot placed while the game is paused; play resumes only once
        // all is set.
        GameManager.instance.Pause();
        Vector3 tile = killer == "LavaTile" ? Lava : Free(1)[0];
        if (killer == "WaypointTile" || killer == "SpikedFloorTileObject") board.AddTile(killer, tile);
        // For spikes, up to 110 waits of 0.05 s (5.5 s) until the spiked tile reports
        // FLOAT_STATE_1 as 1, before the bot is placed.
        for (int i = 0; i < 110 && killer == "SpikedFloorTileObject" && board.GetTile((int)tile.x, (int)tile.y).OnObserve("FLOAT_STATE_1", null) != 1; i++) Do("wait 0.05");
        // The bomb sits 0.75 off the tile toward the lava row: on a tile at y 2 it goes to y 2.75,
        // on one at y 6 to y 5.25.
        if (killer == "BombEntity") board.AddEntity(killer, tile + new Vector3(0, tile.y < 4 ? 0.75f : -0.75f));
        if (killer != "old age") Put(bot, tile);
        if (killer == "BombEntity") Do("wait 5");
        GameManager.instance.Resume();
        for (int i = 0; i < 10 && died == null; i++)
        {
            // For old age the limit is pulled down to the bot's age every round; for other killers
            // it is left as it is.
            bot.maxLifeExpectancy = killer == "old age" ? (float)bot.realGameAge : bot.maxLifeExpectancy;
            Do("wait 0.05");
        }
        Do("wait 0.05");
        Assert.NotNull(died);
        // Waypoint and old age deaths carry no health change, so their cause is null.
        Assert.Equal(cause, died.healthChangeEvent == null ? null : died.healthChangeEvent.cause);
        Assert.Null(bot.entity);
        // One score recorded for the spawn, equal to its final cumulative score.
        Assert.Equal(new List<float> { bot.botFitnessController.cumulativeScore }, bot.botControllerScoreData.scores);
        // No corpse, the burn corpse alone, or for impaling and blasts the splat with all four
        // part pools.
        string[] expected = corpse == null ? new string[0] : corpse == "BurnCorps" ? new[] { corpse } : corpses.Skip(1).ToArray();
        // Pools with a new active object near the death, in the array's order, must be exactly
        // those.
        Assert.Equal(expected, corpses.Where(c => shown(c).Any(o => !before.Contains(o) && (o.transform.position - where).magnitude < 1)));
    }

    // A blast weakens with distance: three tiles off, of the bomb's four, a bot loses a quarter of the full 200.
    [Fact]
    public void ABombHurtsLessTheFartherABotStands()
    {
        Train();
        BotController bot = Only();
        // Paused while the bomb and the bot are placed.
        GameManager.instance.Pause();
        Vector3 tile = Free(1)[0];
        // Three tiles away along x toward the room's middle: a bot at x 2 has the bomb at x 5, one
        // at x 6 has it at x 3.
        GameManager.instance.boardManager.AddEntity("BombEntity", tile + new Vector3(tile.x <= 4 ? 3 : -3, 0));
        Put(bot, tile);
        int health = bot.entity.health;
        Do("wait 5.5");
        // The bot survives the blast with exactly 50 less health.
        Assert.NotNull(bot.entity);
        Assert.Equal(health - 50, bot.entity.health);
    }

    // A coin rule with a height multiplier scales its score by the multiplier to the power of the coin's height above
    // the bot's start.
    [Fact]
    public void ACollectedCoinScoresByItsHeightWhereTheRuleSaysSo()
    {
        Train(room => {
            // Tile entering scores nothing, so only the coin moves the score.
            room.fitnessManagerConfigData.botFitnessRules[0].scoreEffect = 0;
            // The coin rule's height multiplier set to 2.
            room.fitnessManagerConfigData.botFitnessRules[1].yMultipier = 2;
        });
        BotController bot = Only();
        Vector3 tile = Free(1)[0];
        GameObject coin = GameManager.instance.boardManager.AddEntity("CoinEntity", tile);
        float score = bot.botFitnessController.cumulativeScore;
        Put(bot, tile);
        // The coin is gone once the bot stands on it.
        Assert.False(coin.activeSelf);
        // 5 times 2 to the coin's height over the bot's start: a coin one unit above adds 10, one
        // unit below 2.5; compared to three decimals.
        Assert.Equal(score + 5 * Mathf.Pow(2, coin.transform.position.y - ((Player)bot.entity).startVector.y), bot.botFitnessController.cumulativeScore, 3);
    }

    [Fact]
    public void ABotShownInTheDetailIsKeptAfterDeathUntilBack()
    {
        Train();
        BotController bot = Only();
        BotDetailPanel panel = Click(bot);
        // Onto the lava, which kills it within the tenth of a second that follows.
        Put(bot, Lava);
        Do("wait 0.1");
        Assert.Null(bot.entity);
        // The panel still shows the dead bot, with health 0.
        Assert.Equal("0", panel.healthText.text);
        // While shown, the bot is held in longStoredBots under its id; back releases it.
        Assert.Same(bot, GameManager.instance.botManager.longStoredBots[bot.id]);
        Do("click BotDetailPanel.backButton");
        Assert.False(GameManager.instance.botManager.longStoredBots.ContainsKey(bot.id));
    }
}
