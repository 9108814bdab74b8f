/*
 * Edits the training room's brain-maker settings. Show loads the shared config into toggles and
 * text fields, and the update button parses each field back, refreshes the mutation odds and saves
 * the training room data. Show must run before updating, because it is what loads
 * brainMakerConfigData.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrainMakerPanel : MonoBehaviour {
    /// <summary>
    /// Set by Show from the training room data; the update handler writes into it and assigns it
    /// back before saving.
    /// </summary>
    public BrainMakerConfigData brainMakerConfigData;
    public Button closeButton;
    public Button updateButton;
    public Toggle inputBasicMovmentToggle;
    public Toggle outbutBasicMovementToggle;
    public Toggle ioBasicNoiseToggle;
    public Toggle inputBasicVisionToggle;
    public Toggle inputBasicSelfAwearnessToggle;
    public Toggle lstmLogicEnabledToggle;
    public Toggle botTileMemoryActiveToggle;
    public Toggle useBinaryNeuronOutputToggle;
    public Toggle useBinaryNeuronInputToggle;
    public InputField backPropigationRateInputField;
    public InputField NEATStartNeuronDepCountInputField;
    public InputField NEATMutationsPerGenerationInputField;
    public InputField NEATMaxGenomeDiffBeforeNewSpeciesInputField;
    public InputField adjustNeuronDepWeightChanceInputField;
    public InputField addNewNeuronDepChanceInputField;
    public InputField setNewNeuronDepWeightChanceInputField;
    public InputField addNewNeuronChanceInputField;
    public InputField adjustBiasNeuronChanceInputField;
    public InputField toggleNeuronDepEnabledChanceInputField;
    public InputField EVOLVE_ACTION_breedChanceInputField;
    public InputField EVOLVE_ACTION_mutateChanceInputField;
    public InputField BREED_ACTION_interSpeciesInputField;
    public InputField accellerateMutationAsSpeciesGetsStaleRateInputField;
    /// <summary>
    /// Listeners are added once here, so opening the panel again through Show does not add more.
    /// </summary>
    private void Start() {
        closeButton.onClick.AddListener(CloseButtonClickEvent);
        updateButton.onClick.AddListener(UpdateButtonClickEvent);
    }
    public void Show() {
        // Other overlays are hidden before this panel opens.
        GameManager.instance.menuManager.HideOverlays();
        gameObject.SetActive(true);
        this.brainMakerConfigData = GameManager.instance.trainingRoomData.brainMakerConfigData;
        this.inputBasicMovmentToggle.isOn = this.brainMakerConfigData.inputBasicMovment;
        this.outbutBasicMovementToggle.isOn = this.brainMakerConfigData.outputBasicMovment;
        this.ioBasicNoiseToggle.isOn = this.brainMakerConfigData.ioBasicNoise;
        this.inputBasicVisionToggle.isOn = this.brainMakerConfigData.inputBasicVision;
        this.inputBasicSelfAwearnessToggle.isOn = this.brainMakerConfigData.inputBasicSelfAwearness;
        // Numbers use default ToString, so current-culture formatting applies, and are read back
        // with the matching Parse calls under the same culture.
        this.backPropigationRateInputField.text = this.brainMakerConfigData.backPropigationRate.ToString();
        this.lstmLogicEnabledToggle.isOn = this.brainMakerConfigData.lstmLogicEnabled;
        this.botTileMemoryActiveToggle.isOn = this.brainMakerConfigData.botTileMemoryActive;
        this.useBinaryNeuronOutputToggle.isOn = this.brainMakerConfigData.useBinaryNeuronOutput;
        this.useBinaryNeuronInputToggle.isOn = this.brainMakerConfigData.useBinaryNeuronInput;
        this.NEATStartNeuronDepCountInputField.text = this.brainMakerConfigData.NEATStartNeuronDepCount.ToString();
        this.NEATMutationsPerGenerationInputField.text = this.brainMakerConfigData.NEATMutationsPerGeneration.ToString();
        this.NEATMaxGenomeDiffBeforeNewSpeciesInputField.text = this.brainMakerConfigData.NEATMaxGenomeDiffBeforeNewSpecies.ToString();
        // Mutation chances live on the nested mutationRateData, while the stale-species rate sits
        // on the config itself.
        this.adjustNeuronDepWeightChanceInputField.text = this.brainMakerConfigData.mutationRateData.adjustNeuronDepWeightChance.ToString();
        this.addNewNeuronDepChanceInputField.text = this.brainMakerConfigData.mutationRateData.addNewNeuronDepChance.ToString();
        this.setNewNeuronDepWeightChanceInputField.text = this.brainMakerConfigData.mutationRateData.setNewNeuronDepWeightChance.ToString();
        this.addNewNeuronChanceInputField.text = this.brainMakerConfigData.mutationRateData.addNewNeuronChance.ToString();
        this.adjustBiasNeuronChanceInputField.text = this.brainMakerConfigData.mutationRateData.adjustBiasNeuronChance.ToString();
        this.toggleNeuronDepEnabledChanceInputField.text = this.brainMakerConfigData.mutationRateData.toggleNeuronDepEnabledChance.ToString();
        this.EVOLVE_ACTION_breedChanceInputField.text = this.brainMakerConfigData.mutationRateData.EVOLVE_ACTION_breedChance.ToString();
        this.EVOLVE_ACTION_mutateChanceInputField.text = this.brainMakerConfigData.mutationRateData.EVOLVE_ACTION_mutateChance.ToString();
        this.BREED_ACTION_interSpeciesInputField.text = this.brainMakerConfigData.mutationRateData.BREED_ACTION_interSpecies.ToString();
        this.accellerateMutationAsSpeciesGetsStaleRateInputField.text = this.brainMakerConfigData.accellerateMutationAsSpeciesGetsStaleRate.ToString();
    }
    private void UpdateButtonClickEvent() {
        // Fields are assigned in order, so if a Parse below throws on bad text, values already
        // assigned stay on brainMakerConfigData while RefreshOdds and Save are skipped.
        this.brainMakerConfigData.inputBasicMovment = this.inputBasicMovmentToggle.isOn;
        this.brainMakerConfigData.outputBasicMovment = this.outbutBasicMovementToggle.isOn;
        this.brainMakerConfigData.ioBasicNoise = this.ioBasicNoiseToggle.isOn;
        this.brainMakerConfigData.inputBasicVision = this.inputBasicVisionToggle.isOn;
        this.brainMakerConfigData.inputBasicSelfAwearness = this.inputBasicSelfAwearnessToggle.isOn;
        // Rate parses as decimal; dependency count, mutations per generation and the chance fields
        // as int; genome difference, inter-species breeding and stale rate as float. Text such as
        // "2.5" in an int field throws FormatException.
        this.brainMakerConfigData.backPropigationRate = decimal.Parse(this.backPropigationRateInputField.text);
        this.brainMakerConfigData.lstmLogicEnabled = this.lstmLogicEnabledToggle.isOn;
        this.brainMakerConfigData.botTileMemoryActive = this.botTileMemoryActiveToggle.isOn;
        this.brainMakerConfigData.useBinaryNeuronOutput = this.useBinaryNeuronOutputToggle.isOn;
        this.brainMakerConfigData.useBinaryNeuronInput = this.useBinaryNeuronInputToggle.isOn;
        this.brainMakerConfigData.NEATStartNeuronDepCount = int.Parse(this.NEATStartNeuronDepCountInputField.text);
        this.brainMakerConfigData.NEATMutationsPerGeneration = int.Parse(this.NEATMutationsPerGenerationInputField.text);
        this.brainMakerConfigData.NEATMaxGenomeDiffBeforeNewSpecies = float.Parse(this.NEATMaxGenomeDiffBeforeNewSpeciesInputField.text);
        this.brainMakerConfigData.mutationRateData.adjustNeuronDepWeightChance = int.Parse(this.adjustNeuronDepWeightChanceInputField.text);
        this.brainMakerConfigData.mutationRateData.addNewNeuronDepChance = int.Parse(this.addNewNeuronDepChanceInputField.text);
        this.brainMakerConfigData.mutationRateData.setNewNeuronDepWeightChance = int.Parse(this.setNewNeuronDepWeightChanceInputField.text);
        this.brainMakerConfigData.mutationRateData.addNewNeuronChance = int.Parse(this.addNewNeuronChanceInputField.text);
        this.brainMakerConfigData.mutationRateData.adjustBiasNeuronChance = int.Parse(this.adjustBiasNeuronChanceInputField.text);
        this.brainMakerConfigData.mutationRateData.toggleNeuronDepEnabledChance = int.Parse(this.toggleNeuronDepEnabledChanceInputField.text);
        this.brainMakerConfigData.mutationRateData.EVOLVE_ACTION_breedChance = int.Parse(this.EVOLVE_ACTION_breedChanceInputField.text);
        this.brainMakerConfigData.mutationRateData.EVOLVE_ACTION_mutateChance = int.Parse(this.EVOLVE_ACTION_mutateChanceInputField.text);
        this.brainMakerConfigData.mutationRateData.BREED_ACTION_interSpecies = float.Parse(this.BREED_ACTION_interSpeciesInputField.text);
        this.brainMakerConfigData.accellerateMutationAsSpeciesGetsStaleRate = float.Parse(this.accellerateMutationAsSpeciesGetsStaleRateInputField.text);
        // Called only after every mutation field is assigned, so it sees the full new set of
        // chances.
        this.brainMakerConfigData.mutationRateData.RefreshOdds();
        // Assigned back before Save so the saved training room data holds this config.
        GameManager.instance.trainingRoomData.brainMakerConfigData = this.brainMakerConfigData;
        GameManager.instance.trainingRoomData.Save();
    }
    private void CloseButtonClickEvent() {
        // Unsaved field edits are not kept: the next Show reloads every field from the config.
        gameObject.SetActive(false);
    }
}
