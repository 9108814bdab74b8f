/*
 * Base class for game modes, built on GameManager's shared singletons. Start clears the board,
 * rebuilds it from the training room data and sets up the menus. OnInitBot creates a Player entity
 * at the spawn position and hands it to the bot. End removes the bots. Subclasses override
 * GetSpawnPosition, ShowMenus or Tick to change placement, visible menus or per-frame work.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseGameMode
{
    public abstract string type { get; }

    public virtual void Start()
    {
        GameManager.instance.boardManager.Clear();
        GameManager.instance.boardManager.SetupScene(GameManager.instance.trainingRoomData);
        // The menu bar shows the training header itself; it never hides it for other modes.
        GameManager.instance.menuManager.menuBarPanel.trainBasicHeaderMenu.gameObject.SetActive(false);
        ShowMenus();
    }

    protected virtual void ShowMenus()
    {
        // Everything is hidden first, so after Start only the menu bar and footer are shown unless
        // an override shows more.
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.menuManager.menuBarPanel.Show();
        GameManager.instance.menuManager.footerPanel.Show();
    }

    public virtual void Tick() { }

    public virtual void OnInitBot(BotController botController)
    {
        // AttachEntity runs after the body exists and resets the bot's fitness rules, age and life
        // expectancy for this new body.
        GameObject go = GameManager.instance.boardManager.AddEntity("Player", GetSpawnPosition(botController));
        botController.AttachEntity(go.GetComponent<Player>());
    }

    protected virtual Vector3 GetSpawnPosition(BotController botController)
    {
        return RandomSpawnPosition();
    }

    // A spawn tile, else a floor tile, else the centre of the board.
    public static Vector3 RandomSpawnPosition()
    {
        BoardManager boardManager = GameManager.instance.boardManager;
        if (boardManager.spawnTiles.Count > 0)
        {
            return boardManager.spawnTiles[Random.Range(0, boardManager.spawnTiles.Count)].transform.position;
        }
        List<TileObject> tiles = boardManager.GetTiles();
        // Matching is by name prefix, so every tile whose real type name starts with "Floor"
        // counts as a floor.
        List<TileObject> floors = tiles.FindAll(tile => tile.GetRealType().StartsWith("Floor"));
        if (floors.Count > 0)
        {
            return floors[Random.Range(0, floors.Count)].transform.position;
        }
        Vector3 sum = Vector3.zero;
        foreach (TileObject tile in tiles)
        {
            sum += tile.transform.position;
        }
        // With no tiles the sum stays Vector3.zero and is returned without dividing; for example,
        // tiles at (0,0,0) and (2,0,4) give (1,0,2).
        return tiles.Count > 0 ? sum / tiles.Count : sum;
    }

    public virtual void End()
    {
        RemoveAllBots();
    }

    // A body that died before its first Update has no eyes to detach: it is only hidden.
    protected void RemoveBot(BotController botController)
    {
        if (!botController.isSpawned && botController.entity != null)
        {
            botController.entity.gameObject.SetActive(false);
            botController.entity = null;
        }
        // Removal is by id, so the bot's manager entry goes whether or not its body was hidden
        // above.
        GameManager.instance.botManager.Remove(botController.id);
    }

    protected void RemoveAllBots()
    {
        foreach (BotController botController in GameManager.instance.botManager.bots.Values)
        {
            RemoveBot(botController);
        }
        // Runs once after the loop, so every bot has been through RemoveBot before the list is
        // cleaned.
        GameManager.instance.botManager.CleanUpBotList();
    }
}
