/*
 * A save dialog for the training-mode state. Show caches the game mode, ignores keyboard input,
 * and fills the name field with the current short date, with slashes replaced by hyphens. Save
 * writes the state under the typed name and reports where it went. Close restores keyboard input
 * and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Ricimi;

public class TrainingRoomBasicSavePanel : MonoBehaviour
{
    public FancyInputField saveNameInputField;
    public TrainBasicGameMode gameMode;
    public BasicButton closeButton;
    public BasicButton saveButton;
    public Text infoText;
    // Start is called before the first frame update
    void Start(){
        saveButton.onClicked.AddListener(this.SaveButtonClickEvent);
        closeButton.onClicked.AddListener(this.CloseButtonClickEvent);

    }

    public void Show() {
        GameManager.instance.inputManager.IgnoreKeyboardInput();
        // The game mode is cached only here, so Save relies on Show having run first.
        gameMode = (TrainBasicGameMode)GameManager.instance.gameMode;
        gameObject.SetActive(true);
        saveNameInputField.text = System.DateTime.Now.ToShortDateString().Replace("/", "-");
    }

    // Update is called once per frame
    void Update(){

    }

    private void SaveButtonClickEvent() {
        try {
            TrainBasicGameModeSaveStateData result = gameMode.SaveStateData(saveNameInputField.text);
            infoText.text="Saved: "+ result.fileLoc;
        }
        catch (System.Exception err) {
            // The error message is shown in the panel, and the exception is then rethrown so it
            // still reaches the caller.
            infoText.text="Error: " + err.Message;
            throw;
        }
    }
    private void CloseButtonClickEvent() {
        // Pairs with the IgnoreKeyboardInput call in Show.
        GameManager.instance.inputManager.ListenToKeyboardInput();
        gameObject.SetActive(false);
    }
}
