/*
 * Lists the saved training rooms as buttons and imports a room from a file path typed by the user.
 * Show destroys the previous buttons and builds one per entry in chaosTrainerData.trainingRooms,
 * routing each button's selection to SelectTrainingRoom. SelectTrainingRoom sets the room on
 * GameManager and opens the run panel. Import checks the path and file, loads the room and moves
 * its location into the local save folder. It then refuses name clashes, saves the room, registers
 * it and rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingRoomListPanel : MonoBehaviour
{
    public Ricimi.BasicButton closeButton;
    public Ricimi.BasicButton trainingRoomNewButton;
    public Button trainingRoomImportButton;
    public GameObject prefab;
    public Transform contentPanel;
    public Text infoText;
    public InputField fileLocInputField;
    public List<TrainingRoomSingleButton> trainingRoomSingleButtons = new List<TrainingRoomSingleButton>();

    void Start()
    {
        trainingRoomNewButton.onClicked.AddListener(TrainingRoomNewButtonClickEvent);
        trainingRoomImportButton.onClick.AddListener(TrainingRoomImportButtonClickEvent);
        closeButton.onClicked.AddListener(CloseButtonClickEvent);
    }

    void CloseButtonClickEvent() {
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.menuManager.mainMenuPanel.Show();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void TrainingRoomNewButtonClickEvent() {
        GameManager.instance.menuManager.ShowTrainingRoomEdit(null);
    }

    void TrainingRoomImportButtonClickEvent() {
        // Reset to white first so that a red error from an earlier attempt does not tint this
        // attempt's messages.
        infoText.color = Color.white;
        var fileLoc = fileLocInputField.text;
        // The checks run in order (empty path, missing file, failed parse, name clash), and each
        // one stops the import with a red message before anything is written.
        if (fileLoc.Length == 0)
        {
            infoText.text = "Failed to import file. Path is messed up";
            infoText.color = Color.red;
            return;
        }

        if (!System.IO.File.Exists(fileLoc))
        {
            infoText.text = "Failed to import file. File doesn't exist";
            infoText.color = Color.red;
            return;
        }


        var trainingRoomToBeImported = TrainingRoomData.LoadFromLocal(fileLoc, false);
        if (trainingRoomToBeImported == null)
        {
            infoText.text = "Failed to import file. JSON parse failed";
            infoText.color = Color.red;
            return;
        }

        // The save location is rebuilt from the room's name, so two imports with the same name map
        // to the same path and the Exists check catches the clash whatever the source path was.
        trainingRoomToBeImported.fileLoc = Application.persistentDataPath + "/save_data/" + trainingRoomToBeImported.name;
        if (GameManager.instance.chaosTrainerData.trainingRooms.Exists(room => room.fileLoc == trainingRoomToBeImported.fileLoc))
        {
            infoText.text = "Failed to import file. A room of that name exists";
            infoText.color = Color.red;
            return;
        }

        // The room file is written first; only then is a basic entry added to chaosTrainerData and
        // that index saved, followed by Show to add its button.
        trainingRoomToBeImported.Save();

        var trainingRoom = new ChaosTrainerData.TrainingRoomBasicData(trainingRoomToBeImported.name);
        trainingRoom.fileLoc = trainingRoomToBeImported.fileLoc;
        trainingRoom.name = trainingRoomToBeImported.name;

        GameManager.instance.chaosTrainerData.trainingRooms.Add(trainingRoom);
        GameManager.instance.chaosTrainerData.Save();

        infoText.text = "Successfully Imported: " + trainingRoomToBeImported.name;
        this.Show();
    }




    public void Show() { 
        this.gameObject.SetActive(true);

        // Null-checked because a Unity object that was already destroyed compares equal to null.
        foreach (TrainingRoomSingleButton trainingRoomSingleButton in trainingRoomSingleButtons) {
            if (trainingRoomSingleButton != null) {
                Destroy(trainingRoomSingleButton.gameObject);
                Destroy(trainingRoomSingleButton);
            }
        }
        trainingRoomSingleButtons.Clear();


        for (int i = 0; i < GameManager.instance.chaosTrainerData.trainingRooms.Count; i++)
        {
            GameObject buttonObject = Instantiate(prefab);
            // The parent is set with worldPositionStays false so the new button keeps its
            // prefab-local layout under the content panel.
            buttonObject.transform.SetParent(null);
            buttonObject.SetActive(true);
            buttonObject.transform.SetParent(contentPanel, false);

            TrainingRoomSingleButton trainingRoomSingleButton = buttonObject.GetComponent<TrainingRoomSingleButton>();
            trainingRoomSingleButton.Setup(GameManager.instance.chaosTrainerData.trainingRooms[i], this);
            trainingRoomSingleButtons.Add(trainingRoomSingleButton);
            trainingRoomSingleButton.onTrainingRoomSelected.AddListener(SelectTrainingRoom);
        }
    }


    public void SelectTrainingRoom(ChaosTrainerData.TrainingRoomBasicData trainingRoomBasicData, TrainingRoomSingleButton trainingRoomSingleButton) {
        GameManager.instance.SetTrainingRoom(trainingRoomBasicData);
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.menuManager.trainingRoomRunPanel.Show();
    }
}
