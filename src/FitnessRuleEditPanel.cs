/*
 * Edits one bot fitness rule in place. Show copies the rule's fields into the inputs and picks the
 * event-type and tile-bonus dropdown entries by their text. The event type then decides which of
 * the tile filter form, the entity filter form and the tile-bonus dropdown are shown. Saving
 * writes the inputs back into the same rule object held in the training room's rule list and saves
 * the training room, while removing takes the rule out of that list. Saving, removing and closing
 * all return to the fitness config panel.
 */
using UnityEngine;
using Ricimi;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

public class FitnessRuleEditPanel : MonoBehaviour
{
    [Serializable] public class BotFitnessRuleEditFormEvent : UnityEvent<FitnessManagerConfigData.BotFitnessRuleData> { }

    //
    // Public
    //

    public FitnessManagerConfigData.BotFitnessRuleData botFitnessRule;
    public Dropdown eventTypeDropdown;
    public FancyInputField nameText;
    public FancyInputField maxLifeExpectancyEffectInputField;
    public FancyInputField scoreEffectInputField;
    public FancyInputField yMultipierInputField;
    public FancyInputField maxSpawnCountEffectInputField;
    public TileFilterForm tileFilterForm;
    public EntityFilterForm entityFilterForm;
    public Dropdown tileBonusModeDropdown;
    public BasicButton saveRuleButton;
    public BasicButton removeRuleButton;
    public BasicButton closeButton;

    public BotFitnessRuleEditFormEvent onSave = new BotFitnessRuleEditFormEvent();
    public BotFitnessRuleEditFormEvent onRemove = new BotFitnessRuleEditFormEvent();

    void Start()
    {
        // Event types are stored on the rule as these option texts, and UpdateFilterForm switches
        // on the same strings, so an option added here without a matching case throws there.
        eventTypeDropdown.options.Add(new Dropdown.OptionData("TILE_ENTER"));
        eventTypeDropdown.options.Add(new Dropdown.OptionData("COLLECT"));
        eventTypeDropdown.options.Add(new Dropdown.OptionData("HEALTH_CHANGE"));
        eventTypeDropdown.options.Add(new Dropdown.OptionData("HAS_NOT_MOVED"));
        eventTypeDropdown.options.Add(new Dropdown.OptionData("SUPER_HACKY_FIX"));
        // Sad dupe
        tileBonusModeDropdown.options.Add(new Dropdown.OptionData("None"));
        // The tile bonus mode is also stored as the option text; "None" stands for a null mode on
        // the rule.
        tileBonusModeDropdown.options.Add(new Dropdown.OptionData(TileEnterFitnessRule.TileBonusModes.HAS_TOUCHED_BEFORE));
        tileBonusModeDropdown.options.Add(new Dropdown.OptionData(TileEnterFitnessRule.TileBonusModes.HAS_NOT_TOUCHED_BEFORE));
        tileBonusModeDropdown.options.Add(new Dropdown.OptionData("SUPER_HACKY_FIX"));
        saveRuleButton.onClicked.AddListener(SaveRuleButtonClickEvent);
        removeRuleButton.onClicked.AddListener(RemoveRuleButtonClickEvent);
        // The int passed by onValueChanged is ignored; UpdateFilterForm reads the dropdown's
        // current value instead.
        eventTypeDropdown.onValueChanged.AddListener(UpdateFilterForm);
        closeButton.onClicked.AddListener(CloseButtonClickEvent);
    }

    private void CloseButtonClickEvent()
    {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.fitnessManagerConfigPanel.Show();
    }

    public void Show(FitnessManagerConfigData.BotFitnessRuleData _botFitnessRule)
    {
        GameManager.instance.inputManager.IgnoreKeyboardInput();
        gameObject.SetActive(true);
        botFitnessRule = _botFitnessRule;
        nameText.text = botFitnessRule.name;
        tileFilterForm.tileFilterData = botFitnessRule.tileFilterData;
        entityFilterForm.entityFilterData = botFitnessRule.entityFilterData;
        maxLifeExpectancyEffectInputField.text = botFitnessRule.maxLifeExpectancyEffect.ToString();
        scoreEffectInputField.text = botFitnessRule.scoreEffect.ToString();
        yMultipierInputField.text = botFitnessRule.yMultipier.ToString();
        maxSpawnCountEffectInputField.text = botFitnessRule.maxSpawnCountEffect.ToString();
        // If no option matches the rule's event type, the dropdown keeps whatever index the
        // previous rule left.
        for (int i = 0; i < eventTypeDropdown.options.Count; i++)
        {
            var eventOption = eventTypeDropdown.options[i];
            if (eventOption.text == botFitnessRule.eventType)
            {
                eventTypeDropdown.value = i;
            }
        }
        var tileBonusModeToChoose = -1;
        for (int i = 0; i < tileBonusModeDropdown.options.Count; i++)
        {
            var tileBonusModeOption = tileBonusModeDropdown.options[i];
            // A null tileBonusMode matches the "None" option; if nothing matches, index 0 is
            // chosen, which is "None" when only the options from Start exist.
            if (botFitnessRule.tileBonusMode == tileBonusModeOption.text || (botFitnessRule.tileBonusMode == null && tileBonusModeOption.text == "None"))
            {
                tileBonusModeToChoose = i;
            }
        }
        if (tileBonusModeToChoose.Equals(-1))
        {
            tileBonusModeToChoose = 0;
        }
        tileBonusModeDropdown.value = tileBonusModeToChoose;
        // Setting the dropdown value fires onValueChanged only when the index changes, so this
        // call refreshes the visible forms even when two rules share an event type.
        UpdateFilterForm(-1);
    }

    public void UpdateFilterForm(int selectedIndex)
    {
        // Returns while the dropdown is still empty, as when Show runs before Start has added the
        // options.
        if (eventTypeDropdown.options.Count == 0)
            return;
        var selectedEventTypeDropdownText = eventTypeDropdown.options[eventTypeDropdown.value].text;
        tileFilterForm.gameObject.SetActive(false);
        entityFilterForm.gameObject.SetActive(false);
        tileBonusModeDropdown.gameObject.SetActive(false);
        // TILE_ENTER shows the tile filter form and the tile-bonus dropdown, COLLECT shows only
        // the entity filter form, and the other known types show neither form.
        switch (selectedEventTypeDropdownText)
        {
            case "TILE_ENTER":
                tileFilterForm.gameObject.SetActive(true);
                tileBonusModeDropdown.gameObject.SetActive(true);
                break;
            case "COLLECT":
                entityFilterForm.gameObject.SetActive(true);
                break;
            case "HAS_NOT_MOVED":
                break;
            case "HEALTH_CHANGE":
                break;
            case "SUPER_HACKY_FIX":
                break;
            default:
                throw new Exception("Invalid eventType in dropdown: " + selectedEventTypeDropdownText);
        }
    }

    private void SaveRuleButtonClickEvent()
    {
        // The rule is changed field by field, so a FormatException from a parse below leaves the
        // earlier fields changed in memory and skips Save.
        botFitnessRule.name = nameText.text;
        botFitnessRule.eventType = eventTypeDropdown.options[eventTypeDropdown.value].text;
        botFitnessRule.maxLifeExpectancyEffect = int.Parse(maxLifeExpectancyEffectInputField.text);
        botFitnessRule.scoreEffect = int.Parse(scoreEffectInputField.text);
        // float.Parse uses the current culture, so the decimal separator it accepts depends on the
        // system settings.
        botFitnessRule.yMultipier = float.Parse(yMultipierInputField.text);
        botFitnessRule.maxSpawnCountEffect = int.Parse(maxSpawnCountEffectInputField.text);
        botFitnessRule.tileBonusMode = tileBonusModeDropdown.options[tileBonusModeDropdown.value].text;

        if(botFitnessRule.tileBonusMode == "None") {
            botFitnessRule.tileBonusMode = null;
        }

        // Filter data is kept only for the form that UpdateFilterForm left active for the chosen
        // event type; a COLLECT rule, for example, is saved with tileFilterData null.
        if (tileFilterForm.isActiveAndEnabled)
        {
            botFitnessRule.tileFilterData = tileFilterForm.tileFilterData;
        }
        else
        {
            botFitnessRule.tileFilterData = null;
        }
        if (entityFilterForm.isActiveAndEnabled)
        {
            botFitnessRule.entityFilterData = entityFilterForm.entityFilterData;
        }
        else
        {
            botFitnessRule.entityFilterData = null;
        }

        // Saves the whole training room, then returns to the config panel, whose Show rebuilds the
        // buttons so a new name appears.
        GameManager.instance.trainingRoomData.Save();

        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.fitnessManagerConfigPanel.Show();
    }

    private void RemoveRuleButtonClickEvent()
    {
        // List.Remove does nothing if the rule is not in the list; the training room is saved
        // either way.
        if (GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules != null)
            GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules.Remove(botFitnessRule);
        GameManager.instance.trainingRoomData.Save();
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.fitnessManagerConfigPanel.Show();
    }
}
