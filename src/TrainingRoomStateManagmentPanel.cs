/*
 * Lists the current training room's save states as buttons and loads the chosen one into the
 * running training game mode. Show fetches the game mode again, destroys the old buttons and
 * creates one button per path from GetSaveStates. Clicking a button loads that file and hides the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingRoomStateManagmentPanel : MonoBehaviour
{
    public TrainBasicGameMode gameMode = null;
    public List<TrainingRoomStateLoadButton> saveStateButtons = new List<TrainingRoomStateLoadButton>();
    public InputField saveNameInputField;
    public GameObject buttonPrefab;
    public Transform contentPanel;
    public Button closeButton;

    // Start is called before the first frame update
    void Start()
    {
        this.closeButton.onClick.AddListener(CloseButtonClickEvent);
    }


    /// <summary>
    ///   <para>Show all the save states for this training room</para>
    /// </summary>
    public void Show()
    {
        this.gameMode = GameManager.instance.gameMode as TrainBasicGameMode;

        foreach (TrainingRoomStateLoadButton savStateButton in saveStateButtons)
        {
            if (savStateButton != null)
            {
                // Deactivated first because Destroy takes effect at the end of the frame, so the
                // old button disappears at once instead of showing beside the new ones.
                savStateButton.gameObject.SetActive(false);
                Destroy(savStateButton.gameObject);
            }
        }
        this.saveStateButtons.Clear();

        List<string> saveStates = GameManager.instance.trainingRoomData.GetSaveStates();

        foreach (string filePath in saveStates)
        {
            GameObject buttonObject = Instantiate(this.buttonPrefab);
            buttonObject.transform.SetParent(null);
            buttonObject.SetActive(true);
            buttonObject.transform.SetParent(contentPanel, false);

            TrainingRoomStateLoadButton loadButton = buttonObject.GetComponent<TrainingRoomStateLoadButton>();
            loadButton.Setup(filePath, this);
            loadButton.onTrainingRoomSelected.AddListener(SaveStateSelectedClickEvent);
            this.saveStateButtons.Add(loadButton);
        }


    }

    // Update is called once per frame
    void Update()
    {

    }

    void SaveStateSelectedClickEvent(string filePath)
    {
        // The paths from GetSaveStates are joined onto saveStateDir with a slash, so they are
        // treated as names relative to that folder.
        TrainBasicGameModeSaveStateData saveState = TrainBasicGameModeSaveStateData.LoadFromLocal(GameManager.instance.trainingRoomData.saveStateDir + "/" + filePath);
        // Loads into the game mode cached by the last Show call.
        this.gameMode.LoadStateData(saveState);

        this.gameObject.SetActive(false);

    }

    void CloseButtonClickEvent()
    {
        this.gameObject.SetActive(false);
    }
}
