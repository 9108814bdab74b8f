/*
 * Drives the level builder's sidebar. It tracks the current interaction mode and colours the
 * matching mode button. It turns camera panning on only in camera mode. It also builds one select
 * button per tile prefab and per entity prefab. The main panel reads mode and the selected button
 * every frame to decide how drags behave. Start must run before the mode buttons are coloured.
 * Show must run before any object button is selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelBuilderSidebarPanel : MonoBehaviour
{
    /// <summary>
    /// Plain string constants, not an enum. Other code switches on them and throws on any other
    /// value.
    /// </summary>
    public class LevelBuilderMode
    {
        public const string PLACE_OBJECT = "PLACE_OBJECT";
        public const string SELECT_OBJECT = "SELECT_OBJECT";
        public const string MOVE_CAMERA = "MOVE_CAMERA";
    }

    public Button placeObjectsButton;
    public Button moveCameraButton;
    public Button selectObjectsButton;
    public Button levelBuilderSaveButton;

    /// <summary>
    /// Always holds one of the three constants, because SetMode assigns it only after validation.
    /// </summary>
    public string mode = LevelBuilderMode.PLACE_OBJECT;
    public ColorBlock selectedColorBlock = new ColorBlock();
    public ColorBlock unselectedColorBlock = new ColorBlock();

    public GameObject buttonPrefab;

    public Transform contentPanel;
    public List<LevelBuilderGameObjectSelectButton> gameObjectTypeList;

    public LevelBuilderGameObjectSelectButton levelBuilderGameObjectSelectButton;

    public Vector3 lastMouseVector;
    public bool mouseButton1Down;

    void Start()
    {
        levelBuilderSaveButton.onClick.AddListener(SaveButtonClickEvent);

        selectedColorBlock.normalColor = Color.blue;
        selectedColorBlock.highlightedColor = Color.blue;
        selectedColorBlock.pressedColor = Color.blue;
        // A default-constructed ColorBlock leaves colorMultiplier at 0, which would tint the
        // button black. Setting it to 1 keeps the chosen colours.
        selectedColorBlock.colorMultiplier = 1f;

        unselectedColorBlock.normalColor = Color.gray;
        unselectedColorBlock.highlightedColor = Color.gray;
        // Unselected buttons still flash blue while pressed.
        unselectedColorBlock.pressedColor = Color.blue;
        unselectedColorBlock.colorMultiplier = 1f;

        placeObjectsButton.onClick.AddListener(PlaceObjectsButtonClickEvent);
        moveCameraButton.onClick.AddListener(MoveCameraButtonClickEvent);
        selectObjectsButton.onClick.AddListener(SelectObjectsButtonClickEvent);

        // Start sets the initial mode, so the button colours and panning match place mode from the
        // beginning.
        SetMode(LevelBuilderMode.PLACE_OBJECT);
    }

    void PlaceObjectsButtonClickEvent() {
        SetMode(LevelBuilderMode.PLACE_OBJECT);
    }

    void MoveCameraButtonClickEvent() {
        SetMode(LevelBuilderMode.MOVE_CAMERA);
    }

    void SelectObjectsButtonClickEvent() {
        SetMode(LevelBuilderMode.SELECT_OBJECT);
    }

    void SetMode(string _mode)
    {
        // Every button is reset first, so exactly one ends up highlighted.
        selectObjectsButton.colors = unselectedColorBlock;
        placeObjectsButton.colors = unselectedColorBlock;
        moveCameraButton.colors = unselectedColorBlock;

        switch (_mode)
        {
            case LevelBuilderMode.MOVE_CAMERA:
                moveCameraButton.colors = selectedColorBlock;
                GameManager.instance.cameraManager.paningEnabled = true;
                break;
            case LevelBuilderMode.PLACE_OBJECT:
                placeObjectsButton.colors = selectedColorBlock;
                GameManager.instance.cameraManager.paningEnabled = false;
                break;
            case LevelBuilderMode.SELECT_OBJECT:
                selectObjectsButton.colors = selectedColorBlock;
                GameManager.instance.cameraManager.paningEnabled = false;
                break;
            default:
                // Throws before mode is assigned, so an invalid value leaves the previous mode in
                // place.
                throw new System.Exception("Invalid LevelBuilderMode: " + _mode);
        }

        mode = _mode;
    }

    /// <summary>
    /// Rebuilds the button list from scratch: tile buttons first, then entity buttons. The first
    /// button becomes selected. With no prefabs at all, indexing element 0 throws.
    /// </summary>
    public void Show() {
        Clear();

        foreach (GameObject gameObjectPrefab in GameManager.instance.prefabManager.tiles)
        {
            AddGameObject(gameObjectPrefab, "tile");
        }

        foreach (GameObject gameObjectPrefab in GameManager.instance.prefabManager.entities)
        {
            AddGameObject(gameObjectPrefab, "entity");
        }

        SelectGameObject(gameObjectTypeList[0]);
    }

    public void Clear()
    {
        foreach (LevelBuilderGameObjectSelectButton levelBuilderGameObjectSelectButton in gameObjectTypeList)
        {
            // A destroyed Unity object compares equal to null, so entries already gone are
            // skipped.
            if (levelBuilderGameObjectSelectButton != null)
            {
                // Deactivating hides the button at once, because Destroy takes effect at the end
                // of the frame.
                levelBuilderGameObjectSelectButton.gameObject.SetActive(false);
                GameObject.Destroy(levelBuilderGameObjectSelectButton.gameObject);
                GameObject.Destroy(levelBuilderGameObjectSelectButton);
            }
        }
        gameObjectTypeList.Clear();
    }

    public void AddGameObject(GameObject gameObjectPrefab, string gameObjectType)
    {
        GameObject gameObject = Instantiate(buttonPrefab);
        gameObject.transform.SetParent(null);
        gameObject.SetActive(true);
        // Passing false keeps the prefab's local layout values relative to the content panel
        // instead of preserving its world position.
        gameObject.transform.SetParent(contentPanel, false);

        LevelBuilderGameObjectSelectButton levelBuilderGameObjectSelectButton = gameObject.GetComponent<LevelBuilderGameObjectSelectButton>();
        // The type string "tile" or "entity" decides how the main panel places this prefab.
        levelBuilderGameObjectSelectButton.Setup(gameObjectPrefab, this, gameObjectType);
        gameObjectTypeList.Add(levelBuilderGameObjectSelectButton);
    }

    public void SelectGameObject(LevelBuilderGameObjectSelectButton _levelBuilderGameObjectSelectButton)
    {
        // Deselect is called only on the previously held button. The new one is stored without any
        // call on it.
        if (levelBuilderGameObjectSelectButton != null) { 
            levelBuilderGameObjectSelectButton.Deselct();
        }
        levelBuilderGameObjectSelectButton = _levelBuilderGameObjectSelectButton;
    }

    public void SaveButtonClickEvent()
    {
        // The board manager builds the room data, and that object saves itself.
        TrainingRoomData trainingRoom = GameManager.instance.boardManager.SaveTrainingRoom();
        trainingRoom.Save();
    }
}
