/*
 * Tile type that only runs TileObject's default setup.
 */
using UnityEngine;

public class PresurePlateTile : TileObject {

    public PresurePlateTile() {
        
    }

    public override void Setup() {
        base.Setup();
    }

    private void Start() {
        
    }
}
