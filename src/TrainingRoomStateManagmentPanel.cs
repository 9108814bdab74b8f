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
                savStateButton.gameObject.SetActive(false);
                Destroy(savStateButton.gameObject);
            }
        }
        this.saveStateButtons.Clear();

        List<string> saveStates = GameManager.instance.trainingRoomData.GetSaveStates();

        foreach (string filePath in saveStates)
        {
            GameObject g = Instantiate(this.buttonPrefab);
            g.transform.SetParent(null);
            g.SetActive(true);
            g.transform.SetParent(contentPanel, false);

            TrainingRoomStateLoadButton b = g.GetComponent<TrainingRoomStateLoadButton>();
            b.Setup(filePath, this);
            b.onTrainingRoomSelected.AddListener(SaveStateSelectedClickEvent);
            this.saveStateButtons.Add(b);
        }


    }

    // Update is called once per frame
    void Update()
    {

    }

    void SaveStateSelectedClickEvent(string filePath)
    {
        TrainBasicGameModeSaveStateData saveState = TrainBasicGameModeSaveStateData.LoadFromLocal(GameManager.instance.trainingRoomData.saveStateDir + "/" + filePath);
        this.gameMode.LoadStateData(saveState);

        this.gameObject.SetActive(false);

    }

    void CloseButtonClickEvent()
    {
        this.gameObject.SetActive(false);
    }
}
