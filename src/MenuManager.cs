/*
 * Holds references to the menu panels and switches between them. Most Show methods first call
 * HideAllMenues so only the requested screen remains, then activate and set up that screen.
 * HideOverlays closes the pop-up panels, leaves the main screens alone and hands keyboard input
 * back to the input manager. Every panel field except inGameOverlayCanvas is touched by
 * HideAllMenues, so leaving one unassigned makes that call throw partway and leaves the panels
 * after it in its list untouched.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class MenuManager : MonoBehaviour {

    public InGameOverlayCanvas inGameOverlayCanvas;

    public LevelBuilderSidebarPanel levelBuilderSidebar;

    public MainMenuPanel mainMenuPanel;
    public BotListPanel botListPanel;
    public BotDetailPanel botDetailPanel;
    public TrainingRoomRunPanel trainingRoomRunPanel;
    public MenuBarPanel menuBarPanel;
    public TrainingRoomListPanel trainingRoomListPanel;
    public TrainingRoomEditPanel trainingRoomEditPanel;
    public DebugPanel debugPanel;
    public BotNNetPanel botNNetPanel;
    public BrainMakerPanel brainMakerPanel;
    public TrainingRoomResultsPanel trainingRoomResultsPanel;
	public SpeciesListPanel speciesListPanel;
	public TrainingRoomBasicSavePanel trainingRoomBasicSavePanel;
	public TrainingRoomStateManagmentPanel trainingRoomStateManagmentPanel;
	public BotBreedingPanel botBreedingPanel;
	public TrainingRoomBasicStatsPanel trainingRoomBasicStatsPanel;
	public FitnessManagerConfigPanel fitnessManagerConfigPanel;
	public FitnessRuleEditPanel fitnessRuleEditPanel;
	public FitnessManagerConfigAdvancedPanel fitnessManagerConfigAdvancedPanel;
	public TrainingRoomSettingsPanel trainingRoomSettingsPanel;
	public LevelBuilderMainPanel levelBuilderMainPanel;
	public TrainBasicMainMenuBarLeftPanel trainBasicMainMenuBarLeftPanel;
	public DisplaySettingsPanel displaySettingsPanel;
	public LevelBuilderSelectedTilesPanel levelBuilderSelectedTilesPanel;
	public LevelBuilderSelectedEntityPanel levelBuilderSelectedEntityPanel;
	public ChallengeModeStatsPanel challengeModeStatsPanel;
	public BotSavePanel botSavePanel;
	public ChallengeRunPanel challengeRunPanel;
	public ChallengeBasicMainMenuBarLeftPanel challengeBasicMainMenuBarLeftPanel;
	public FooterPanel footerPanel;
	public SpeciesDetailPanel speciesDetailPanel;
	public CinimaticOverlayPanel cinimaticOverlayPanel;
	public SavedBotListPanel savedBotListPanel;




	#region BASE SHOW AND HIDE

	/// <summary>
	/// Shows only the main menu panel; unlike the other Show methods it just activates the object
	/// and calls no Show on it.
	/// </summary>
	public void ShowMainMenu()
    {
		HideAllMenues ();
        mainMenuPanel.gameObject.SetActive(true);
    }


	/// <summary>
	/// The object is activated here after Show, so the panel ends up visible even if its Show does
	/// not activate it.
	/// </summary>
	public void ShowTrainingRoomList(){
		HideAllMenues ();
		trainingRoomListPanel.Show();
		trainingRoomListPanel.gameObject.SetActive(true);
	}

	public void ShowTrainingRoomRun()
	{
		HideAllMenues ();
		trainingRoomRunPanel.Show ();
		trainingRoomRunPanel.gameObject.SetActive (true);
	}

	/// <summary>
	/// Hides everything, records the given room as the game manager's current training room, and
	/// only then activates the edit panel, so code that runs on activation already sees the new
	/// room.
	/// </summary>
	public void ShowTrainingRoomEdit(TrainingRoomData trainingRoomData)
    {
		HideAllMenues ();
		GameManager.instance.trainingRoomData = trainingRoomData;
        trainingRoomEditPanel.gameObject.SetActive(true);
    }

	/// <summary>
	/// Builds the level editor screen from three parts: the builder sidebar, which is activated
	/// before its Show runs, the menu bar and the builder main panel.
	/// </summary>
	public void ShowTrainingRoomEditUI(){
		HideAllMenues ();

		levelBuilderSidebar.gameObject.SetActive (true);
		levelBuilderSidebar.Show();
		menuBarPanel.gameObject.SetActive (true);
		levelBuilderMainPanel.gameObject.SetActive (true);
	}

	/// <summary>
	/// Deactivates every managed panel except inGameOverlayCanvas; a new panel field needs a line
	/// here too, or it stays visible across screen changes.
	/// </summary>
	public void HideAllMenues(){
        mainMenuPanel.gameObject.SetActive(false);
        trainingRoomRunPanel.gameObject.SetActive(false);
		trainingRoomListPanel.gameObject.SetActive(false);
		levelBuilderSidebar.gameObject.SetActive(false);
        botListPanel.gameObject.SetActive(false);
        menuBarPanel.gameObject.SetActive(false);
        trainingRoomEditPanel.gameObject.SetActive(false);
        debugPanel.gameObject.SetActive(false);
        botDetailPanel.gameObject.SetActive(false);
        botNNetPanel.gameObject.SetActive(false);
        brainMakerPanel.gameObject.SetActive(false);
        trainingRoomResultsPanel.gameObject.SetActive(false);
		speciesListPanel.gameObject.SetActive(false);
		trainingRoomStateManagmentPanel.gameObject.SetActive(false);
		botBreedingPanel.gameObject.SetActive(false);
		trainingRoomBasicStatsPanel.gameObject.SetActive(false);
		fitnessManagerConfigPanel.gameObject.SetActive(false);
		trainingRoomSettingsPanel.gameObject.SetActive(false);
		levelBuilderMainPanel.gameObject.SetActive(false);
		trainBasicMainMenuBarLeftPanel.gameObject.SetActive(false);
		displaySettingsPanel.gameObject.SetActive(false);
		levelBuilderSelectedTilesPanel.gameObject.SetActive(false);
		levelBuilderSelectedEntityPanel.gameObject.SetActive(false);
		botSavePanel.gameObject.SetActive(false);
		challengeRunPanel.gameObject.SetActive(false);
		challengeModeStatsPanel.gameObject.SetActive(false);
		challengeBasicMainMenuBarLeftPanel.gameObject.SetActive(false);
		footerPanel.gameObject.SetActive(false);
		speciesDetailPanel.gameObject.SetActive(false);
		trainingRoomBasicSavePanel.gameObject.SetActive(false);
		cinimaticOverlayPanel.gameObject.SetActive(false);
		savedBotListPanel.gameObject.SetActive(false);
		fitnessRuleEditPanel.gameObject.SetActive(false);
		fitnessManagerConfigAdvancedPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the pop-up and side panels but leaves main screens such as the main menu, run panels,
	/// menu bar, footer and level builder panels as they are, then turns keyboard listening back on
	/// through the input manager.
	/// </summary>
	public void HideOverlays(){
		botNNetPanel.gameObject.SetActive (false);
		botListPanel.gameObject.SetActive (false);
		speciesListPanel.gameObject.SetActive (false);
		botBreedingPanel.gameObject.SetActive (false);
		trainingRoomStateManagmentPanel.gameObject.SetActive (false);
		trainingRoomSettingsPanel.gameObject.SetActive (false);
		fitnessManagerConfigPanel.gameObject.SetActive (false);
		trainBasicMainMenuBarLeftPanel.gameObject.SetActive (false);
		displaySettingsPanel.gameObject.SetActive (false);
		botSavePanel.gameObject.SetActive (false);
		challengeModeStatsPanel.gameObject.SetActive (false);
		challengeBasicMainMenuBarLeftPanel.gameObject.SetActive (false);
		speciesDetailPanel.gameObject.SetActive (false);
		trainingRoomBasicStatsPanel.gameObject.SetActive (false);
		botDetailPanel.gameObject.SetActive (false);
		trainingRoomBasicSavePanel.gameObject.SetActive (false);
		cinimaticOverlayPanel.gameObject.SetActive (false);
		savedBotListPanel.gameObject.SetActive (false);
		fitnessRuleEditPanel.gameObject.SetActive (false);
		fitnessManagerConfigAdvancedPanel.gameObject.SetActive (false);
		GameManager.instance.inputManager.ListenToKeyboardInput ();
	}

	/// <summary>
	/// Narrower than HideOverlays: it closes only the bot detail and bot list panels and leaves
	/// keyboard input unchanged.
	/// </summary>
	public void HideRightHandPanels(){
		botDetailPanel.gameObject.SetActive (false);
		botListPanel.gameObject.SetActive (false);
	}

	#endregion
	
}
