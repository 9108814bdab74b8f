/*
 * Builds in code what the Unity scene holds: the main camera, the GameManager with its managers
 * and board, the menu canvas with MenuManager, every panel and its widgets, sub-panels and list
 * prefabs, the overlay canvas, and the placeholder tiles, entities, misc objects and sprites that
 * PrefabManager indexes. A widget field left unset gets a child carrying that widget, as the
 * inspector would have it. Load returns the GameManager, awake but not started.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Ricimi;

public static class MainScene
{
    /// <summary>
    /// Field types that Fill always gives a new child of that type, on prefabs too; on a prefab, a
    /// component already on the object is reused first.
    /// </summary>
    static readonly Type[] widgets = { typeof(Text), typeof(Button), typeof(BasicButton), typeof(InputField), typeof(FancyInputField), typeof(Toggle), typeof(Slider), typeof(Dropdown), typeof(Image), typeof(RawImage), typeof(ScrollRect), typeof(ParticleSystem) };
    /// <summary>
    /// Sub-panel types that Fill creates as children only on scene objects; on a prefab such a
    /// field stays null unless the object itself carries that component.
    /// </summary>
    static readonly Type[] parts = { typeof(BotListScrollView), typeof(SpeciesListSelectScrollView), typeof(BotNNetPanel), typeof(LineChartPanel), typeof(TileFilterForm), typeof(EntityFilterForm), typeof(FactoryEntityForm), typeof(TrainBasicHeaderMenu) };
    /// <summary>
    /// Keyed like objectFields as "Type.field"; after Fill creates that field's part, it appends
    /// these options in this order, so each key must name a Dropdown field.
    /// </summary>
    static readonly Dictionary<string, string[]> dropdownOptions = new Dictionary<string, string[]> {
        { "DisplaySettingsPanel.showScoresEventsDropdown", new[] { "ALL", "SELECTED", "NONE" } },
        { "DisplaySettingsPanel.showDebugLinesDropdown", new[] { "NONE", "SELECTED", "ALL" } },
        { "TrainingRoomEditPanel.trainingRoomTemplateDropdown", new[] { "BASIC" } },
    };
    /// <summary>
    /// Each tile becomes a 1 by 1 board prefab in this order; solid tiles get a non-trigger
    /// collider and _z2D 2, the rest a trigger and _z2D 1. Each type must be or derive from
    /// TileObject, or the _z2D lookup returns null.
    /// </summary>
    static readonly (string name, Type type, bool solid)[] tiles = {
        ("Floor1", typeof(TileObject), false), ("OuterWall1", typeof(OuterWallTile), true), ("LavaTile", typeof(LavaTileObject), false),
        ("SpawnTile", typeof(SpawnTile), false), ("WaypointTile", typeof(WaypointTile), false), ("PresurePlateTile", typeof(PresurePlateTile), false),
        ("SpikedFloorTileObject", typeof(SpikedFloorTileObject), false),
    };
    /// <summary>
    /// Each entity prefab is named after its type and gets a SpriteRenderer, a 0.5 by 0.5
    /// non-trigger BoxCollider2D, a Rigidbody2D and the type itself.
    /// </summary>
    static readonly Type[] entities = { typeof(Player), typeof(CoinEntity), typeof(BombEntity), typeof(FireBallEntity), typeof(FactoryEntity), typeof(WoodenBoxEntity) };
    /// <summary>
    /// Components are added in the listed order and every collider is set as a trigger; the four
    /// BotPart entries share one component list but become separate prefabs.
    /// </summary>
    static readonly (string name, Type[] types)[] misc = {
        ("ShadowObject", new[] { typeof(SpriteRenderer), typeof(ShadowObject) }),
        ("EyeCollider", new[] { typeof(PolygonCollider2D), typeof(Rigidbody2D), typeof(Eye) }),
        ("NoiseObject", new[] { typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(NoiseObject) }),
        ("ScoreEventText", new[] { typeof(RectTransform), typeof(Text), typeof(ScoreEventText) }),
        ("BurnCorps", new[] { typeof(SpriteRenderer), typeof(BurnCorps) }),
        ("SplatSmeeredCorps", new[] { typeof(SpriteRenderer), typeof(SplatCorps) }),
        ("BotPart1Corps", new[] { typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BotChunkCorps) }),
        ("BotPart2Corps", new[] { typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BotChunkCorps) }),
        ("BotPart3Corps", new[] { typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BotChunkCorps) }),
        ("BotPart4Corps", new[] { typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BotChunkCorps) }),
    };
    // GameObject fields by "Type.field": a prefab, or the component type of a new child.
    static Dictionary<string, object> objectFields;

    /// <summary>
    /// Order matters: every root is built inactive, fields are wired while nothing has run Awake,
    /// and the GameManager and canvases are only activated at the end.
    /// </summary>
    public static GameManager Load()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(4, 4, -10);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 6;

        // Empty while the board prefabs are built, so any GameObject field on them finds no entry
        // and stays null; without it, a first Load would hand Fill a null dictionary.
        objectFields = new Dictionary<string, object>();
        // A root, so Make leaves it inactive: the prefabs parented under it never wake while they
        // are held here.
        GameObject holder = Make("Prefabs", null);
        // Also inactive, so GameManager and the managers added below do not run Awake until gm is
        // activated, after all their fields are set.
        GameObject gm = Make("GameManager", null);
        GameManager gameManager = gm.AddComponent<GameManager>();
        gameManager.boardManager = gm.AddComponent<BoardManager>();
        gameManager.botManager = gm.AddComponent<BotManager>();
        gameManager.prefabManager = gm.AddComponent<PrefabManager>();
        gameManager.cameraManager = gm.AddComponent<CameraManager>();
        gameManager.inputManager = gm.AddComponent<InputManager>();
        gameManager.diagnosticManager = gm.AddComponent<DiagnosticManager>();
        gameManager.cameraManager.camera = camera;
        GameObject board = Make("BoardGameObject", gm, typeof(BoxCollider2D));
        board.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
        board.GetComponent<BoxCollider2D>().isTrigger = true;
        gameManager.boardManager.boardGameObject = board.AddComponent<BoardGameObject>();

        PrefabManager prefabManager = gameManager.prefabManager;
        // ConvertAll keeps the table order, so PrefabManager's indexes match the tiles, entities
        // and misc tables.
        prefabManager.tiles = Array.ConvertAll(tiles, t => {
            GameObject go = BoardPrefab(holder, t.name, new Vector2(1, 1), !t.solid, typeof(SpriteRenderer), typeof(BoxCollider2D), t.type);
            go.GetComponent<TileObject>()._z2D = t.solid ? 2 : 1;
            return go;
        });
        prefabManager.entities = Array.ConvertAll(entities, t => {
            GameObject go = BoardPrefab(holder, t.Name, new Vector2(0.5f, 0.5f), false, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), t);
            if (t == typeof(Player)) go.AddComponent<Animator>();
            if (t == typeof(FactoryEntity)) go.GetComponent<Rigidbody2D>().isKinematic = true;
            return go;
        });
        prefabManager.miscGameObjects = Array.ConvertAll(misc, m => {
            GameObject go = BoardPrefab(holder, m.name, new Vector2(1, 1), true, m.types);
            // Eye bodies are made kinematic so physics forces do not move them; bot chunk bodies
            // get drag 2 so they slow down.
            if (go.GetComponent<Eye>() != null) go.GetComponent<Rigidbody2D>().isKinematic = true;
            if (go.GetComponent<BotChunkCorps>() != null) go.GetComponent<Rigidbody2D>().drag = 2;
            return go;
        });
        prefabManager.sprites = Array.ConvertAll(new[] { "Spikes1", "Spikes2", "Spikes3" }, n => new Sprite() { name = n });

        // The real table replaces the empty one only after all its entries are built, so the list
        // prefabs made here are also filled against the empty table. A GameObject entry is shared
        // as is; a Type entry makes Fill create a child carrying that component.
        objectFields = new Dictionary<string, object> {
            { "TrainingRoomListPanel.prefab", ListPrefab(holder, typeof(TrainingRoomSingleButton), typeof(BasicButton)) },
            { "BotListScrollView.buttonPrefab", ListPrefab(holder, typeof(BotSingleButton), typeof(BasicButton)) },
            { "SpeciesListSelectScrollView.buttonPrefab", ListPrefab(holder, typeof(SpeciesObjectSingleButton), typeof(BasicButton)) },
            { "FitnessManagerConfigPanel.botFitnessRuleButton", ListPrefab(holder, typeof(FitnessRuleButton), typeof(BasicButton)) },
            { "TrainingRoomStateManagmentPanel.buttonPrefab", ListPrefab(holder, typeof(TrainingRoomStateLoadButton), typeof(Button)) },
            { "LevelBuilderSidebarPanel.buttonPrefab", ListPrefab(holder, typeof(LevelBuilderGameObjectSelectButton), typeof(Button)) },
            { "BotBreedingPanel.buttonPrefab", ListPrefab(holder, typeof(BotBreedingButton), typeof(Image)) },
            { "BotNNetPanel.neuronDisplayPrefab", ListPrefab(holder, typeof(NeuronDisplayPrefab), typeof(Image)) },
            { "TileFilterForm.tileMultiSelectScrollViewTogglePrefab", ListPrefab(holder, typeof(Toggle)) },
            { "EntityFilterForm.entityMultiSelectScrollViewTogglePrefab", ListPrefab(holder, typeof(Toggle)) },
            { "LineChartPanel.statsTextPrefab", ListPrefab(holder, typeof(Text)) },
            { "ChallengeModeStatsPanel.statsTextPrefab", ListPrefab(holder, typeof(Text)) },
            { "LevelBuilderMainPanel.selectTilePrefab", Make("SelectTile", holder, typeof(SpriteRenderer)) },
            { "BotDetailPanel.detailsSelected", typeof(RectTransform) },
            { "BotDetailPanel.detailsPanel", typeof(RectTransform) },
            { "BotDetailPanel.nNetSelected", typeof(RectTransform) },
            { "BotNNetPanel.neuronDisplayBoard", typeof(RectTransform) },
            { "ChallengeModeStatsPanel.statDisplayBoard", typeof(RectTransform) },
            { "ChallengeModeStatsPanel.botObjectListSelect", typeof(BotListScrollView) },
            { "TrainingRoomBasicStatsPanel.speciesObjectListSelect", typeof(SpeciesListSelectScrollView) },
            { "CinimaticOverlayPanel.neuronDispZoom", typeof(CanvasGroup) },
        };
        // These three prefabs get a label child with Text by hand, since Fill adds a label only
        // under the Button and BasicButton fields it creates itself.
        foreach (string key in new[] { "TileFilterForm.tileMultiSelectScrollViewTogglePrefab", "EntityFilterForm.entityMultiSelectScrollViewTogglePrefab", "TrainingRoomStateManagmentPanel.buttonPrefab" }) {
            Make("label", (GameObject)objectFields[key], typeof(RectTransform), typeof(Text));
        }

        // A root, therefore inactive until the end of Load; MenuManager and its panels do not wake
        // during wiring.
        GameObject canvas = Make("MenuManagerCanvas", null, typeof(RectTransform), typeof(Canvas));
        MenuManager menuManager = canvas.AddComponent<MenuManager>();
        gameManager.menuManager = menuManager;
        GameObject overlay = Make("InGameOverlayCanvas", null, typeof(RectTransform), typeof(Canvas));
        menuManager.inGameOverlayCanvas = overlay.AddComponent<InGameOverlayCanvas>();
        // Every public MenuManager field still null becomes a child named after its type, with a
        // RectTransform and that component; inGameOverlayCanvas is set just above and so is
        // skipped. Each such field must have a Component type for AddComponent to work.
        foreach (FieldInfo field in typeof(MenuManager).GetFields()) {
            if (field.GetValue(menuManager) == null) {
                field.SetValue(menuManager, Make(field.FieldType.Name, canvas, typeof(RectTransform), field.FieldType).GetComponent(field.FieldType));
            }
        }
        // Added before the Fill pass below, so these extra components are filled with the rest.
        menuManager.cinimaticOverlayPanel.gameObject.AddComponent<BotNNetPanel>();
        menuManager.cinimaticOverlayPanel.gameObject.AddComponent<Image>();
        menuManager.trainingRoomBasicStatsPanel.gameObject.AddComponent<Popup>();
        BotBreedingPanel breeding = menuManager.botBreedingPanel;
        // Each call builds a scroll view under the panel and returns its content transform,
        // writing the ScrollRect straight into the panel field.
        breeding.parent1ScrollViewContent = ScrollColumn(breeding, "parent1", out breeding.scrollRect1);
        breeding.parent2ScrollViewContent = ScrollColumn(breeding, "parent2", out breeding.scrollRect2);
        breeding.childScrollViewContent = ScrollColumn(breeding, "child", out breeding.scrollRectChild);
        // Includes inactive objects: the whole canvas is inactive, so without true this would find
        // nothing. Only this assembly's behaviours are filled, which leaves library components
        // such as UI widgets alone.
        foreach (MonoBehaviour behaviour in canvas.GetComponentsInChildren<MonoBehaviour>(true)) {
            if (behaviour.GetType().Assembly == typeof(MainScene).Assembly) Fill(behaviour, false);
        }
        // Must follow the Fill pass, which created these botListScrollView children.
        menuManager.trainingRoomResultsPanel.botListScrollView.destroyOnDeath = false;
        menuManager.speciesDetailPanel.botListScrollView.destroyOnDeath = false;
        // Only the canvas's direct children with a MainMenuPanel stay active; every other panel
        // starts hidden.
        foreach (Transform panel in canvas.transform) {
            panel.gameObject.SetActive(panel.GetComponent<MainMenuPanel>() != null);
        }

        // Activating gm runs the managers' Awake; brainMaker is assigned just after that, before
        // any Start.
        gm.SetActive(true);
        gameManager.botManager.brainMaker = new BrainMaker();
        canvas.SetActive(true);
        overlay.SetActive(true);
        return gameManager;
    }

    /// <summary>
    /// Roots are created inactive; children are parented without keeping world position and follow
    /// the parent's active state. Components are added in the order given, so a RectTransform
    /// listed first replaces the Transform before the rest arrive.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent == null) go.SetActive(false); else go.transform.SetParent(parent.transform, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Sets the trigger flag on every 2D collider and the size on a box collider, then fills the
    /// object's own behaviours in prefab mode.
    /// </summary>
    static GameObject BoardPrefab(GameObject holder, string name, Vector2 size, bool trigger, params Type[] components)
    {
        GameObject go = Make(name, holder, components);
        foreach (Collider2D collider in go.GetComponents<Collider2D>()) collider.isTrigger = trigger;
        if (go.GetComponent<BoxCollider2D>() != null) go.GetComponent<BoxCollider2D>().size = size;
        FillAll(go);
        return go;
    }

    static GameObject ListPrefab(GameObject holder, params Type[] components)
    {
        GameObject go = Make(components[0].Name, holder, typeof(RectTransform));
        foreach (Type type in components) go.AddComponent(type);
        FillAll(go);
        return go;
    }

    static void FillAll(GameObject go)
    {
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>()) {
            if (behaviour.GetType().Assembly == typeof(MainScene).Assembly) Fill(behaviour, true);
        }
    }

    static Transform ScrollColumn(Component panel, string name, out ScrollRect scrollRect)
    {
        // The hierarchy runs panel, then nameScrollView, then viewport, then content, and the
        // content is set as the ScrollRect's content rect.
        GameObject view = Make(name + "ScrollView", panel.gameObject, typeof(RectTransform), typeof(ScrollRect));
        scrollRect = view.GetComponent<ScrollRect>();
        GameObject content = Make("content", Make("viewport", view, typeof(RectTransform)), typeof(RectTransform));
        scrollRect.content = (RectTransform)content.transform;
        return content.transform;
    }

    // Gives each unset widget, sub-panel and object field of a behaviour what the inspector would; on
    // a prefab a widget already on the object is used.
    static void Fill(MonoBehaviour owner, bool prefab)
    {
        // Only public instance fields; value-typed fields box to non-null and so are always
        // skipped by the check below.
        foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            Type type = field.FieldType;
            // Readonly fields and values already set, whether by the wiring in Load or by an
            // earlier Fill, are left alone, so filling twice adds no children.
            if (field.IsInitOnly || field.GetValue(owner) != null) continue;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                // A null List<T> field gets a new empty list; other generic types go through the
                // checks below.
                field.SetValue(owner, Activator.CreateInstance(type));
                continue;
            }
            // Uses the owner's runtime type name, e.g. "BotDetailPanel.detailsPanel", so a
            // subclass does not match entries made for its base class.
            string key = owner.GetType().Name + "." + field.Name;
            object value = null;
            if (type == typeof(GameObject)) {
                object entry;
                objectFields.TryGetValue(key, out entry);
                // A prefab entry is stored as is and shared by every owner that names it; a Type
                // entry makes a new child; no entry leaves the field null.
                value = entry is Type ? Part(owner, field.Name, (Type)entry).gameObject : entry;
            } else if (typeof(Transform).IsAssignableFrom(type)) {
                value = Part(owner, field.Name, type);
            } else if (prefab && typeof(Component).IsAssignableFrom(type) && owner.GetComponent(type) != null) {
                // In prefab mode, a component already on the object wins over a new child.
                value = owner.GetComponent(type);
            } else if (Array.IndexOf(widgets, type) >= 0 || (!prefab && Array.IndexOf(parts, type) >= 0)) {
                Component part = Part(owner, field.Name, type);
                if (type == typeof(Button) || type == typeof(BasicButton)) Make("label", part.gameObject, typeof(RectTransform), typeof(Text));
                string[] options;
                if (dropdownOptions.TryGetValue(key, out options)) {
                    foreach (string option in options) ((Dropdown)part).options.Add(new Dropdown.OptionData(option));
                }
                value = part;
            }
            if (value != null) field.SetValue(owner, value);
        }
    }

    static Component Part(MonoBehaviour owner, string name, Type type)
    {
        // The child is named after the field; it is a UI object when the owner is one or when a
        // RectTransform is asked for.
        GameObject go = Make(name, owner.gameObject, owner.transform is RectTransform || type == typeof(RectTransform) ? typeof(RectTransform) : typeof(Transform));
        // A FancyInputField gets an InputField first; if it is from this assembly, it is filled in
        // prefab mode below, so an InputField field on it takes this one.
        if (type == typeof(FancyInputField)) go.AddComponent<InputField>();
        // Transforms cannot be added as components, so a Transform field takes the child's own.
        Component part = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
        // Own-assembly parts are filled recursively, so nested sub-panels are wired as deep as
        // their fields go.
        if (part is MonoBehaviour && type.Assembly == typeof(MainScene).Assembly) Fill((MonoBehaviour)part, type == typeof(FancyInputField));
        return part;
    }
}
