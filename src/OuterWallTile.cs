/*
 * Board-edge tile whose enter and stay handlers only run TileObject's contact bookkeeping;
 * bounceFactor defaults to -1.
 */
using UnityEngine;

public class OuterWallTile : TileObject {

    public float bounceFactor = -1;

    public OuterWallTile() {
        
    }

    public override void EntityEnter(WorldEvent worldEvent) {
        base.EntityEnter(worldEvent);
    }

    public override void EntityStay(WorldEvent worldEvent) {
        base.EntityStay(worldEvent);
    }
}
