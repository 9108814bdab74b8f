/*
 * The left menu bar in training mode. Each button hides the open overlays and then shows one menu
 * panel. Start caches the game mode and wires every listed button to its handler. Exit tears the
 * session down and returns to the main menu.
 */
using UnityEngine;
using Ricimi;

public class TrainBasicMainMenuBarLeftPanel : CTUIBase
{
    public TrainBasicGameMode gameMode;
    public BasicButton speciesListShowButton;
    public BasicButton trainingRoomSaveStateButton;
    public BasicButton trainingRoomLoadStateButton;
    public BasicButton speciesStatsShowButton;
    public BasicButton trainingRoomSettingsButton;
    public BasicButton trainingRoomResultsButton;
    public BasicButton brainMakerSettingsButton;
    public BasicButton fitnessManagerSettingsButton;
    public BasicButton displaySettingsButton;
    public BasicButton exitButton;

    // Start is called before the first frame update
    void Start() {
        this.gameMode = (TrainBasicGameMode)GameManager.instance.gameMode;

        speciesListShowButton.onClicked.AddListener(this.SpeciesListShowButtonClick);
        trainingRoomSaveStateButton.onClicked.AddListener(this.TrainingRoomSaveStateButtonClickEvent);
        trainingRoomLoadStateButton.onClicked.AddListener(this.TrainingRoomLoadStateButtonClickEvent);
        speciesStatsShowButton.onClicked.AddListener(this.SpeciesStatsShowButtonClickEvent);
        trainingRoomSettingsButton.onClicked.AddListener(this.TrainingRoomSettingsButtonClickEvent);
        trainingRoomResultsButton.onClicked.AddListener(this.TrainingRoomResultsButtonEvent);
        exitButton.onClicked.AddListener(this.ExitButtonClickEvent);
        fitnessManagerSettingsButton.onClicked.AddListener(this.FitnessManagerSettingsButtonClickEvent);
        brainMakerSettingsButton.onClicked.AddListener(this.BrainMakerSettingsButtonClickEvent);
        displaySettingsButton.onClicked.AddListener(this.DisplaySettingsButton);
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Opening the bar ignores keyboard input and turns off camera panning.
    /// </summary>
    override public void Show() {
        gameObject.SetActive(true);
        GameManager.instance.inputManager.IgnoreKeyboardInput();
        GameManager.instance.cameraManager.paningEnabled = false;
    }

    private void SpeciesListShowButtonClick() {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.speciesListPanel.Show();
        // Keyboard input is ignored again after the species list opens.
        GameManager.instance.inputManager.IgnoreKeyboardInput();
    }
    private void TrainingRoomLoadStateButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays();
        // The state-management panel is activated here before Show is called.
        GameManager.instance.menuManager.trainingRoomStateManagmentPanel.gameObject.SetActive(true);
        GameManager.instance.menuManager.trainingRoomStateManagmentPanel.Show();
    }
    private void TrainingRoomSaveStateButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays(); 
        GameManager.instance.menuManager.trainingRoomBasicSavePanel.Show();
    }
    /// <summary>
    /// Sets up a breeding between two different species, using one high-scoring bot from each, and
    /// opens the breeding panel.
    /// </summary>
    private void BotBreedingPanelShowButtonClickEvent() {

        GameManager.instance.menuManager.HideOverlays();

        SpeciesObject parentSpeciesA = null;
        SpeciesObject parentSpeciesB = null;
        // Both species are redrawn until both are non-null and their ids differ.
        while(parentSpeciesA == null || parentSpeciesB == null) {
            parentSpeciesA = gameMode.speciesManager.GetRandom();
            parentSpeciesB = gameMode.speciesManager.GetRandom();
            if(parentSpeciesA.id == parentSpeciesB.id) {
                parentSpeciesB = null;
            }
        }
        BreedAction breedAction = new BreedAction();
        breedAction.AddParent(parentSpeciesA.GetRandomHighScoringBotController());
        breedAction.AddParent(parentSpeciesB.GetRandomHighScoringBotController());
        // Both parents are added before Populate, and the panel receives the populated action.
        breedAction.Populate();
        GameManager.instance.menuManager.botBreedingPanel.gameObject.SetActive(true);
        GameManager.instance.menuManager.botBreedingPanel.Show(breedAction);

    }

    private void SpeciesStatsShowButtonClickEvent() {

        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.trainingRoomBasicStatsPanel.Show();
    }


    private void TrainingRoomSettingsButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.trainingRoomSettingsPanel.Show();
    }
    private void TrainingRoomResultsButtonEvent() {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.trainingRoomResultsPanel.Show();
    }

    /// <summary>
    /// Menus are hidden before DestroyEverything and Pause, and the main menu is activated last,
    /// after teardown.
    /// </summary>
    private void ExitButtonClickEvent() {
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.DestroyEverything();
        GameManager.instance.Pause();
        GameManager.instance.menuManager.mainMenuPanel.gameObject.SetActive(true);
    }

    private void FitnessManagerSettingsButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.fitnessManagerConfigPanel.Show();
    }
    private void BrainMakerSettingsButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.brainMakerPanel.Show();
    }
    private void DisplaySettingsButton() {
        GameManager.instance.menuManager.HideOverlays();
        // Passes null to the display-settings panel's Show.
        GameManager.instance.menuManager.displaySettingsPanel.Show(null);
    }

}
