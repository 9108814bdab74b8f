/*
 * Lets the user drag over the level builder's board to select or place objects, depending on the
 * sidebar's current mode. A pointer press records the screen position and sets mouseIsDown. While
 * the button is held, Update rebuilds a grid of preview tiles every frame, covering the rectangle
 * between the press point and the cursor. On release, select mode passes the tiles under that
 * rectangle to the selected-tiles panel. Place mode adds either one entity at the press point or
 * one board tile at each preview tile's position, then clears the preview.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelBuilderMainPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject selectTilePrefab;

    /// <summary>
    /// Set on pointer down in select or place mode and cleared on pointer up; the per-frame preview
    /// only runs while it is true.
    /// </summary>
    public bool mouseIsDown;
    /// <summary>
    /// Screen-space pixel position of the press. Each time it is used, it is converted to world
    /// space with the current camera.
    /// </summary>
    public Vector2 dragStartPos;

    /// <summary>
    /// Rounded tile index of the press point from the most recent place-mode preview frame.
    /// </summary>
    public Vector2 lastPreviewVector = new Vector2();

    public GameObject lineObject;
    public LineRenderer lineRenderer;
    /// <summary>
    /// Preview tiles for the current drag. In place mode, PlaceObjectPointerUp reads their
    /// positions to decide where real tiles go.
    /// </summary>
    public List<GameObject> previewGameObjects = new List<GameObject>();

    void Start() { }

    /// <summary>
    /// topLeft holds the smaller x and y, and bottomRight the larger. Both are tile indices, and
    /// bottomRight is exclusive.
    /// </summary>
    public class Bounds {
        public Vector2 topLeft;
        public Vector2 bottomRight;

        public List<TileObject> GetTiles() {
            List<TileObject> tiles = new List<TileObject>();
            // Walks every whole index from topLeft up to, but not including, bottomRight. For
            // example, (1,6)-(3,7) yields tiles (1,6) and (2,6).
            for (float xIndex = topLeft.x; xIndex < bottomRight.x; xIndex++)
            {
                for (float yIndex = topLeft.y; yIndex < bottomRight.y; yIndex++)
                {
                    // The float indices are already whole numbers from rounding, so the int cast
                    // does not truncate anything.
                    tiles.Add(GameManager.instance.boardManager.GetTile((int)xIndex, (int)yIndex));
                }
            }
            return tiles;
        }

    }

    /// <summary>
    /// Rounds the press point and the current cursor to tile indices, then orders each axis. For
    /// example, a press at (3,6) and a cursor at (1,6) give x 1..3, and y 6..6 widened to 6..7.
    /// That produces bounds (1,6)-(3,7).
    /// </summary>
    public Bounds GetSelectedBounds()
    {
        Vector2 dragStartTileIndex = Camera.main.ScreenToWorldPoint(dragStartPos);
        dragStartTileIndex = new Vector2(Mathf.Round(dragStartTileIndex.x), Mathf.Round(dragStartTileIndex.y));

        Vector3 mouseUpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 mouseUpTileIndex = new Vector3(Mathf.Round(mouseUpPos.x), Mathf.Round(mouseUpPos.y), Mathf.Round(mouseUpPos.z));

        float topLeftX = dragStartTileIndex.x;
        float bottomRightX = mouseUpTileIndex.x;

        if (dragStartTileIndex.x > mouseUpTileIndex.x)
        {
            topLeftX = mouseUpTileIndex.x;
            bottomRightX = dragStartTileIndex.x;
        }

        // Ensures at least one tile per axis, so a click without a drag still selects the tile
        // under the press.
        if (bottomRightX - topLeftX < 1)
        {
            bottomRightX = topLeftX + 1;
        }

        float topLeftY = dragStartTileIndex.y;
        float bottomRightY = mouseUpTileIndex.y;

        if (dragStartTileIndex.y > mouseUpTileIndex.y)
        {
            topLeftY = mouseUpTileIndex.y;
            bottomRightY = dragStartTileIndex.y;
        }

        if (bottomRightY - topLeftY < 1)
        {
            bottomRightY = topLeftY + 1;
        }

        return new Bounds()
        {
            topLeft = new Vector2(topLeftX, topLeftY),
            bottomRight = new Vector2(bottomRightX, bottomRightY),
        };
    }

    void Update()
    {
        // The mode is a string constant from the sidebar. MOVE_CAMERA does no per-frame work here.
        switch (GameManager.instance.menuManager.levelBuilderSidebar.mode)
        {
            case LevelBuilderSidebarPanel.LevelBuilderMode.SELECT_OBJECT:
                SelectObjectUpdate();
                break;
            case LevelBuilderSidebarPanel.LevelBuilderMode.PLACE_OBJECT:
                PlaceObjectUpdate();
                break;
            case LevelBuilderSidebarPanel.LevelBuilderMode.MOVE_CAMERA:
                break;
            default:
                // Any mode string outside the three constants throws on every frame.
                throw new System.Exception("Invalid LevelBuilderMode: " + GameManager.instance.menuManager.levelBuilderSidebar.mode);
        }
    }

    private void SelectObjectUpdate()
    {
        if (!mouseIsDown) {
            return;
        }

        // Previous preview tiles are destroyed before the grid is rebuilt, so exactly one grid
        // exists per frame.
        ClearPreview();

        Bounds selectedBounds = GetSelectedBounds();

        for (float xIndex = selectedBounds.topLeft.x; xIndex < selectedBounds.bottomRight.x; xIndex++)
        {
            for (float yIndex = selectedBounds.topLeft.y; yIndex < selectedBounds.bottomRight.y; yIndex++)
            {
                // A preview tile is placed at z = 1 for each index in the bounds and parented
                // under the board.
                GameObject gameObject = Instantiate(selectTilePrefab, new Vector3(xIndex, yIndex, 1), Quaternion.identity);
                gameObject.transform.SetParent(GameManager.instance.boardManager.boardHolder);
                previewGameObjects.Add(gameObject);
            }
        }
    }

    private void PlaceObjectUpdate()
    {
        // The preview and outline are only drawn when the selected sidebar button places tiles,
        // not entities.
        if (mouseIsDown && GameManager.instance.menuManager.levelBuilderSidebar.levelBuilderGameObjectSelectButton.gameObjectType == "tile") {
            // The line object is created once on first use and reused for later drags.
            if (lineObject == null) {
                Color color = Color.blue;
                lineObject = new GameObject("DebugLine");
                lineObject.SetActive(false);
                lineRenderer = lineObject.AddComponent<LineRenderer>();
                // Five points are needed because the last one repeats the first, closing the
                // rectangle.
                lineRenderer.positionCount = 5;
                lineRenderer.startWidth = 0.2f;
                lineRenderer.endWidth = lineRenderer.startWidth;
                lineRenderer.sortingOrder = 1;
                lineRenderer.sortingLayerName = "UI";
                lineRenderer.material = new Material(Shader.Find("Sprites/Diffuse"));
                lineRenderer.material.color = color;
                lineRenderer.startColor = color;
                lineRenderer.endColor= color;
            }

            Vector3 dragStartWorldPos = Camera.main.ScreenToWorldPoint(dragStartPos);
            Vector2 dragStartTileIndex = new Vector2(Mathf.Round(dragStartWorldPos.x), Mathf.Round(dragStartWorldPos.y));

            ClearPreview();

            Vector3 p = dragStartTileIndex;
            Vector3 mouseUpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 mouseUpTileIndex = new Vector3(Mathf.Round(mouseUpPos.x), Mathf.Round(mouseUpPos.y), Mathf.Round(mouseUpPos.z));

            // The corners go start, (start x, cursor y), cursor, (cursor x, start y), and back to
            // start.
            lineRenderer.SetPosition(0, p);
            p = new Vector2(Mathf.Round(dragStartWorldPos.x), Mathf.Round(mouseUpTileIndex.y));
            lineRenderer.SetPosition(1, p);

            p = new Vector2(Mathf.Round(mouseUpTileIndex.x), Mathf.Round(mouseUpTileIndex.y));
            lineRenderer.SetPosition(2, p);

            p = new Vector2(Mathf.Round(mouseUpTileIndex.x), Mathf.Round(dragStartWorldPos.y));
            lineRenderer.SetPosition(3, p);

            p = dragStartTileIndex;
            lineRenderer.SetPosition(4, p);

            // From here the code repeats GetSelectedBounds' ordering and one-tile minimum, using
            // the stored start index.
            lastPreviewVector = dragStartTileIndex;

            float topLeftX = lastPreviewVector.x;
            float bottomRightX = mouseUpTileIndex.x;

            if (lastPreviewVector.x > mouseUpTileIndex.x)
            {
                topLeftX = mouseUpTileIndex.x;
                bottomRightX = lastPreviewVector.x;
            }

            if (bottomRightX - topLeftX < 1)
            {
                bottomRightX = topLeftX + 1;
            }

            float topLeftY = lastPreviewVector.y;
            float bottomRightY = mouseUpTileIndex.y;

            if (lastPreviewVector.y > mouseUpTileIndex.y)
            {
                topLeftY = mouseUpTileIndex.y;
                bottomRightY = lastPreviewVector.y;
            }

            if (bottomRightY - topLeftY < 1)
            {
                bottomRightY = topLeftY + 1;
            }

            for (float xIndex = topLeftX; xIndex < bottomRightX; xIndex++)
            {
                for (float yIndex = topLeftY; yIndex < bottomRightY; yIndex++)
                {
                    GameObject gameObject = Instantiate(selectTilePrefab, new Vector3(xIndex, yIndex, 1), Quaternion.identity);
                    gameObject.transform.SetParent(GameManager.instance.boardManager.boardHolder);
                    previewGameObjects.Add(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Hides and destroys every tracked preview tile, then empties the list.
    /// </summary>
    void ClearPreview()
    {
        foreach (GameObject previewGameObject in previewGameObjects)
        {
            // A destroyed Unity object compares equal to null, so entries already removed
            // elsewhere are skipped.
            if (previewGameObject != null)
            {
                // Destroy only takes effect at the end of the frame, so deactivating first hides
                // the tile immediately.
                previewGameObject.SetActive(false);
                Destroy(previewGameObject);
            }
        }
        previewGameObjects.Clear();
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        switch (GameManager.instance.menuManager.levelBuilderSidebar.mode)
        {
            case LevelBuilderSidebarPanel.LevelBuilderMode.SELECT_OBJECT:
            case LevelBuilderSidebarPanel.LevelBuilderMode.PLACE_OBJECT:
                mouseIsDown = true;
                // Stores Input.mousePosition rather than the event's position, matching the source
                // Update reads for the cursor.
                dragStartPos = Input.mousePosition;
                break;
            case LevelBuilderSidebarPanel.LevelBuilderMode.MOVE_CAMERA:
                break;
            default:
                throw new System.Exception("Invalid LevelBuilderMode: " + GameManager.instance.menuManager.levelBuilderSidebar.mode);
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        switch (GameManager.instance.menuManager.levelBuilderSidebar.mode)
        {
            case LevelBuilderSidebarPanel.LevelBuilderMode.SELECT_OBJECT:
                SelectObjectPointerUp(eventData);
                break;
            case LevelBuilderSidebarPanel.LevelBuilderMode.PLACE_OBJECT:
                PlaceObjectPointerUp(eventData);
                break;
            case LevelBuilderSidebarPanel.LevelBuilderMode.MOVE_CAMERA:
                break;
            default:
                throw new System.Exception("Invalid LevelBuilderMode: " + GameManager.instance.menuManager.levelBuilderSidebar.mode);
        }
    }

    void SelectObjectPointerUp(PointerEventData eventData)
    {
        // The preview tiles are left in place, so the selection stays visible until the next drag
        // clears it.
        mouseIsDown = false;
        // Recomputes the bounds from the press point and the release cursor.
        GameManager.instance.menuManager.levelBuilderSelectedTilesPanel.Show(this.GetSelectedBounds().GetTiles());
    }

    void PlaceObjectPointerUp(PointerEventData eventData)
    {
        GameObject gameObject = null;
        switch (GameManager.instance.menuManager.levelBuilderSidebar.levelBuilderGameObjectSelectButton.gameObjectType)
        {
            case "entity":
                // The entity is placed at the unrounded press point, not at the release point.
                Vector3 dragStartWorldPos = Camera.main.ScreenToWorldPoint(dragStartPos);
                string gameObjectName = GameManager.instance.menuManager.levelBuilderSidebar.levelBuilderGameObjectSelectButton.gameObjectPrefab.name;
                gameObject = GameManager.instance.boardManager.AddEntity(gameObjectName, new Vector3(dragStartWorldPos.x, dragStartWorldPos.y));

                EntityObject entityObject = gameObject.GetComponent<EntityObject>();
                GameManager.instance.menuManager.levelBuilderSelectedEntityPanel.Show(new List<EntityObject> { entityObject });
                break;
            case "tile":
                // Tiles are added at the preview positions, so a tile is placed only for preview
                // tiles that existed on the last frame.
                foreach (var tileGameObject in previewGameObjects) {
                    string tileName = GameManager.instance.menuManager.levelBuilderSidebar.levelBuilderGameObjectSelectButton.gameObjectPrefab.name;
                    gameObject = GameManager.instance.boardManager.AddTile(tileName, new Vector3(tileGameObject.transform.position.x, tileGameObject.transform.position.y));
                }
                break;
        }
        // Runs for both object types, so no preview survives a placement.
        ClearPreview();
        mouseIsDown = false;
    }
}
