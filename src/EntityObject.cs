/*
 * Base class for every board entity. Start caches the collider and rigidbody, optionally spawns a
 * shadow, and records the starting scale and camera distance. Unity collision and trigger
 * callbacks become WorldEvent objects, each sent to a specific listener and then to the catch-all
 * onWorldEvent. ChangeHealth applies damage and raises death once, after which DetachMe unlinks
 * the entity. FixedUpdate simulates height on z with simple gravity, and Restart readies the
 * entity for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class EntityObject : CTBaseObservableGameObject, ICTGameObject
{
    /// <summary>
    /// UnityEvent subclass carrying a WorldEvent, used for all of the entity's event hooks.
    /// </summary>
    public class WorldEventListener : UnityEvent<WorldEvent>
    {
    }

    public LayerMask blockingLayer;
    public int health = 100;
    public string id;
    public WorldEventListener onHealthChange = new WorldEventListener();
    public WorldEventListener onEnterTile = new WorldEventListener();
    public WorldEventListener onLeaveTile = new WorldEventListener();
    public WorldEventListener onTouchEntity = new WorldEventListener();
    public WorldEventListener onDestroy = new WorldEventListener();
    public WorldEventListener onPing = new WorldEventListener();
    /// <summary>
    /// Catch-all hook: each event raised by this class is also invoked here, after its specific
    /// listener.
    /// </summary>
    public WorldEventListener onWorldEvent = new WorldEventListener();
    protected Vector3 startScale;
    protected float startDist;
    protected float lastDist;
    public BoxCollider2D boxCollider;
    public Rigidbody2D rigidbody2D;
    public ShadowObject shadowObject = null;
    /// <summary>
    /// Vertical speed along z, where z above 0 means the entity is off the ground.
    /// </summary>
    public float zVelosity = 0;
    public bool hasBeenDestroyed = false;

    /// <summary>
    /// Tile whose trigger the entity last entered. Restart and DetachMe clear it after telling the
    /// tile to drop the entity.
    /// </summary>
    public TileObject tile = null;
    protected IList<ITickable> tickables = new List<ITickable>();
    public string _object_base_type => "entity";
    public abstract string _real_type { get; }

    public override string _class_name => _real_type;

    /// <summary>
    /// Health resets to 100 and the health and destroy listeners are cleared, so subclasses that
    /// need those listeners must re-add them after calling base.Restart, as Player does.
    /// </summary>
    public override void Restart()
    {
        base.Restart();
        health = 100;
        hasBeenDestroyed = false;
        onHealthChange.RemoveAllListeners();
        onDestroy.RemoveAllListeners();
        if (tile != null)
        {
            tile.ForceLeaveEntity(this);
            tile = null;
        }
    }

    protected virtual void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        // Shadows are created only when the display setting asks for them and performance mode is
        // off; otherwise shadowObject stays null.
        if (GameManager.instance.trainingRoomData.displaySettingsData.entityShadows && !GameManager.instance.performanceMode)
        {
            GameObject go = GameManager.instance.boardManager.AddMisc(
                "ShadowObject",
                transform.position,
                Quaternion.identity
            );
            shadowObject = go.GetComponent<ShadowObject>();
            shadowObject.transform.SetParent(GameManager.instance.boardManager.boardHolder, false);
            shadowObject.Attach(gameObject);
            shadowObject.transform.localScale = transform.localScale;
        }
        startScale = transform.localScale;
        // Distance along z from the main camera; Camera.main must exist when Start runs.
        startDist = transform.position.z - Camera.main.transform.position.z;
        lastDist = startDist;
    }

    public void ChangeHealth(int change)
    {
        ChangeHealth(new HealthChangeEvent(change));
    }

    public void ChangeHealth(HealthChangeEvent healthChangeEvent)
    {
        health += healthChangeEvent.change;
        // HEALTH_CHANGE is raised before the death check, so listeners see the change even when it
        // is fatal.
        var evt = new WorldHealthChangeEvent("HEALTH_CHANGE", this, healthChangeEvent);
        onHealthChange.Invoke(evt);
        onWorldEvent.Invoke(evt);
        if (health <= 0)
        {
            health = 0;
            // hasBeenDestroyed makes death fire once. Later damage still invokes HEALTH_CHANGE but
            // not I_DIED. The death events run before DetachMe removes those listeners.
            if (!hasBeenDestroyed)
            {
                WorldIDiedEvent diedEvent = new WorldIDiedEvent("I_DIED", this, healthChangeEvent);
                onDestroy.Invoke(diedEvent);
                onWorldEvent.Invoke(diedEvent);
                DetachMe();
            }
            hasBeenDestroyed = true;
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D colider2d)
    {
        if (rigidbody2D == null)
        {
            return;
        }
        TileObject tileObject = colider2d.gameObject.GetComponent<TileObject>();
        if (tileObject)
        {
            Vector3 pos = transform.position;
            // Tile friction is applied only while the entity is on the ground (z exactly 0), so
            // airborne entities keep their current drag.
            if (pos.z.Equals(0))
            {
                rigidbody2D.drag = tileObject.friction;
                rigidbody2D.angularDrag = tileObject.friction;
            }

            tile = tileObject;
            WorldEvent worldEvent = new WorldEvent();
            worldEvent.Init("TILE_ENTER", this);
            worldEvent.tileObject = tileObject;
            worldEvent.colider2d = colider2d;
            // The tile is told about the entity first, then the entity's own listeners are
            // invoked.
            worldEvent.tileObject.EntityEnter(worldEvent);
            onEnterTile.Invoke(worldEvent);
            onWorldEvent.Invoke(worldEvent);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D colider2d)
    {
        if (rigidbody2D == null)
        {
            return;
        }
        TileObject tileObject = colider2d.gameObject.GetComponent<TileObject>();
        if (tileObject)
        {
            Vector3 pos = transform.position;
            if (pos.z.Equals(0))
            {
                rigidbody2D.drag = tileObject.friction;
                rigidbody2D.angularDrag = tileObject.friction;
            }
            WorldEvent worldEvent = new WorldEvent();
            worldEvent.Init("TILE_EXIT", this);
            worldEvent.tileObject = tileObject;
            worldEvent.colider2d = colider2d;
            worldEvent.tileObject.EntityExit(worldEvent);
            onLeaveTile.Invoke(worldEvent);
            onWorldEvent.Invoke(worldEvent);
        }
    }

    /// <summary>
    /// Forwards a ping to the tile the entity stands on, and does nothing when it is on no tile.
    /// </summary>
    public void PingEvent(WorldEvent worldEvent)
    {
        if (tile == null)
        {
            return;
        }
        tile.EntityStayHack(this);
    }

    private void OnCollisionEnter2D(Collision2D collision2D)
    {

        // Touching another entity raises ENTITY_ENTER on onTouchEntity, which the coin and
        // fireball handlers listen to.
        EntityObject entityObject = collision2D.gameObject.GetComponent<EntityObject>();
        if (entityObject)
        {
            WorldEvent worldEvent = new WorldEvent();
            worldEvent.Init("ENTITY_ENTER", this);
            worldEvent.entityObject = entityObject;
            onTouchEntity.Invoke(worldEvent);
            onWorldEvent.Invoke(worldEvent);
        }

        // Unlike the trigger path, a solid tile collision leaves the tile field alone and does not
        // call the tile's EntityEnter.
        TileObject tileObject = collision2D.gameObject.GetComponent<TileObject>();
        if (tileObject)
        {
            Vector3 pos = transform.position;
            if (pos.z.Equals(0))
            {
                rigidbody2D.drag = tileObject.friction;
                rigidbody2D.angularDrag = tileObject.friction;
            }
            WorldEvent worldEvent = new WorldEvent();
            worldEvent.Init("TILE_ENTER", this);
            worldEvent.collision2D = collision2D;
            worldEvent.tileObject = tileObject;
            onEnterTile.Invoke(worldEvent);
            onWorldEvent.Invoke(worldEvent);
        }
    }

    public bool isAlive()
    {
        return !hasBeenDestroyed;
    }

    public virtual void FixedUpdate()
    {
        // While above ground, the vertical speed drops by 0.05 per step. A jump with zVelosity 1
        // from z 0 first lifts to z 1 with no decrement, since z was 0. The next step adds 0.95
        // for 1.95, and so on, until z reaches 0 and both z and the speed are zeroed.
        if (transform.position.z > 0)
        {
            zVelosity -= 0.05f;
        }

        if (!zVelosity.Equals(0))
        {
            Vector3 pos = transform.position;
            pos.z += zVelosity;
            if (pos.z <= 0)
            {
                pos.z = 0;
                zVelosity = 0;
            }
            transform.position = pos;
        }
    }

    public override float OnObserve(string attributeId, Player observerPlayer)
    {
        switch (attributeId)
        {
            case "ENTITY_HEALTH":
                // Health is scaled so that 100 reads as 1.
                return health / 100f;
            default:
                return base.OnObserve(attributeId, observerPlayer);
        }
    }

    public virtual TrainingRoomData.EntityData ToEntityData()
    {
        return new TrainingRoomData.EntityData(transform.position.x, transform.position.y, _real_type);
    }

    public virtual void ParseData(TrainingRoomData.EntityData entityData)
    {
        transform.SetPositionAndRotation(new Vector3(entityData.x, entityData.y), Quaternion.identity);
    }

    public string GetRealType()
    {
        // Strip (Clone) from name
        string unityName = this.name;
        // Uses the GameObject name, so an instance named "FactoryEntity(Clone)" yields
        // "FactoryEntity". Unlike _real_type, the result changes if the object is renamed.
        if (unityName.Contains("(Clone)"))
        {
            unityName = unityName.Replace("(Clone)", string.Empty);
        }
        return unityName;
    }

    /// <summary>
    /// Hides the shadow, makes the tile drop the entity, clears most listeners and removes the id
    /// from the board manager's entities. The GameObject itself is left active.
    /// </summary>
    public virtual void DetachMe()
    {
        if (shadowObject)
        {
            shadowObject.gameObject.SetActive(false);
            shadowObject = null;
        }
        if (tile != null)
        {
            tile.ForceLeaveEntity(this);
            tile = null;
        }
        // Delete listeners
        onDestroy.RemoveAllListeners();
        onEnterTile.RemoveAllListeners();
        onLeaveTile.RemoveAllListeners();
        onWorldEvent.RemoveAllListeners();
        onHealthChange.RemoveAllListeners();
        GameManager.instance.boardManager.entities.Remove(id);
    }


}
