/*
 * Lists saved bots. Show loads every stored BotControllerData, rebuilds a BotController from each
 * and hands the list to the scroll view. Picking one hides the panel and forwards the controller
 * through onSelectControllerBot, while the close button hides all overlays.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ricimi;

public class SavedBotListPanel : MonoBehaviour {

	public BotListScrollView botListScrollView;
	public BasicButton closeButton;

	public class SelectBotControllerEvent : UnityEngine.Events.UnityEvent<BotController>{}
	public SelectBotControllerEvent onSelectControllerBot = new SelectBotControllerEvent();

	void Start () {

		botListScrollView.destroyOnDeath = false;
		closeButton.onClicked.AddListener(CloseButtonClickEvent);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		List<BotControllerData> datas = BotControllerData.LoadAll();
		
		List<BotController> botControllers = new List<BotController>();
		foreach (BotControllerData d in datas) {
			BotController bc = new BotController();
			// Each controller is initialised with its own id before the saved data is parsed into
			// it.
			bc.Init(bc.id);
			bc.ParseData(d);
			botControllers.Add(bc);
		}

		botListScrollView.destroyOnDeath = false;
		botListScrollView.Setup(botControllers);
		// Removing before adding keeps a single subscription even when Show is called repeatedly.
		botListScrollView.onSelectBotController.RemoveListener(_SelectBotControllerEvent);
		botListScrollView.onSelectBotController.AddListener(_SelectBotControllerEvent);
	}

	void _SelectBotControllerEvent(BotController botController, BotSingleButton botSingleButton)
	{
		gameObject.SetActive(false);
		onSelectControllerBot.Invoke(botController);
	}

	// Update is called once per frame
	void Update () {

	}

	void CloseButtonClickEvent(){
		GameManager.instance.menuManager.HideOverlays();
	}
}
