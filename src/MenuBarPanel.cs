/*
 * Top menu bar. Show also opens the header menu for the current game mode, and the left button
 * toggles that mode's left side panel, which it takes from the menu manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ricimi;

public class MenuBarPanel : MonoBehaviour {
	public BasicButton mainMenuBarLeftButton;
	
	public Text infoText;
	
	public CTUIBase leftMenuBar;

	public TrainBasicHeaderMenu trainBasicHeaderMenu;


	// Use this for initialization
	void Start () {
		mainMenuBarLeftButton.onClicked.AddListener(MainMenuBarLeftButtonClickEvent);
	}

	public void Show(){
		gameObject.SetActive(true);
		// With no game mode set, only the bar itself is shown.
		if (GameManager.instance.gameMode == null) {
			return;
		}

		switch (GameManager.instance.gameMode.type) {
		case "TRAIN_BASIC":
			trainBasicHeaderMenu.Show();
			break;
		}
    }

	protected void MainMenuBarLeftButtonClickEvent(){
		// A second click while the side panel is visible hides it instead of reopening it.
		if (leftMenuBar != null && leftMenuBar.gameObject.activeInHierarchy) {
			leftMenuBar.gameObject.SetActive(false);
			return;
		}
		
		// depending on game mode show that game modes left side menu
		switch (GameManager.instance.gameMode.type) {
		case "TRAIN_BASIC":
			leftMenuBar 			= GameManager.instance.menuManager.trainBasicMainMenuBarLeftPanel;
			break;
		case "CHALLENGE_BASIC":
			leftMenuBar 			= GameManager.instance.menuManager.challengeBasicMainMenuBarLeftPanel;
			break;
		// Any other mode throws here, before the assignment, so leftMenuBar keeps its previous
		// panel.
		default:
			throw new System.Exception ("Invalid GameModeType: " + GameManager.instance.gameMode.type);
		}

		// Show menu

		leftMenuBar.Show ();
	}
}
