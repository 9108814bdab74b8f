/*
 * Indexes the tiles, entities, misc objects and sprites assigned in the inspector by asset name,
 * so other code can fetch them by string. Init must run once before any getter. Each getter throws
 * on an unknown name instead of returning null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrefabManager : MonoBehaviour {

    public GameObject[] tiles;
    public GameObject[] entities;
    public GameObject[] miscGameObjects;
    public Sprite[] sprites;

    public IDictionary<string, GameObject> tileDict = new Dictionary<string, GameObject>();
    public IDictionary<string, GameObject> entityDict = new Dictionary<string, GameObject>();
    public IDictionary<string, GameObject> miscGameObjectDict = new Dictionary<string, GameObject>();

    public IDictionary<string, Sprite> spriteDict = new Dictionary<string, Sprite>();

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so two assets that share a name, or a second Init
    /// call, fail with an exception.
    /// </summary>
    public void Init() {
        
        for(int i = 0; i < tiles.Length; i++) {
            tileDict.Add(tiles[i].name, tiles[i]);
        }
        for(int i = 0; i < entities.Length; i++) {
            entityDict.Add(entities[i].name, entities[i]);
        }
        for(int i = 0; i < miscGameObjects.Length; i++) {
            miscGameObjectDict.Add(miscGameObjects[i].name, miscGameObjects[i]);
        }
        for(int i = 0; i < sprites.Length; i++) {
            spriteDict.Add(sprites[i].name, sprites[i]);
        }

    }

    /// <summary>
    /// Lookups are exact, case-sensitive matches on the asset name, so a prefab named "Player" is
    /// not found by "player".
    /// </summary>
    public GameObject GetEntity(string entityName) {
        if(!entityDict.ContainsKey(entityName)) {
            throw new System.Exception("No Entity found with name: " + entityName);
        }

        return entityDict[entityName];
    }

    public GameObject GetTile(string tileName) {
        if(!tileDict.ContainsKey(tileName)) {
            throw new System.Exception("No tile found with name: " + tileName);
        }
        return tileDict[tileName];
    }

    public GameObject GetMiscGameObject(string objectName) {
        if(!miscGameObjectDict.ContainsKey(objectName)) {
            throw new System.Exception("No MiscGameObject found with name: " + objectName);
        }
        return miscGameObjectDict[objectName];
    }

    /// <summary>
    /// SpikedFloorTileObject fetches its three state sprites through here, so those names must be
    /// in the sprites array.
    /// </summary>
    public Sprite GetSprite(string spriteName) {
        if(!spriteDict.ContainsKey(spriteName)) {
            throw new System.Exception("No SPrite found with name: " + spriteName);
        }
        return spriteDict[spriteName];
    }

}
