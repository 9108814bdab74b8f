/*
 * Shows details of one species in an overlay panel, and lets the user open the bot detail panel
 * for any of its bots. Show stores the species, resets the view to BASIC, fills the bot list and
 * turns on the panel. After that, Update rebuilds the info text every frame from the species' live
 * fields in whichever display mode is set. The species manager is looked up lazily by Init, which
 * both Start and Show call, so whichever runs first resolves it.
 */
using UnityEngine;
using UnityEngine.UI;
using Ricimi;

public class SpeciesDetailPanel : MonoBehaviour
{
    /// <summary>
    /// String constants for the two values displayMode can hold; Update switches on them, and any
    /// other value leaves infoText unchanged.
    /// </summary>
    public class DisplayMode {
        public const string BASIC = "BASIC";
        public const string EVOLVE_RATES = "EVOLVE_RATES";
    }

    /// <summary>
    /// Species whose data Update renders; while it is null, Update does nothing.
    /// </summary>
    public SpeciesObject selectedSpeciesObject;

    public SpeciesManager speciesManager;

    public BasicButton closeButton;
    public BasicButton evolveRateButton;
    public BasicButton viewFirstBotControllerButton;

    public Text speciesNameText;
    public Text specieAgeText;

    public Text infoText;

    public bool refreshBotsOnUpdate = false;

    /// <summary>
    /// Set to EVOLVE_RATES by the evolve-rate button and reset to BASIC on every Show.
    /// </summary>
    public string displayMode = DisplayMode.BASIC;

    public BotListScrollView botListScrollView;

    /// <summary>
    /// Resolves speciesManager from the current game mode once. It returns early if the manager is
    /// already set or no game mode exists yet. The cast throws InvalidCastException if the active
    /// mode is not a TrainBasicGameMode.
    /// </summary>
    private void Init() {
        if (speciesManager != null) {
            return;
        }

        if(GameManager.instance.gameMode == null) {
            return;
        }

        TrainBasicGameMode trainBasicGameMode = (TrainBasicGameMode)GameManager.instance.gameMode;
        speciesManager = trainBasicGameMode.speciesManager;

    }
    // Start is called before the first frame update
    private void Start() {
        // Init runs before the extinct-event registration because that call dereferences
        // speciesManager.
        Init();
        closeButton.onClicked.AddListener(CloseButtonClickEvent);
        speciesManager.OnSpeciesExtinct(this.SpeciesExtinctEvent);

        evolveRateButton.onClicked.AddListener(this.EvolveRateButtonClickEvent);
        // Set before any Setup call, because Show feeds this list view.
        botListScrollView.destroyOnDeath = false;
        botListScrollView.onSelectBotController.AddListener(this.SelectBotControllerEvent);
        viewFirstBotControllerButton.onClicked.AddListener(this.ViewFirstBotControllerButtonClickEvent);
    }
    private void EvolveRateButtonClickEvent() {
        displayMode= DisplayMode.EVOLVE_RATES;
    }

    // Update is called once per frame
    private void Update() {
        
        // The panel may be active before Show has assigned a species, so rendering is skipped
        // until one exists.
        if(selectedSpeciesObject == null) {
            return;
        }

        specieAgeText.text = "Species Age:" + selectedSpeciesObject.speciesAge;

        // The info text is rebuilt from empty each frame, so changes in the species show up
        // without any explicit refresh.
        switch (displayMode) {
            case DisplayMode.BASIC:
                infoText.text = string.Empty;
                infoText.text += "Gen since last improvment: " + selectedSpeciesObject.generationsSinceLastImprovment + "\n";
                infoText.text += "Organisim Count: " + selectedSpeciesObject.organisims.Count + "\n";
                // Score lines are only written once a score result exists.
                if (selectedSpeciesObject.lastScoreResult != null) {
                    // Each score line shows the value after culling, then the value before
                    // culling, separated by " | ".
                    infoText.text += "Last MeanAll Score: " + selectedSpeciesObject.lastScoreResult.mean + " | " + selectedSpeciesObject.lastScoreResult.preCull_mean + "\n";
                    infoText.text += "Last Median Score: " + selectedSpeciesObject.lastScoreResult.median + " | " + selectedSpeciesObject.lastScoreResult.preCull_median + "\n";
                    infoText.text += "Last Max Score: " + selectedSpeciesObject.lastScoreResult.max + " | " + selectedSpeciesObject.lastScoreResult.preCull_max + "\n";
                    infoText.text += "Last Min Score: " + selectedSpeciesObject.lastScoreResult.min + " | " + selectedSpeciesObject.lastScoreResult.preCull_min + "\n";
                }
                infoText.text += "Curr Sortable Score: " + selectedSpeciesObject.currentHighSortableScore + "\n";
                infoText.text += "-------------------\n";
                infoText.text += "Spawn Position: "+ selectedSpeciesObject.spawnPosition + "\n";
                infoText.text += "Spawn Count This Gen: " + selectedSpeciesObject.spawnCountThisGen + "\n";

                // Lists every stored score block as "botId - score", in the order of the stored
                // stats list.
                infoText.text += "Member Count: " + selectedSpeciesObject.fitnessSortingBlock.storedStats.Count + "\n";
                foreach (FitnessSortingBlock.ScoreBlock scoreBlock_i in selectedSpeciesObject.fitnessSortingBlock.storedStats) {
                    BotController botController_i = scoreBlock_i.botController;
                    infoText.text += botController_i.id + " - " + scoreBlock_i.score + "\n";
                }
                break;
            case DisplayMode.EVOLVE_RATES:
                infoText.text = string.Empty;
                infoText.text += "trendingDir: " + selectedSpeciesObject.trendingDir +"\n";
                infoText.text += "trendingDuration: " + selectedSpeciesObject.trendingDuration + "\n";
                infoText.text += "-----------------------------------------------------\n";
                // Mutation-rate view; it reads the species' brainMakerMutationRateData and the
                // trending and failure fields without changing them.
                infoText.text += "adjustNeuronDepRate: " + selectedSpeciesObject.brainMakerMutationRateData.adjustNeuronDepRate + "\n";
                infoText.text += "setNewNeuronDepWeightRate: " + selectedSpeciesObject.brainMakerMutationRateData.setNewNeuronDepWeightRate + "\n";
                infoText.text += "adjustBiasNeuronRate: " + selectedSpeciesObject.brainMakerMutationRateData.adjustBiasNeuronRate + "\n";
                infoText.text += "-----------------------------------------------------\n";
                infoText.text += "addNewNeuronChance: " + selectedSpeciesObject.brainMakerMutationRateData.addNewNeuronChance + "\n";
                infoText.text += "addNewNeuronDepChance: " + selectedSpeciesObject.brainMakerMutationRateData.addNewNeuronDepChance + "\n";
                infoText.text += "adjustBiasNeuronChance: " + selectedSpeciesObject.brainMakerMutationRateData.adjustBiasNeuronChance + "\n";
                infoText.text += "BREED_ACTION_interSpecies: " + selectedSpeciesObject.brainMakerMutationRateData.BREED_ACTION_interSpecies + "\n";
                infoText.text += "EVOLVE_ACTION_breedChance: " + selectedSpeciesObject.brainMakerMutationRateData.EVOLVE_ACTION_breedChance + "\n";
                infoText.text += "EVOLVE_ACTION_mutateChance: " + selectedSpeciesObject.brainMakerMutationRateData.EVOLVE_ACTION_mutateChance + "\n";
                infoText.text += "setNewNeuronDepWeightChance: " + selectedSpeciesObject.brainMakerMutationRateData.setNewNeuronDepWeightChance + "\n";
                infoText.text += "toggleNeuronDepEnabledChance: " + selectedSpeciesObject.brainMakerMutationRateData.toggleNeuronDepEnabledChance + "\n";
                infoText.text += "--------------------------------------------------------\n";
                infoText.text += "failedToEvolveRate: " + selectedSpeciesObject.failedToEvolveRate + "\n";
                break;
        }


    }
    private void CloseButtonClickEvent() {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Hides the other overlays before showing the bot panel, so only the bot panel stays visible.
    /// </summary>
    private void ViewFirstBotControllerButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.botDetailPanel.Show(selectedSpeciesObject.firstBotController);
    }
    /// <summary>
    /// Handler for a row click in the bot list; the row button argument is not used.
    /// </summary>
    private void SelectBotControllerEvent(BotController botController, BotSingleButton botSingleButton) {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.botDetailPanel.Show(botController);
    }
    public void SpeciesExtinctEvent() {
    }
    /// <summary>
    /// Shows the panel again for the species that is already selected.
    /// </summary>
    public void Show() {
        Show(selectedSpeciesObject);
    }
    public void Show(SpeciesObject speciesObject) {
        gameObject.SetActive(true);
        // Init runs here as well, because Show can be called before Start has run.
        Init();
        // Each opening starts in the BASIC view, whatever mode was last used.
        displayMode=DisplayMode.BASIC;
        GameManager.instance.inputManager.IgnoreKeyboardInput();

        selectedSpeciesObject = speciesObject;

        
        selectedSpeciesObject = speciesObject;
        speciesNameText.text = speciesObject.id;
        // The list is filled from the species' fitness sorting block, so it holds the same bots as
        // the Member Count section of the BASIC text.
        botListScrollView.Setup(selectedSpeciesObject.fitnessSortingBlock.GetBotControllers());
    }
}
