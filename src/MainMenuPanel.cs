/*
 * Runs the main menu: on Start it wires the training rooms button to hide all menus and open the
 * training room list, and it fills in the version label.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ricimi;

public class MainMenuPanel : MonoBehaviour {

    public Text versionText;
    public Button challengesButton;
	public BasicButton trainingRoomsButton;


	void Start(){
		trainingRoomsButton.onClicked.AddListener(BtnTrainingRoomsClick);

		versionText.text = "0.0.14";
	}
	
	void BtnChallengesClick(){
    }
    
    void BtnTrainingRoomsClick()
    {
		GameManager.instance.menuManager.HideAllMenues ();
		GameManager.instance.menuManager.ShowTrainingRoomList ();
    }

    public void Show(){
        gameObject.SetActive(true);
    }
}
