/*
 * Edits the advanced fitness settings held in the training room's fitnessManagerConfigData. Show
 * copies each setting into its input field, toggle or sort-mode dropdown. The update button parses
 * them back into the same object, saves the training room, hands that object to the current game
 * mode and returns to the main fitness config panel. The default button swaps in a fresh config
 * object and shows it again, while the close button only hides the panel without writing anything
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ricimi;

public class FitnessManagerConfigAdvancedPanel : MonoBehaviour
{
    public BasicButton closeButton;
    public BasicButton setToDefaultButton;
    public FancyInputField bonusSpawnCountPerGenerationInputField;
    public FancyInputField maxTopFittestSorageCountPerGenerationInputField;
    public FancyInputField speciesMaxGenerationsSinceLastImprovmentField;
    public FancyInputField speciesMaxTurnsToOptimizeBeforeSubjectToExtinctionField;
    public FancyInputField minSpeciesCountInputField;
    public FancyInputField maxTopFittestSpeciesSorageCountPerGenerationInputField;
    public FancyInputField medianScoreRoundToInputField;
    public FancyInputField minSpeciesSpawnAllowenceInputField;
    public FancyInputField initialMaxLifeExpectancyInputField;
    public Dropdown globalSpeciesSortModeDropdown;
    public Toggle randomizeSpawnPositionToggle;
    public Toggle forceNewFitnessSortingBlockEachGenerationToggle;
    public Toggle spawnSpeciesWeightByScoreToggle;
    public BasicButton updateButton;

    void Start()
    {
        setToDefaultButton.onClicked.AddListener(SetToDefaultButtonClickEvent);
        closeButton.onClicked.AddListener(CloseButtonClickEvent);
        updateButton.onClicked.AddListener(UpdateButtonClickEvent);
        // Sort-mode options are matched by their text, both when a stored mode is shown and when
        // the chosen one is written back, so these strings are the values kept in
        // globalSpeciesSortMode.
        globalSpeciesSortModeDropdown.options.Add(new Dropdown.OptionData("MEAN"));
        globalSpeciesSortModeDropdown.options.Add(new Dropdown.OptionData("MAX"));
        globalSpeciesSortModeDropdown.options.Add(new Dropdown.OptionData("MEDIAN"));
        globalSpeciesSortModeDropdown.options.Add(new Dropdown.OptionData("MIN"));
        // If Show ran before Start, its RefreshDropdownState found no options to match; this call
        // selects the stored mode once the options exist.
        RefreshDropdownState();
    }

    public void Show()
    {
        GameManager.instance.menuManager.HideOverlays();
        gameObject.SetActive(true);
        // A missing rules list is replaced by an empty one, as the main config panel also does
        // before it lists rules.
        if (GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules == null)
            GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules = new List<FitnessManagerConfigData.BotFitnessRuleData>();
        minSpeciesSpawnAllowenceInputField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.minSpeciesSpawnAllowence.ToString();
        forceNewFitnessSortingBlockEachGenerationToggle.isOn = GameManager.instance.trainingRoomData.fitnessManagerConfigData.forceNewFitnessSortingBlockEachGeneration;
        bonusSpawnCountPerGenerationInputField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.bonusSpawnCountPerGeneration.ToString();
        maxTopFittestSorageCountPerGenerationInputField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.maxTopFittestSorageCountPerGeneration.ToString();
        speciesMaxGenerationsSinceLastImprovmentField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxGenerationsSinceLastImprovment.ToString();
        speciesMaxTurnsToOptimizeBeforeSubjectToExtinctionField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxTurnsToOptimizeBeforeSubjectToExtinction.ToString();
        minSpeciesCountInputField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.minSpeciesCount.ToString();
        maxTopFittestSpeciesSorageCountPerGenerationInputField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.maxTopFittestSpeciesSorageCountPerGeneration.ToString();
        randomizeSpawnPositionToggle.isOn = GameManager.instance.trainingRoomData.fitnessManagerConfigData.randomizeSpawnPosition;
        spawnSpeciesWeightByScoreToggle.isOn = GameManager.instance.trainingRoomData.fitnessManagerConfigData.spawnSpeciesWeightByScore;
        medianScoreRoundToInputField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.medianScoreRoundTo.ToString();
        initialMaxLifeExpectancyInputField.text = GameManager.instance.trainingRoomData.fitnessManagerConfigData.initialMaxLifeExpectancy.ToString();
        RefreshDropdownState();
    }

    private void RefreshDropdownState()
    {
        // Returns without touching the dropdown when no training room or config is loaded.
        if (GameManager.instance.trainingRoomData == null || GameManager.instance.trainingRoomData.fitnessManagerConfigData == null)
            return;

        // Every option is compared, so if several share the stored text the last one wins; with no
        // match the dropdown keeps its previous index.
        for (int i = 0; i < globalSpeciesSortModeDropdown.options.Count; i++)
        {
            var sortModeOption = globalSpeciesSortModeDropdown.options[i];
            if (sortModeOption.text == GameManager.instance.trainingRoomData.fitnessManagerConfigData.globalSpeciesSortMode)
            {
                globalSpeciesSortModeDropdown.value = i;
            }
        }
        // RefreshShownValue updates the caption to the option at the new index.
        globalSpeciesSortModeDropdown.RefreshShownValue();
    }

    void Update()
    {
    }

    protected void SetToDefaultButtonClickEvent()
    {
        // Swaps in a new default config object and shows it in the fields. It is not saved, and
        // the game mode keeps its old config object, until the update button runs.
        GameManager.instance.trainingRoomData.fitnessManagerConfigData = new FitnessManagerConfigData();
        this.Show();
    }

    protected void UpdateButtonClickEvent()
    {
        // Each value is written straight into the live config object. If a later int.Parse throws
        // a FormatException on non-numeric text, the fields before it are already changed in
        // memory, while Save and the game-mode handoff below are skipped.
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.forceNewFitnessSortingBlockEachGeneration = forceNewFitnessSortingBlockEachGenerationToggle.isOn;
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.bonusSpawnCountPerGeneration = int.Parse(bonusSpawnCountPerGenerationInputField.text);
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.maxTopFittestSorageCountPerGeneration = int.Parse(maxTopFittestSorageCountPerGenerationInputField.text);
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxGenerationsSinceLastImprovment = int.Parse(speciesMaxGenerationsSinceLastImprovmentField.text);
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxTurnsToOptimizeBeforeSubjectToExtinction = int.Parse(speciesMaxTurnsToOptimizeBeforeSubjectToExtinctionField.text);
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.minSpeciesCount = int.Parse(minSpeciesCountInputField.text);
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.maxTopFittestSpeciesSorageCountPerGeneration = int.Parse(maxTopFittestSpeciesSorageCountPerGenerationInputField.text);
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.randomizeSpawnPosition = randomizeSpawnPositionToggle.isOn;
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.spawnSpeciesWeightByScore = spawnSpeciesWeightByScoreToggle.isOn;
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.medianScoreRoundTo = int.Parse(medianScoreRoundToInputField.text);
        // The stored sort mode is the selected option's text, e.g. "MEDIAN" for index 2 when only
        // the four options from Start exist.
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.globalSpeciesSortMode = globalSpeciesSortModeDropdown.options[globalSpeciesSortModeDropdown.value].text;
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.initialMaxLifeExpectancy = int.Parse(initialMaxLifeExpectancyInputField.text);
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.minSpeciesSpawnAllowence = int.Parse(minSpeciesSpawnAllowenceInputField.text);
        GameManager.instance.trainingRoomData.Save();
        // The cast throws InvalidCastException if the current game mode does not implement
        // IGameModeWithFitnessConfig.
        var gameMode = (IGameModeWithFitnessConfig)GameManager.instance.gameMode;
        // The game mode receives the same config object this panel edited, so later edits through
        // that object reach it as well.
        gameMode.fitnessManagerConfigData = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.fitnessManagerConfigPanel.Show();
    }

    protected void CloseButtonClickEvent()
    {
        // Closing only deactivates the panel; field edits that were not applied with the update
        // button are overwritten the next time Show refills the fields.
        gameObject.SetActive(false);
    }
}
