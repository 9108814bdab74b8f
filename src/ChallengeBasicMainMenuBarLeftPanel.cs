/*
 * Left-hand menu bar for the challenge game mode. Start wires three buttons: two clear the
 * overlays and open either the challenge stats panel or the training-room settings panel. The
 * third tears the session down and returns to the main menu. Show makes the bar visible while
 * keyboard input is ignored and camera panning is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeBasicMainMenuBarLeftPanel : CTUIBase
{
    public ChallengeBasicGameMode gameMode;
    public Button challengeStatsShowButton;
    public Button challengeSettingsButton;
    public Button exitButton;

    // Start is called before the first frame update
    void Start()
    {
        // The cast throws if the active game mode is not a ChallengeBasicGameMode.
        gameMode = (ChallengeBasicGameMode)GameManager.instance.gameMode;
        challengeStatsShowButton.onClick.AddListener(ChallengeStatsShowButtonClickEvent);
        challengeSettingsButton.onClick.AddListener(ChallengeSettingsButtonClickEvent);
        exitButton.onClick.AddListener(ExitButtonClickEvent);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Show()
    {
        gameObject.SetActive(true);
        GameManager.instance.inputManager.IgnoreKeyboardInput();
        GameManager.instance.cameraManager.paningEnabled = false;
    }

    private void ChallengeStatsShowButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.challengeModeStatsPanel.gameObject.SetActive(true);
        GameManager.instance.menuManager.challengeModeStatsPanel.Show();
    }

    private void ChallengeSettingsButtonClickEvent() {
        GameManager.instance.menuManager.HideOverlays();
        GameManager.instance.menuManager.trainingRoomSettingsPanel.Show();
    }

    private void ExitButtonClickEvent() {
        GameManager.instance.menuManager.HideAllMenues();
        // Menus are hidden before everything is destroyed and the game paused, and the main menu
        // is activated last.
        GameManager.instance.DestroyEverything();
        GameManager.instance.Pause();
        GameManager.instance.menuManager.mainMenuPanel.gameObject.SetActive(true);
    }
}
