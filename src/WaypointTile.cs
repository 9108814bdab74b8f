/*
 * Tile that puts a living Player, or any Player subclass, to sleep on entry; other entities only
 * get the base contact tracking.
 */
using UnityEngine;

public class WaypointTile : TileObject {

    public WaypointTile() {
        
    }

    private void Start() {
        
    }

    public override void EntityEnter(WorldEvent worldEvent) {
        base.EntityEnter(worldEvent);
        if(!(typeof(Player).IsAssignableFrom(worldEvent.self.GetType()))) {
            return;
        }

        Player p = (Player)worldEvent.self;
        if(!p.isAlive()) {
            return;
        }

        p.SleepMe();
    }
}
