/*
 * Shows how many tiles were selected and collects their distinct types. The close button hides the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelBuilderSelectedTilesPanel : MonoBehaviour
{
    public Text tileInfoText;
    public Button updateButton;
    public Button closeButton;
    private List<TileObject> selectedTiles = new List<TileObject>();

    void Start()
    {
        updateButton.onClick.AddListener(UpdateButtonClickEvent);
        closeButton.onClick.AddListener(CloseButtonClickEvent);
    }

    void CloseButtonClickEvent() {
        this.gameObject.SetActive(false);
    }

    void UpdateButtonClickEvent()
    {
    }

    public void Show(List<TileObject> _selectedTiles) {
        // The list is kept by reference and not copied.
        selectedTiles = _selectedTiles;

        this.gameObject.SetActive(true);
        tileInfoText.text = "Selected Count: " + selectedTiles.Count;

        List<string> selectedTileTypes = new List<string>();
        // Each distinct type from GetRealType is added once, in first-seen order.
        foreach (TileObject tileObject in this.selectedTiles)
        {
            if (!selectedTileTypes.Contains(tileObject.GetRealType()))
            {
                selectedTileTypes.Add(tileObject.GetRealType());
            }
        }

        if (selectedTileTypes.Count > 1)
        {
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

}
