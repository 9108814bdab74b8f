/*
 * Shows the global leaderboard's bots in a scroll list and opens a bot's detail panel when one is
 * clicked. Show fetches the current game mode again each time before filling the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TrainingRoomResultsPanel : MonoBehaviour
{
    public TrainBasicGameMode gameMode = null;
    public BotListScrollView botListScrollView;
    public Button closeButton;

    void Start()
    {
        // Find The variable that holds the scroll view
        botListScrollView = this.GetComponentInChildren<BotListScrollView>();
        // Start replaces any scroll view set in the Inspector with the one found among the
        // children, then subscribes to its selection event.
        botListScrollView.onSelectBotController.AddListener(OnBotSingleButtonClickEvent);
        closeButton.onClick.AddListener(CloseButtonClickEvent);
    }


    public void Show() {
        // Get botControllers from leader board
        // Setup BotList
        gameMode = GameManager.instance.gameMode as TrainBasicGameMode;
        this.gameObject.SetActive(true);
        SetupBotList();
    }

    public void SetupBotList() {
        // With no leaderboard yet, the list is left as it was.
        if (gameMode.globalLeaderBoard == null)
            return;

        List<BotController> botControllers = gameMode.globalLeaderBoard.GetBotControllers();
        botListScrollView.Setup(botControllers);
    }

    public void OnBotSingleButtonClickEvent(BotController botController, BotSingleButton botSingleButton)
    {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.botDetailPanel.Show(botController);
    }

    void CloseButtonClickEvent() {
        this.gameObject.SetActive(false);
    }
}
