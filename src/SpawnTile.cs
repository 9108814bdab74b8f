/*
 * Tile that adds itself to the board manager's spawn list during Setup.
 */
using UnityEngine;

public class SpawnTile : TileObject {

    public SpawnTile() {
        
    }

    public override void Setup() {
        base.Setup();
        GameManager.instance.boardManager.spawnTiles.Add(this);
    }

    private void Start() {
        
    }
}
