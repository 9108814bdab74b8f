/*
 * Checks the training room menus: creating, listing, importing and opening rooms, and editing a
 * room's settings panels. Each test drives the UI with typed commands, then reads the room file
 * back from save_data in the test's own data folder, so it checks what was written to disk and not
 * only what is on screen. Calling Start again makes a new host on the same folder, which shows
 * what lasts across a restart. OpenSettings is the shared way into the settings panels.
 */
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class RoomTests : Play
{
    /// <summary>
    /// The file name need not match the room's name: the template test saves a room named "Room:
    /// One" but reads it from the file "Room One".
    /// </summary>
    string RoomFile(string name) => Path.Combine(data, "save_data", name);

    /// <summary>
    /// Reads the file again on every call, so it sees only what a save or update button has
    /// written, not the game's in-memory room.
    /// </summary>
    TrainingRoomData SavedRoom(string name) => TrainingRoomData.LoadFromLocal(RoomFile(name), true);

    /// <summary>
    /// Returns the label of each button on the room list, in order. Right after a restart these
    /// buttons have not been built yet, so the list is empty.
    /// </summary>
    string[] ListedRooms() =>
        GameManager.instance.menuManager.trainingRoomListPanel.trainingRoomSingleButtons.Select(b => b.text.text).ToArray();

    // From the room list: one more room.
    void AddRoom(string name)
    {
        // Unlike NewRoom, this does not click the main menu's rooms button, so the room list must
        // already be showing.
        Do("click TrainingRoomListPanel.trainingRoomNewButton", "type TrainingRoomEditPanel.trainingRoomNameInputField " + name,
            "click TrainingRoomEditPanel.trainingRoomSaveButton");
    }

    // A new room "R", trained, with the left menu's settings panel open.
    void OpenSettings()
    {
        NewRoom("R");
        OpenRoom(0);
        // Training is started first because the settings button used here is on the training
        // view's left menu bar.
        Do("click TrainingRoomRunPanel.trainButton", "click MenuBarPanel.mainMenuBarLeftButton",
            "click TrainBasicMainMenuBarLeftPanel.trainingRoomSettingsButton");
    }

    [Fact]
    public void RoomListShowsTheSavedRooms()
    {
        NewRoom("First");
        AddRoom("Second");
        // After the restart the two rooms exist only as files. The list stays empty until the
        // rooms button reloads them, in the order First, then Second.
        Start();
        Assert.Empty(ListedRooms());
        Do("click MainMenuPanel.trainingRoomsButton");
        Assert.Equal(new[] { "First", "Second" }, ListedRooms());
        Do("click TrainingRoomListPanel.closeButton");
        Assert.True(GameManager.instance.menuManager.mainMenuPanel.gameObject.activeSelf);
    }

    [Fact]
    public void NewRoomIsSavedFromTheTemplateAndListedAfterARestart()
    {
        NewRoom("Room: One");
        // The colon is dropped from the file name, but the name stored inside the file keeps it.
        TrainingRoomData room = SavedRoom("Room One");
        Assert.Equal("Room: One", room.name);
        // The template's counts add up: 32 walls + 7 lava + 42 floor = 81. This fits a 9 by 9
        // square, whose border has 4·9 − 4 = 32 cells and whose 49 inner cells are lava at x 1..7
        // on row 4 plus 42 floor tiles.
        Assert.Equal(81, room.tiles.Count);
        Assert.Equal(32, room.tiles.Count(t => t.type == "OuterWall1"));
        Assert.Equal(Enumerable.Range(1, 7), room.tiles.Where(t => t.type == "LavaTile" && t.y == 4).Select(t => t.x).OrderBy(x => x));
        Assert.Equal(42, room.tiles.Count(t => t.type == "Floor1"));
        Assert.Equal(new[] { "Room: One" }, ListedRooms());
        Start();
        Do("click MainMenuPanel.trainingRoomsButton");
        Assert.Equal(new[] { "Room: One" }, ListedRooms());
    }

    [Fact]
    public void ImportedRoomIsSavedListedAndGetsDefaultSettings()
    {
        // The import file sits in the data folder, outside save_data. It gives only a name and one
        // tile, so every other setting checked below has to come from defaults.
        string file = Path.Combine(data, "shared.json");
        Directory.CreateDirectory(data);
        File.WriteAllText(file, "{\"name\":\"Shared\",\"tiles\":[{\"x\":1,\"y\":1,\"type\":\"SpawnTile\"}]}");
        Do("click MainMenuPanel.trainingRoomsButton", "type TrainingRoomListPanel.fileLocInputField " + file,
            "click TrainingRoomListPanel.trainingRoomImportButton");
        Assert.Equal("Successfully Imported: Shared", Get<Text>("TrainingRoomListPanel.infoText").text);
        Assert.Equal(new[] { "Shared" }, ListedRooms());
        // This clicks import again with the same path still in the field. A name that is already
        // taken is refused, and the list still has a single entry.
        Do("click TrainingRoomListPanel.trainingRoomImportButton");
        Assert.Equal("Failed to import file. A room of that name exists", Get<Text>("TrainingRoomListPanel.infoText").text);
        Assert.Equal(new[] { "Shared" }, ListedRooms());
        TrainingRoomData room = SavedRoom("Shared");
        Assert.Equal("SpawnTile", room.tiles.Single().type);
        // These are defaults filled in during import: two fitness rules and three eyes.
        Assert.Equal(2, room.fitnessManagerConfigData.botFitnessRules.Count);
        Assert.Equal(3, room.botBiologyData.eyes.Count);
        Start();
        Do("click MainMenuPanel.trainingRoomsButton");
        Assert.Equal(new[] { "Shared" }, ListedRooms());
    }

    [Theory]
    [InlineData(null, null, "Failed to import file. Path is messed up")]
    [InlineData("missing.json", null, "Failed to import file. File doesn't exist")]
    [InlineData("bad.json", "not a room {", "Failed to import file. JSON parse failed")]
    [InlineData("null.json", "null", "Failed to import file. JSON parse failed")]
    public void ImportShowsWhyAFileIsRefused(string name, string content, string message)
    {
        // A null name types an empty path. When the content is null, no file is written, which
        // gives the missing-file case.
        string file = name == null ? "" : Path.Combine(data, name);
        if (content != null)
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(file, content);
        }
        Do("click MainMenuPanel.trainingRoomsButton", "type TrainingRoomListPanel.fileLocInputField " + file,
            "click TrainingRoomListPanel.trainingRoomImportButton");
        Assert.Equal(message, Get<Text>("TrainingRoomListPanel.infoText").text);
        Assert.Empty(ListedRooms());
        // When an import is refused, nothing is saved and the save_data folder is never created.
        Assert.False(Directory.Exists(Path.Combine(data, "save_data")));
    }

    [Fact]
    public void OpenRoomShowsItsNameAndBackReturnsToTheList()
    {
        NewRoom("Alpha");
        AddRoom("Beta");
        OpenRoom(1);
        Assert.Equal("Beta", Get<Text>("TrainingRoomRunPanel.trainingRoomNameText").text);
        Assert.False(GameManager.instance.menuManager.trainingRoomListPanel.gameObject.activeSelf);
        Do("click TrainingRoomRunPanel.backButton");
        Assert.True(GameManager.instance.menuManager.trainingRoomListPanel.gameObject.activeSelf);
        Assert.Equal(new[] { "Alpha", "Beta" }, ListedRooms());
    }

    [Fact]
    public void BrainMakerSettingsAreKeptInTheRoomFile()
    {
        OpenSettings();
        Do("click TrainingRoomSettingsPanel.brainMakerSettingsButton");
        Assert.Equal("5", Get<InputField>("BrainMakerPanel.NEATStartNeuronDepCountInputField").text);
        Do("type BrainMakerPanel.NEATStartNeuronDepCountInputField 9", "set BrainMakerPanel.ioBasicNoiseToggle on",
            "type BrainMakerPanel.addNewNeuronChanceInputField 4", "click BrainMakerPanel.updateButton");
        // The mutation chance is saved inside the nested mutationRateData, not on the config
        // itself.
        BrainMakerConfigData saved = SavedRoom("R").brainMakerConfigData;
        Assert.Equal(9, saved.NEATStartNeuronDepCount);
        Assert.True(saved.ioBasicNoise);
        Assert.Equal(4, saved.mutationRateData.addNewNeuronChance);
    }

    [Fact]
    public void DisplaySettingsAreKeptInTheRoomFileAndThePanelListsThePools()
    {
        OpenSettings();
        Do("click TrainingRoomSettingsPanel.displaySettingsButton");
        Assert.Contains("Player - ", Get<Text>("DisplaySettingsPanel.debugInfoText").text);
        Do("set DisplaySettingsPanel.showScoresEventsDropdown NONE", "set DisplaySettingsPanel.showDebugLinesDropdown ALL",
            "set DisplaySettingsPanel.entityShadowsToggle off", "click DisplaySettingsPanel.updateButton");
        DisplaySettingsData saved = SavedRoom("R").displaySettingsData;
        // tileShadows was not changed on the panel, so it keeps its default of true through the
        // update.
        Assert.Equal(("NONE", "ALL", false, true), (saved.showScoresEvents, saved.showDebugLines, saved.entityShadows, saved.tileShadows));
    }

    [Fact]
    public void FitnessRulesAreAddedSavedAndRemovedInTheRoomFile()
    {
        OpenSettings();
        Do("click TrainingRoomSettingsPanel.fitnessManagerSettingsButton", "click FitnessManagerConfigPanel.newBotFitnessRuleButton");
        Assert.True(GameManager.instance.menuManager.fitnessRuleEditPanel.gameObject.activeSelf);
        Do("type FitnessRuleEditPanel.nameText Hurt", "set FitnessRuleEditPanel.eventTypeDropdown HEALTH_CHANGE",
            "type FitnessRuleEditPanel.scoreEffectInputField -3", "click FitnessRuleEditPanel.saveRuleButton");
        FitnessManagerConfigData.BotFitnessRuleData rule = SavedRoom("R").fitnessManagerConfigData.botFitnessRules.Last();
        Assert.Equal(("Hurt", "HEALTH_CHANGE", -3f), (rule.name, rule.eventType, rule.scoreEffect));
        // The new rule is at index 2, after the template's two rules.
        Assert.Equal("Hurt", Get<Text>("FitnessManagerConfigPanel.botFitnessRuleButtons[2].botFittnessRuleText").text);
        // The rule saved without filters is made one of coins; the extra last option of the list shows no filter.
        Do("click FitnessManagerConfigPanel.botFitnessRuleButtons[2].selectButton", "set FitnessRuleEditPanel.eventTypeDropdown SUPER_HACKY_FIX");
        Assert.False(GameManager.instance.menuManager.fitnessRuleEditPanel.entityFilterForm.gameObject.activeSelf);
        Do("set FitnessRuleEditPanel.eventTypeDropdown COLLECT", "set FitnessRuleEditPanel.entityFilterForm.entityToggles[1] on",
            "click FitnessRuleEditPanel.saveRuleButton");
        rule = SavedRoom("R").fitnessManagerConfigData.botFitnessRules.Last();
        Assert.Equal(("COLLECT", "CoinEntity"), (rule.eventType, rule.entityFilterData.entityTypes.Single()));
        Do("click FitnessManagerConfigPanel.botFitnessRuleButtons[0].selectButton", "click FitnessRuleEditPanel.removeRuleButton");
        // Removing the rule at index 0 leaves the template's second rule, "Collect coins",
        // followed by Hurt.
        Assert.Equal(new[] { "Collect coins", "Hurt" }, SavedRoom("R").fitnessManagerConfigData.botFitnessRules.Select(r => r.name));
        Assert.Equal(2, GameManager.instance.menuManager.fitnessManagerConfigPanel.botFitnessRuleButtons.Count);
    }

    [Fact]
    public void AdvancedFitnessSettingsAreUpdatedAndResetToDefaults()
    {
        OpenSettings();
        Do("click TrainingRoomSettingsPanel.fitnessManagerSettingsButton", "click FitnessManagerConfigPanel.advancedButton",
            "type FitnessManagerConfigAdvancedPanel.minSpeciesCountInputField 4",
            "set FitnessManagerConfigAdvancedPanel.globalSpeciesSortModeDropdown MEDIAN", "click FitnessManagerConfigAdvancedPanel.updateButton");
        FitnessManagerConfigData saved = SavedRoom("R").fitnessManagerConfigData;
        Assert.Equal((4, "MEDIAN"), (saved.minSpeciesCount, saved.globalSpeciesSortMode));
        // The running game mode holds the same config object as the room data, not a copy.
        Assert.Same(GameManager.instance.trainingRoomData.fitnessManagerConfigData, ((IGameModeWithFitnessConfig)GameManager.instance.gameMode).fitnessManagerConfigData);
        // Set to default only refills the fields. The file is not changed until update is clicked,
        // which then saves 3 and MEAN.
        Do("click FitnessManagerConfigPanel.advancedButton", "click FitnessManagerConfigAdvancedPanel.setToDefaultButton");
        Assert.Equal("3", Get<FancyInputField>("FitnessManagerConfigAdvancedPanel.minSpeciesCountInputField").text);
        Do("click FitnessManagerConfigAdvancedPanel.updateButton");
        saved = SavedRoom("R").fitnessManagerConfigData;
        Assert.Equal((3, "MEAN"), (saved.minSpeciesCount, saved.globalSpeciesSortMode));
    }
}
