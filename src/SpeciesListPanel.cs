/*
 * Lists all species, or a given subset, sorted by score, and is the entry point for species detail
 * and bot import. Show fills the scroll view, and picking a row hands the species to the detail
 * panel and hides this panel. Import goes to the saved-bot panel with a handler registered for a
 * single use. The chosen bot then seeds a new species, which is added to the species manager and
 * appended to the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ricimi;

public class SpeciesListPanel : MonoBehaviour
{


    public SpeciesManager speciesManager;

    public BasicButton closeButton;
    public BasicButton importButton;

    public Text botCountText;

    public SpeciesListSelectScrollView speciesListSelectScrollView;

    /// <summary>
    /// Looks up speciesManager from the current game mode the first time; it does nothing if the
    /// manager is already set or no game mode exists.
    /// </summary>
    private void Init() {
        if (speciesManager != null) {
            return;
        }

        if (GameManager.instance.gameMode == null) {
            return;
        }

        TrainBasicGameMode trainBasicGameMode = (TrainBasicGameMode)GameManager.instance.gameMode;
        speciesManager = trainBasicGameMode.speciesManager;
    }
    // Start is called before the first frame update
    void Start() {
        Init();
        closeButton.onClicked.AddListener(this.CloseButtonClickEvent);
        speciesListSelectScrollView.onSelectSpeciesObject.AddListener(this.SpeciesObjectSelectEvent);
        importButton.onClicked.AddListener(this.ImportButtonClickEvent);

        // Keyboard input is ignored and camera zoom is turned off while this panel is up.
        GameManager.instance.inputManager.IgnoreKeyboardInput();
        GameManager.instance.cameraManager.zoomingEnabled = false;
    }

    private void ImportButtonClickEvent() {
        GameManager.instance.menuManager.savedBotListPanel.Show();
        // Removing before adding keeps repeated import clicks from stacking duplicate handlers on
        // the saved-bot panel event.
        GameManager.instance.menuManager.savedBotListPanel.onSelectControllerBot.RemoveListener(this.SelectBotControllerEvent);
        GameManager.instance.menuManager.savedBotListPanel.onSelectControllerBot.AddListener(this.SelectBotControllerEvent);
        this.gameObject.SetActive(false);
    }
    private void SelectBotControllerEvent(BotController botController) {

        GameManager.instance.menuManager.savedBotListPanel.gameObject.SetActive(false);
        this.gameObject.SetActive(true);

        // The imported bot gets its biology set up, becomes the species' first bot, and is linked
        // back to the new species. The species id is "species_" followed by the bot id.
        SpeciesObject speciesObject = new SpeciesObject();
        botController.InitBotBiology();
        speciesObject.firstBotController = botController;
        speciesObject.Init("species_" + botController.id, speciesManager);
        botController.speciesObject = speciesObject;
        speciesManager.species.Add(speciesObject.id, speciesObject);
        // Appends a row for the new species without re-sorting the existing list.
        speciesListSelectScrollView.AddGameObject(speciesObject);

        // Unregisters itself so that a later pick in the saved-bot panel, made outside an import,
        // creates no species.
        GameManager.instance.menuManager.savedBotListPanel.onSelectControllerBot.RemoveListener(SelectBotControllerEvent);
    }
    private void CloseButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays();
    }
    private void SpeciesObjectSelectEvent(SpeciesObject speciesObject) {
        GameManager.instance.menuManager.speciesDetailPanel.Show(speciesObject);
        this.gameObject.SetActive(false);
    }


    public void Show() {
        Show(null);
    }
    public void Show(List<SpeciesObject> _speciesObjects) {
        gameObject.SetActive(true);
        Init();
        GameManager.instance.inputManager.IgnoreKeyboardInput();
        // A null list means "all species": it is copied from the manager's values.
        if (_speciesObjects == null) {
            _speciesObjects = speciesManager.species.Values.ToList();
        }
        botCountText.text = _speciesObjects.Count.ToString();

        // Sorts in place in descending order, because y is compared to x; a species scoring 50
        // comes before one scoring 20. A list the caller passes in is reordered.
        _speciesObjects.Sort(delegate (SpeciesObject x, SpeciesObject y) {
            return y.LastSortableScore().CompareTo(x.LastSortableScore());
        });

        speciesListSelectScrollView.Setup(_speciesObjects);
    }
}
