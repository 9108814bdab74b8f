/*
 * Settings hub that opens the fitness, brain maker and display settings panels from its buttons.
 * Show hides the other overlays before activating itself, and closing only deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;


public class TrainingRoomSettingsPanel : MonoBehaviour
{
    // Start is called before the first frame update
    public Button closeButton;
    public Button brainMakerSettingsButton;
    public Button fitnessManagerSettingsButton;
    public  Button displaySettingsButton;
    void Start()
    {
        closeButton.onClick.AddListener(CloseButtonClickEvent);
        fitnessManagerSettingsButton.onClick.AddListener(FitnessManagerSettingsButtonClickEvent);
        brainMakerSettingsButton.onClick.AddListener(BrainMakerSettingsButtonClickEvent);
        displaySettingsButton.onClick.AddListener(DisplaySettingsButton);
    }

    public void Show() {
        GameManager.instance.menuManager.HideOverlays();
        this.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Sub-panels are opened without closing this one.
    /// </summary>
    void FitnessManagerSettingsButtonClickEvent() {
        // Show panel
        GameManager.instance.menuManager.fitnessManagerConfigPanel.Show();
    }


    void CloseButtonClickEvent()
    {
        // Only deactivates the panel; no listeners are removed, so the subscriptions made in Start
        // still work when it is shown again.
        this.gameObject.SetActive(false);

    }

    void BrainMakerSettingsButtonClickEvent() {
        GameManager.instance.menuManager.brainMakerPanel.Show();
    }

    void DisplaySettingsButton() {
        GameManager.instance.menuManager.displaySettingsPanel.Show(null);
    }
}
