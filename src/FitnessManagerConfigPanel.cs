/*
 * Lists the training room's bot fitness rules as buttons in a scroll view and routes to the
 * related panels. Show makes sure the rule list exists and rebuilds the buttons from it. Each
 * button's select event opens the rule edit panel for that rule, the new-rule button adds a
 * default rule and opens it for editing, and the advanced button opens the advanced settings
 * panel. The buttons are rebuilt from scratch each time rather than updated in place.
 */
using UnityEngine;
using System.Collections.Generic;
using Ricimi;

public class FitnessManagerConfigPanel : MonoBehaviour
{
    public BasicButton closeButton;
    public BasicButton newBotFitnessRuleButton;
    public BasicButton advancedButton;
    public Transform botFitnessRuleScrollViewContent;
    public GameObject botFitnessRuleButton;
    public List<FitnessRuleButton> botFitnessRuleButtons = new List<FitnessRuleButton>();

    void Start()
    {
        closeButton.onClicked.AddListener(CloseButtonClickEvent);
        newBotFitnessRuleButton.onClicked.AddListener(NewBotFitnessRuleButtonClickEvent);
        advancedButton.onClicked.AddListener(AdvancedButtonClickEvent);
    }

    public void Show()
    {
        GameManager.instance.menuManager.HideOverlays();
        // Camera zoom is switched off while this panel is shown.
        GameManager.instance.cameraManager.zoomingEnabled = false;
        gameObject.SetActive(true);
        // A missing rules list is replaced by an empty one so UpdateButtons can enumerate it.
        if (GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules == null)
            GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules = new List<FitnessManagerConfigData.BotFitnessRuleData>();

        UpdateButtons();
    }

    public void UpdateButtons()
    {
        // Clear existing buttons
        foreach (FitnessRuleButton botFitnessRuleButton in botFitnessRuleButtons)
        {
            // Unity objects that were already destroyed compare equal to null, so such stale
            // entries are skipped.
            if (botFitnessRuleButton != null)
            {
                // Destroy only takes effect at the end of the frame, so the button is deactivated
                // first to hide it at once.
                botFitnessRuleButton.gameObject.SetActive(false);
                Destroy(botFitnessRuleButton.gameObject);
                Destroy(botFitnessRuleButton);
            }
        }
        botFitnessRuleButtons.Clear();
        // Add new buttons
        foreach (FitnessManagerConfigData.BotFitnessRuleData botFitnessRule in GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules)
        {
            AddBotFitnessRuleButton(botFitnessRule);
        }
    }

    public void AddBotFitnessRuleButton(FitnessManagerConfigData.BotFitnessRuleData _botFitnessRule)
    {
        // The copy comes from the template object in botFitnessRuleButton. It is activated so it
        // shows even if the template is kept inactive, and it is parented with worldPositionStays
        // false so it keeps its local layout values instead of being moved to hold a world
        // position.
        GameObject button = Instantiate(botFitnessRuleButton);
        button.transform.SetParent(null);
        button.SetActive(true);
        button.transform.SetParent(botFitnessRuleScrollViewContent, false);
        // The template must carry a FitnessRuleButton component, or GetComponent returns null and
        // Setup throws.
        FitnessRuleButton fitnessRuleButton = button.GetComponent<FitnessRuleButton>();
        fitnessRuleButton.Setup(_botFitnessRule);
        fitnessRuleButton.onSelect.AddListener(BotFitnessRuleButtonSelectEvent);
        botFitnessRuleButtons.Add(fitnessRuleButton);
    }

    private void BotFitnessRuleButtonSelectEvent(FitnessManagerConfigData.BotFitnessRuleData botFitnessRule)
    {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.fitnessRuleEditPanel.Show(botFitnessRule);
    }

    private void NewBotFitnessRuleButtonClickEvent()
    {
        // A new rule starts as a TILE_ENTER rule filtered on the "Floor1" tile type, with
        // yMultipier -1, scoreEffect 1 and an empty entity type list.
        FitnessManagerConfigData.BotFitnessRuleData newBotFitnessRule = new FitnessManagerConfigData.BotFitnessRuleData
        {
            eventType = "TILE_ENTER",
            tileFilterData = new TileFilterData
            {
                tileTypes = new List<string> { "Floor1" }
            },
            yMultipier = -1,
            entityFilterData = new EntityFilterData
            {
                entityTypes = new List<string>()
            },
            scoreEffect = 1,
        };
        // The rule joins the list before the editor opens, so it stays in memory even if the
        // editor is closed without saving; it reaches disk only on the next Save.
        GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules.Add(newBotFitnessRule);
        // This not show, since it will shunt to edit panel
        UpdateButtons();
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.menuManager.fitnessRuleEditPanel.Show(newBotFitnessRule);
    }



    void Update()
    {

    }

    private void BotFitnessRuleEditFormSaveEvent(FitnessManagerConfigData.BotFitnessRuleData botFitnessRule)
    {
        // Hands the config to the game mode, saves it and rebuilds the buttons so a changed rule
        // name shows.
        var gameMode = (IGameModeWithFitnessConfig)GameManager.instance.gameMode;
        gameMode.fitnessManagerConfigData = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
        GameManager.instance.trainingRoomData.Save();
        UpdateButtons();
    }

    protected void BotFitnessRuleEditFormRemoveEvent(FitnessManagerConfigData.BotFitnessRuleData botFitnessRule)
    {
        // Removes the rule if present, saves, rebuilds the buttons and then hands the config to
        // the game mode, so the removed rule no longer shows or applies.
        if (GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules.Contains(botFitnessRule))
            GameManager.instance.trainingRoomData.fitnessManagerConfigData.botFitnessRules.Remove(botFitnessRule);
        GameManager.instance.trainingRoomData.Save();
        UpdateButtons();
        var gameMode = (IGameModeWithFitnessConfig)GameManager.instance.gameMode;
        gameMode.fitnessManagerConfigData = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
    }

    protected void CloseButtonClickEvent()
    {
        GameManager.instance.menuManager.HideOverlays();
    }

    protected void AdvancedButtonClickEvent()
    {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.fitnessManagerConfigAdvancedPanel.Show();
    }
}
