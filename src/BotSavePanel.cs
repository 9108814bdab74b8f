/*
 * Saves a bot controller under a name the user picks: Show fills the name field with the
 * controller's id and tells the input manager to ignore keyboard input, and the save button writes
 * the controller's data under the entered name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Ricimi;
using UnityEngine.UI;

public class BotSavePanel : MonoBehaviour {
    public FancyInputField botNameInputField;
    public BotController botController;
    public BasicButton closeButton;
    public BasicButton saveButton;
    public Text infoText;
    private void Start() {
        this.saveButton.onClicked.AddListener(new UnityAction(this.SaveButtonClickEvent));
        this.closeButton.onClicked.AddListener(new UnityAction(this.CloseButtonClickEvent));
    }
    public void Show(BotController _botController) {
        GameManager.instance.inputManager.IgnoreKeyboardInput();
        infoText.text = string.Empty;
        botController = _botController;
        gameObject.SetActive(true);
        botNameInputField.text = botController.id;
    }
    private void SaveButtonClickEvent() {
        try {
            // Only the data copy gets the new id; the controller keeps its own. Any exception ends
            // up in the info text rather than propagating.
            BotControllerData data = botController.ToData();
            data.id = botNameInputField.text;
            data.Save();
            infoText.text = "Saved to: " + data.fileLoc;
        } catch (Exception e) {
            infoText.text = "Error: " + e.Message;
        }
    }
    private void CloseButtonClickEvent() {
        gameObject.SetActive(false);
    }
}
