/*
 * Base for board tiles. It tracks which entities are on the tile through enter and exit events and
 * draws a shadow when a taller tile sits above it. It also exports its grid position and type
 * name, and tells an observing bot whether it has entered this tile before. Subclasses hook Setup,
 * EntityEnter, EntityStay and EntityStayHack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileObject : CTBaseObservableGameObject, ICTGameObject {

    public float z2D {
        get {
            return _z2D;
        }
    }

    private List<EntityObject> _touchingEntities = new List<EntityObject>();

    private BoxCollider2D boxCollider;

    public string id;
    public TileGroup tileGroup;
    public float friction = 1f;

    /// <summary>
    /// Height used for shadow casting; z2D exposes it read-only.
    /// </summary>
    public float _z2D = 1;

    public override string _class_name {
        get {
            return GetRealType();
        }
    }

    public virtual void Setup() {

    }

    private void Start() {
        boxCollider = GetComponent<BoxCollider2D>();
        DrawShadows();
    }

    protected void DrawShadows() {
        if(!GameManager.instance.trainingRoomData.displaySettingsData.tileShadows) {
            return;
        }

        // Looks at the tile one row up. The (int) casts truncate toward zero, so 2.9 becomes 2 and
        // -0.5 becomes 0.
        TileObject tileAbove = GameManager.instance.boardManager.GetTile(
            (int)transform.position.x,
            (int)transform.position.y+1
        );


        // A shadow is added only when that neighbour is taller; it is parented to this tile with a
        // 0.8 vertical offset.
        if(tileAbove != null && tileAbove.z2D > z2D) {
            GameObject shadowGameObject = GameManager.instance.boardManager.AddMisc("ShadowObject", transform.position, Quaternion.identity);
            ShadowObject shadowObject = shadowGameObject.GetComponent<ShadowObject>();
            shadowObject.transform.SetParent(transform, false);
            shadowObject.Attach(gameObject, new Vector3(0f, .8f));
            shadowObject.MakeMaskable();
        }

        
    }

    public virtual void EntityStayHack(EntityObject entityObject) {

    }

    /// <summary>
    /// Keeps entities whose current tile is less than one unit away on both axes, with both bounds
    /// excluded. For a tile at (3,4), an entity on (3,4) is kept but one on (4,4) is not, since 4
    /// &gt;= 3 + 1. Entities without a tile are skipped.
    /// </summary>
    public List<EntityObject> GetTouchingEntites() {
        List<EntityObject> touchingEnts = new List<EntityObject>();

        foreach(EntityObject e in _touchingEntities) {
            if(e.tile == null) {
                continue;
            }
            if(e.tile.transform.position.x <= transform.position.x - 1) {
                continue;
            }
            if(e.tile.transform.position.x >= transform.position.x + 1) {
                continue;
            }
            if(e.tile.transform.position.y <= transform.position.y - 1) {
                continue;
            }
            if(e.tile.transform.position.y >= transform.position.y + 1) {
                continue;
            }

            touchingEnts.Add(e);
        }

        return touchingEnts;
    }

    public virtual void EntityEnter(WorldEvent worldEvent) {
        // The Contains check keeps each entity in the list only once, even if enter fires again.
        if(!_touchingEntities.Contains(worldEvent.self)) {
            _touchingEntities.Add(worldEvent.self);
        }
        
    }

    public virtual void EntityStay(WorldEvent worldEvent) {

    }

    public virtual void EntityExit(WorldEvent worldEvent) {
        _touchingEntities.Remove(worldEvent.self);
    }

    public class TileGroup {
        public string id;
        public List<TileObject> tiles = new List<TileObject>();
    }

    /// <summary>
    /// Removes an entity without an exit event.
    /// </summary>
    public void ForceLeaveEntity(EntityObject entityObject) {
        _touchingEntities.Remove(entityObject);
    }


    protected void OnMouseDown() {
        
    }

    public virtual TrainingRoomData.Tile ToTileData() {
        return new TrainingRoomData.Tile(
            (int)transform.position.x,
            (int)transform.position.y,
            GetRealType()
        );
    }

    /// <summary>
    /// Strips the "(Clone)" suffix Unity adds to instantiated objects, so a clone of "Lava" reports
    /// "Lava".
    /// </summary>
    public string GetRealType() {
        string name = gameObject.name;
        if(name.Contains("(Clone)")) {
            name = name.Replace("(Clone)", string.Empty);
        }
        return name;
    }

    public string _object_base_type {
        get {
            return "tile";
        }
    }

    public override float OnObserve(string attributeId, Player observerPlayer) {

        switch(attributeId) {
            // Returns 1 when the observer's bot memory records entering this tile; otherwise it
            // falls through to the base answer.
            case "CAN_SEE_TILE_PREV_ENTERED":
            BotMemory.BotTileMemory tileMemory = observerPlayer.bot.memory.GetTileMemory(
                (int)transform.position.x,
                (int)transform.position.y
            );

            if(tileMemory != null) {
                if(tileMemory.hasEntered) {
                    return 1f;
                }
            }
            
            break;
        }
        
        return base.OnObserve(attributeId, observerPlayer);
    }
}
