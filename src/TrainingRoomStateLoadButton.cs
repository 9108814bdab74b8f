using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TrainingRoomStateLoadButton : MonoBehaviour
{
    protected string filePath;

    // Invokable UnityEvents are classes that derive from UnityEventBase 
    public TrainingRoomStateSelectEvent onTrainingRoomSelected = new TrainingRoomStateSelectEvent();


    public void Setup(string _filePath, TrainingRoomStateManagmentPanel _trainingRoomStateManagmentPanel) {
        this.filePath = _filePath;
        var label = this.GetComponentInChildren<Text>();
        label.text = this.filePath;
    }

    // Start is called before the first frame update
    void Start()
    {
        Button button = this.GetComponent<Button>();
        button.onClick.AddListener(SaveStateSelectedClickEvent);
    }

    void SaveStateSelectedClickEvent() {
        this.onTrainingRoomSelected.Invoke(this.filePath);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    [System.Serializable]
    public class TrainingRoomStateSelectEvent : UnityEvent<string> { }
}
