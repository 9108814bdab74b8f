/*
 * Edits display settings. Show copies a DisplaySettingsData object into two dropdowns and two
 * toggles. Update writes them back into that same object and saves the training-room data, while
 * Close discards the changes. Each frame the panel also lists every board object pool's inactive
 * and total counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplaySettingsPanel : MonoBehaviour
{
    public Dropdown showScoresEventsDropdown;
    public Dropdown showDebugLinesDropdown;
    public Toggle entityShadowsToggle;
    public Toggle tileShadowsToggle;
    public Button closeButton;
    public Button updateButton;

    public Text debugInfoText;
    public DisplaySettingsData displaySettingsData;

    // Start is called before the first frame update
    void Start()
    {
        closeButton.onClick.AddListener(CloseButtonClickEvent);
        updateButton.onClick.AddListener(UpdateButtonClickEvent);
    }

    /// <summary>
    /// A null argument falls back to the training room's own settings object, which is then edited
    /// in place.
    /// </summary>
    public void Show(DisplaySettingsData _displaySettingsData) {
        this.displaySettingsData = _displaySettingsData;
        if (this.displaySettingsData == null) {
            this.displaySettingsData = GameManager.instance.trainingRoomData.displaySettingsData;
        }

        // Dropdowns are matched by option text; with no match the dropdown keeps its previous
        // selection.
        for (int i = 0; i < showScoresEventsDropdown.options.Count; i++) {
            if (showScoresEventsDropdown.options[i].text == this.displaySettingsData.showScoresEvents) {
                showScoresEventsDropdown.value = i;
            }
        }

        for (int i = 0; i < showDebugLinesDropdown.options.Count; i++) {
            if (showDebugLinesDropdown.options[i].text == this.displaySettingsData.showDebugLines) {
                showDebugLinesDropdown.value = i;
            }
        }

        this.entityShadowsToggle.isOn = this.displaySettingsData.entityShadows;
        this.tileShadowsToggle.isOn = this.displaySettingsData.tileShadows;

        gameObject.SetActive(true);
    }

    private void CloseButtonClickEvent() {
        gameObject.SetActive(false);
    }

    private void UpdateButtonClickEvent() {
        this.displaySettingsData.entityShadows = this.entityShadowsToggle.isOn;
        this.displaySettingsData.tileShadows = this.tileShadowsToggle.isOn;

        // Stores the selected option's text, the same text Show matches on.
        this.displaySettingsData.showScoresEvents = this.showScoresEventsDropdown.options[showScoresEventsDropdown.value].text;
        this.displaySettingsData.showDebugLines = this.showDebugLinesDropdown.options[showDebugLinesDropdown.value].text;
        GameManager.instance.trainingRoomData.Save();

        gameObject.SetActive(false);
    }

    void Update()
    {
        // Rebuilt every frame as one line per pool in the form name - inactive/total, for example
        // 3/10 for 3 inactive out of 10 pooled objects.
        debugInfoText.text = string.Empty;

        foreach (ObjectPoolCollection objectPoolCollection in GameManager.instance.boardManager.objectPoolCollections.Values) {
            debugInfoText.text += objectPoolCollection.prefab.name + " - "  + objectPoolCollection.GetInActiveCount() + "/" + objectPoolCollection.objects.Count + "\n";
        }
    }
}
