/*
 * Builds and tracks the playing board: tiles sit in a sparse grid keyed by integer x and then y,
 * while entities and miscellaneous objects come from per-prefab object pools and are parented to
 * boardHolder. SetupScene fills the board from saved room data and must run first, because it sets
 * boardHolder. SaveTrainingRoom writes grid tiles and factory entities back into the game's
 * current room data, and Clear deactivates everything so pooled objects can be handed out again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class BoardManager : MonoBehaviour
{
    public Transform boardHolder;
    public BoardGameObject boardGameObject;
    public IDictionary<string, GameObject> tileDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// Sparse map from truncated x to truncated y to tile; a missing column or row means there is
    /// no tile at that spot.
    /// </summary>
    IDictionary<int, IDictionary<int, TileObject>> grid = new Dictionary<int, IDictionary<int, TileObject>>();
    public List<SpawnTile> spawnTiles = new List<SpawnTile>();
    /// <summary>
    /// One pool per prefab name, shared by AddEntity and AddMisc, so whichever method first sees a
    /// name decides which prefab source fills that pool.
    /// </summary>
    public IDictionary<string, ObjectPoolCollection> objectPoolCollections = new Dictionary<string, ObjectPoolCollection>();
    public IDictionary<string, EntityObject> entities = new Dictionary<string, EntityObject>();

    public void SetupScene(TrainingRoomData trainingRoomData)
    {
        boardHolder = this.boardGameObject.gameObject.transform;
        for (int index = 0; index < trainingRoomData.tiles.Count; index++)
        {
            TrainingRoomData.Tile tileData = trainingRoomData.tiles[index];
            AddTile(tileData.type, new Vector3(tileData.x, tileData.y));
        }
        for (int index = 0; index < trainingRoomData.entities.Count; index++)
        {
            TrainingRoomData.EntityData entityData = trainingRoomData.entities[index];
            switch (entityData.type)
            {
                case "Player":
                    break;
                default:
                    GameObject entityGameObject = AddEntity(entityData.type, new Vector3(entityData.x, entityData.y, 0), Quaternion.identity);
                    EntityObject entity = entityGameObject.GetComponent<EntityObject>();
                    // ParseData runs after AddEntity has already restarted the object and
                    // registered it under an id.
                    entity.ParseData(entityData);
                    break;
            }
        }
    }

    public TileObject GetTile(int x, int y)
    {
        if (!grid.ContainsKey(x))
        {
            return null;
        }
        if (!grid[x].ContainsKey(y))
        {
            return null;
        }
        return grid[x][y];
    }

    public List<TileObject> GetTiles()
    {
        var tiles = new List<TileObject>();
        foreach (int x in grid.Keys)
        {
            foreach (int y in grid[x].Keys)
            {
                tiles.Add(grid[x][y]);
            }
        }
        return tiles;
    }

    public GameObject AddEntity(string prefabName, Vector3 vector)
    {
        return AddEntity(prefabName, vector, Quaternion.identity);
    }
    public GameObject AddEntity(string prefabName, Vector3 vector, Quaternion rot)
    {
        if (!objectPoolCollections.ContainsKey(prefabName))
        {
            objectPoolCollections.Add(prefabName, new ObjectPoolCollection());
            objectPoolCollections[prefabName].prefab = GameManager.instance.prefabManager.GetEntity(prefabName);
        }
        // A null result means the pool has nothing to reuse, so a new instance is created and
        // recorded in the pool.
        GameObject entityGameObject = objectPoolCollections[prefabName].GetInActive();
        if (entityGameObject == null)
        {
            entityGameObject = Instantiate(objectPoolCollections[prefabName].prefab, vector, rot);
            entityGameObject.transform.SetParent(boardHolder);
            objectPoolCollections[prefabName].objects.Add(entityGameObject);
        }
        else
        {
            entityGameObject.transform.SetPositionAndRotation(vector, rot);
            entityGameObject.SetActive(true);
        }

        EntityObject entityObject = entityGameObject.GetComponent<EntityObject>();
        entityObject.Restart();
        if (entityObject.id == null || entityObject.id.Length == 0)
        {
            // Example: with three entities registered, an unnamed FactoryEntity gets
            // "FactoryEntity_3".
            entityObject.id = entityObject._real_type + "_" + entities.Count;
        }
        // Suffixes accumulate: if "FactoryEntity_3" is taken it tries "FactoryEntity_3_0", then
        // "FactoryEntity_3_0_1", and so on for up to 20 tries; a clash left after that makes the
        // Add below throw.
        for (int ii = 0; entities.ContainsKey(entityObject.id) && ii < 20; ii++)
        {
            entityObject.id = entityObject.id + "_" + ii;
        }
        this.entities.Add(entityObject.id, entityObject);
        return entityGameObject;
    }

    public GameObject AddMisc(string prefabName, Vector3 vector)
    {
        return AddMisc(prefabName, vector, Quaternion.identity);
    }
    public GameObject AddMisc(string prefabName, Vector3 vector, Quaternion rot)
    {
        if (!objectPoolCollections.ContainsKey(prefabName))
        {
            objectPoolCollections.Add(prefabName, new ObjectPoolCollection());
            objectPoolCollections[prefabName].prefab = GameManager.instance.prefabManager.GetMiscGameObject(prefabName);
        }
        // Unlike AddEntity, Restart runs only on reused objects, which must carry a
        // CTBaseMonoBehavior, and misc objects are never put in the entities map.
        GameObject miscGameObject = objectPoolCollections[prefabName].GetInActive();
        if (miscGameObject == null)
        {
            miscGameObject = Instantiate(objectPoolCollections[prefabName].prefab, vector, rot);
            miscGameObject.transform.SetParent(boardHolder);
            objectPoolCollections[prefabName].objects.Add(miscGameObject);
        }
        else
        {
            miscGameObject.transform.SetPositionAndRotation(vector, rot);
            miscGameObject.SetActive(true);
            CTBaseMonoBehavior baseMonoBehavior = miscGameObject.GetComponent<CTBaseMonoBehavior>();
            baseMonoBehavior.Restart();
        }
        return miscGameObject;
    }

    public GameObject AddTile(string prefabName, Vector3 vector)
    {
        GameObject tilePrefab = GameManager.instance.prefabManager.GetTile(prefabName);
        // Tiles are not pooled: every call instantiates a new object.
        GameObject tileGameObject = Instantiate(tilePrefab, vector, Quaternion.identity);
        tileGameObject.transform.SetParent(boardHolder);
        // The int casts truncate the coordinates, so x 2.7 goes to column 2 and -0.5 to column 0.
        if (!grid.ContainsKey((int)vector.x))
        {
            grid.Add((int)vector.x, new Dictionary<int, TileObject>());
        }
        if (grid[(int)vector.x].ContainsKey((int)vector.y))
        {
            if (grid[(int)vector.x][(int)vector.y] != null)
            {
                TileObject oldTile = grid[(int)vector.x][(int)vector.y];
                // A replaced tile is only deactivated and dropped from the grid; it stays under
                // boardHolder.
                oldTile.gameObject.SetActive(false);
            }
            grid[(int)vector.x].Remove((int)vector.y);
        }
        TileObject tileObject = tileGameObject.GetComponent<TileObject>();
        tileObject.Setup();
        grid[(int)vector.x].Add((int)vector.y, tileObject);
        return tileGameObject;
    }

    public TrainingRoomData SaveTrainingRoom()
    {
        // save tile data
        var curData = GameManager.instance.trainingRoomData;
        // Edits the game's current room data in place and returns that same object.
        curData.tiles = new List<TrainingRoomData.Tile>();
        foreach (int x in grid.Keys)
        {
            foreach (int y in grid[x].Keys)
            {
                TileObject tile = grid[x][y];
                if (tile != null)
                {
                    curData.tiles.Add(tile.ToTileData());
                }
            }
        }
        // save entity data
        curData.entities = new List<TrainingRoomData.EntityData>();
        foreach (EntityObject entity in entities.Values)
        {
            // Only entities whose _real_type is FactoryEntity are written back; every other kind
            // is left out of the saved room.
            switch (entity._real_type)
            {
                case "FactoryEntity":
                    Debug.Log("Saving Entity: " + entity.name);
                    curData.entities.Add(entity.ToEntityData());
                    break;
                default:
                    break;
            }
        }

        return curData;
    }

    public void Clear()
    {
        // Goes through GameManager's board manager rather than this instance; a null boardHolder,
        // as before SetupScene runs, leaves everything untouched.
        if (GameManager.instance.boardManager.boardHolder == null)
        {
            return;
        }

        foreach (Transform child in GameManager.instance.boardManager.boardHolder.transform)
        {
            // Deactivating children leaves pooled objects in their pools for reuse, and old tiles
            // remain as inactive children.
            child.gameObject.SetActive(false);
        }
        foreach (EntityObject entity in entities.Values)
        {
            if (entity != null)
            {
                entity.gameObject.SetActive(false);
            }
        }
        // Pools are kept, but the entity map is emptied, so generated ids count from zero again.
        entities.Clear();
        spawnTiles.Clear();
        grid = new Dictionary<int, IDictionary<int, TileObject>>();
    }
}
