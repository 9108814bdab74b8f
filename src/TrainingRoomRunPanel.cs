/*
 * Menu for the selected training room that switches GameManager between training, editing and
 * challenge modes. Show displays the room's name, so GameManager.instance.trainingRoomData must be
 * set before it is called, as SelectTrainingRoom does.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingRoomRunPanel : MonoBehaviour
{
    public Ricimi.BasicButton challengeButton;
    public Ricimi.BasicButton editButton;
    public Ricimi.BasicButton trainButton;
    public Ricimi.BasicButton train2Button;
    public Ricimi.BasicButton backButton;

    
    public Text trainingRoomNameText;


    // Start is called before the first frame update
    void Start()
    {
        challengeButton.onClicked.AddListener(ChallengeButtonClickEvent);
        editButton.onClicked.AddListener(EditButtonClickEvent);
        trainButton.onClicked.AddListener(TrainButtonClickEvent);
        // Both train buttons share one handler and start the same training mode.
        train2Button.onClicked.AddListener(TrainButtonClickEvent);
        backButton.onClicked.AddListener(BackButtonClickEvent);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void BackButtonClickEvent() {
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.menuManager.trainingRoomListPanel.Show();
        return;
    }

    void TrainButtonClickEvent()
    {
        // A new mode instance is created on each click; training also calls Resume, while edit
        // does not.
        GameManager.instance.SetGameMode(new TrainBasicGameMode());
        GameManager.instance.Resume();
    }
    
    void EditButtonClickEvent() {
        GameManager.instance.SetGameMode(new EditTrainingRoomBasicGameMode());
    }

    void ChallengeButtonClickEvent() {
        // Menus are hidden before the challenge mode is set and its run panel shown.
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.SetGameMode(new ChallengeBasicGameMode());
        GameManager.instance.menuManager.challengeRunPanel.Show();
    }


    public void Show() { 
        this.gameObject.SetActive(true);

        trainingRoomNameText.text = GameManager.instance.trainingRoomData.name;
    }
}
