using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TrainingRoomSingleButton : MonoBehaviour
{
    public TrainingRoomListPanel trainingRoomListPanel;
    public Text text;
    public ChaosTrainerData.TrainingRoomBasicData trainingRoomBasicData;
    public Ricimi.BasicButton trainingRoomSingleButton;


    // Invokable UnityEvents are classes that derive from UnityEventBase 
    public TrainingRoomSelectEvent onTrainingRoomSelected = new TrainingRoomSelectEvent();

    // Start is called before the first frame update
    void Start()
    {
        trainingRoomSingleButton.onClicked.AddListener(TrainingRoomSingleButtonClickEvent);
    }


    public void TrainingRoomSingleButtonClickEvent()
    {
        onTrainingRoomSelected.Invoke(trainingRoomBasicData, this);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Setup(ChaosTrainerData.TrainingRoomBasicData _trainingRoomDataBasic, TrainingRoomListPanel _trainingRoomListPanel)
    {
        this.trainingRoomBasicData = _trainingRoomDataBasic;
        text.text = this.trainingRoomBasicData.name;
        this.trainingRoomListPanel = _trainingRoomListPanel;
    }

    // You need to extend UnityEvent class to support parameters at runtime
    [System.Serializable]
    public class TrainingRoomSelectEvent : UnityEvent<ChaosTrainerData.TrainingRoomBasicData, TrainingRoomSingleButton> { }
}
