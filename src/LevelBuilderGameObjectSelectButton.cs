/*
 * A level-builder sidebar button for one prefab. Setup stores the prefab, sidebar and type, labels
 * the button with the prefab's name and copies its SpriteRenderer's sprite and color. A click
 * reports this button to the sidebar and tints it green, and Deselct tints it gray.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBuilderGameObjectSelectButton : MonoBehaviour
{
    public GameObject gameObjectPrefab;
    public LevelBuilderSidebarPanel levelBuilderSidebarPanel;
    public Text text;
    public Image image;
    public Button button;
    public string gameObjectType;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Setup(GameObject _gameObjectPrefab, LevelBuilderSidebarPanel _levelBuilderSidebarPanel, string _gameObjectType)
    {
        gameObjectType = _gameObjectType;
        gameObjectPrefab = _gameObjectPrefab;
        levelBuilderSidebarPanel = _levelBuilderSidebarPanel;
        text.text = _gameObjectPrefab.name;
        // The prefab needs a SpriteRenderer, or the sprite lines below throw a
        // NullReferenceException.
        var spriteRenderer = gameObjectPrefab.GetComponent<SpriteRenderer>();
        levelBuilderSidebarPanel = _levelBuilderSidebarPanel;
        image.sprite = spriteRenderer.sprite;
        image.color = spriteRenderer.color;
        button = GetComponent<Button>();
        // Each Setup call adds another listener, so a second call would make one click run
        // ButtonClickEvent twice.
        button.onClick.AddListener(ButtonClickEvent);
    }

    private void ButtonClickEvent()
    {
        levelBuilderSidebarPanel.SelectGameObject(this);
        // ColorBlock is a struct, so the copy is changed and then assigned back for the new tint
        // to take effect.
        ColorBlock colorTint = button.colors;
        colorTint.normalColor = Color.green;
        button.colors = colorTint;
    }

    public void Deselct()
    {
        ColorBlock DecolorTint = button.colors;
        DecolorTint.normalColor = Color.gray;
        button.colors = DecolorTint;
    }
}
