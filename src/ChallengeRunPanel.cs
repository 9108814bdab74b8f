/*
 * Challenge setup screen. Show loads every saved bot into a potential list, and clicking a bot in
 * either list moves it to the other. Run reads the per-bot spawn limit, starts the challenge,
 * fills the game mode's botsInPlay from the selected list and resumes the game.
 */
using System.Collections.Generic;
using Ricimi;
using UnityEngine;

public class ChallengeRunPanel : MonoBehaviour
{
    public ChallengeBasicGameMode gameMode;
    public BasicButton backButton;
    public BasicButton runButton;
    public BotListScrollView potentialBotListScrollView;
    public BotListScrollView selectedBotListScrollView;
    public FancyInputField maxIndividualBotSpawnCountInputField;

    // Start is called before the first frame update
    void Start()
    {
        potentialBotListScrollView.destroyOnDeath = false;
        potentialBotListScrollView.onSelectBotController.AddListener(PotentialSelectBotController);
        selectedBotListScrollView.destroyOnDeath = false;
        selectedBotListScrollView.onSelectBotController.AddListener(SelectedSelectBotController);
        
        this.backButton.onClicked.AddListener(BackButtonClickAction);
        this.runButton.onClicked.AddListener(RunButtonClickEvent);
    }

    /// <summary>
    /// The other list gets a button for the same BotController, and the clicked button is removed
    /// from this one.
    /// </summary>
    private void PotentialSelectBotController(BotController botController, BotSingleButton botSingleButton) {
        selectedBotListScrollView.AddGameObject(botController);
        potentialBotListScrollView.RemoveGameObject(botSingleButton);
    }

    private void SelectedSelectBotController(BotController botController, BotSingleButton botSingleButton) {
        potentialBotListScrollView.AddGameObject(botController);
        selectedBotListScrollView.RemoveGameObject(botSingleButton);
    }

    public void Show() {
        this.gameMode = (ChallengeBasicGameMode) GameManager.instance.gameMode;
        gameObject.SetActive(true);

        this.maxIndividualBotSpawnCountInputField.text = gameMode.maxIndividualBotSpawnCount.ToString();
        
        // Get a list of bots to select from.
        var botControllerDataList = BotControllerData.LoadAll();
        var bots = new List<BotController>();

        foreach (var botControllerData in botControllerDataList) {
            // Each saved record becomes a fresh BotController, initialised with its own id and
            // then filled from the saved data.
            BotController botController = new BotController();
            botController.Init(botController.id);
            botController.ParseData(botControllerData);
            bots.Add(botController);
        }
        potentialBotListScrollView.destroyOnDeath = false;
        selectedBotListScrollView.destroyOnDeath = false;
        this.potentialBotListScrollView.Setup(bots);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void RunButtonClickEvent() {
        // int.Parse throws on empty or non-numeric input, before the challenge is started.
        this.gameMode.maxIndividualBotSpawnCount = int.Parse(maxIndividualBotSpawnCountInputField.text);
        this.gameMode.StartChallenge();
        this.gameMode.botsInPlay.Clear();

        foreach (BotSingleButton botSingleButton in selectedBotListScrollView.botControllerSingleButtons) {
            this.gameMode.botsInPlay.Add(botSingleButton.bot);
        }

        // An empty selection throws here, after StartChallenge, so Resume is never reached.
        if (this.gameMode.botsInPlay.Count == 0) {
            throw new System.Exception("Must select a few `botsInPlay`");
        }

        GameManager.instance.Resume();
    }

    private void BackButtonClickAction() {
        // Back hides every menu and returns to the training-room run panel.
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.menuManager.trainingRoomRunPanel.Show();
    }
}
