/*
 * Spike floor that switches between DOWN and MIDDLE every five seconds. If an entity steps on it
 * while it is MIDDLE, it rises to UP. In UP it blocks movement and impales grounded entities
 * touching it. The current state sets the sprite, layer and collider mode, and observers read it
 * as -1, 1 or 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpikedFloorTileObject : TileObject {
    public const int STATE_CHANGE_TIME = 5;

    /// <summary>
    /// _timedState follows the clock, while _state is what is shown; contact can raise _state to UP
    /// until the next timed change overwrites it.
    /// </summary>
    protected string _timedState = State.DOWN;
    protected string _state = State.DOWN;

    protected SpriteRenderer spriteRenderer;
    protected BoxCollider2D boxCollider2D;

    protected float cycleTime = -1f;

    protected bool stateCheck;

    protected int damage = -101;

    public SpikedFloorTileObject() {
        
    }

    private void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    public override void Setup() {
        
        base.Setup();
        stateCheck = false;
        friction = 1f;
        // Starts each tile's phase from its row so rows change at different times: y = 7 gives 7 %
        // 5 = 2, so the first change comes about 3 seconds later. The C# remainder keeps the sign,
        // so y = -3 starts at -3.
        cycleTime = transform.position.y % STATE_CHANGE_TIME;
    }

	private void FixedUpdate() {
        // Visuals are applied on the first physics step, after Start has fetched the renderer and
        // collider.
        if(!stateCheck) {
            UpdateState();
            stateCheck = true;
        }

        cycleTime += Time.fixedDeltaTime;
        
        if(cycleTime > STATE_CHANGE_TIME) {
            ChangeState();
            // The timer is reset to zero rather than reduced by five, so any overshoot past five
            // seconds is dropped.
            cycleTime = 0;
        }
    }

    private void ChangeState() {
        switch(_timedState) {
            case State.DOWN:
                _timedState = State.MIDDLE;
                break;
            case State.MIDDLE:
                _timedState = State.DOWN;
                break;
        }
        // Copying the timed state ends any contact-triggered UP.
        _state = _timedState;
        UpdateState();
    }

    private void UpdateState() {
        switch(_state) {
            case State.DOWN:
                spriteRenderer.sprite = GameManager.instance.prefabManager.GetSprite("Spikes1");
                gameObject.layer = LayerMask.NameToLayer("Floor");
                boxCollider2D.isTrigger = true;
                break;
            case State.MIDDLE:
                spriteRenderer.sprite = GameManager.instance.prefabManager.GetSprite("Spikes2");
                gameObject.layer = LayerMask.NameToLayer("Floor");
                boxCollider2D.isTrigger = true;
                break;
            case State.UP:
                gameObject.layer = LayerMask.NameToLayer("Blocking");
                spriteRenderer.sprite = GameManager.instance.prefabManager.GetSprite("Spikes3");
                boxCollider2D.isTrigger = false;
                // Entities already standing on the tile when it rises are hit at once.
                List<EntityObject> ents = GetTouchingEntites();
                foreach(EntityObject e in ents) {
                    TestDamage(e);
                }
                break;
        }
    }

    public override void EntityEnter(WorldEvent worldEvent) {
        // The base call runs first, so the entering entity is already in the touching list when
        // UpdateState damages it on rising.
        base.EntityEnter(worldEvent);
        switch(_state) {
            case State.DOWN:
                break;
            case State.MIDDLE:
                _state = State.UP;
                UpdateState();
                break;
            case State.UP:
                break;
        }
    }

    public void TestDamage(EntityObject entityObject) {
        if(entityObject.transform.position.z > 0) {
            return;
        }

        switch(_state) {
            case State.UP:
            HealthChangeEvent ev = new HealthChangeEvent(damage, "IMPALE");
            entityObject.ChangeHealth(ev);
            break;
        }
    }

    public override float OnObserve(string attributeId, Player observerPlayer) {
        switch(attributeId) {
            case "FLOAT_STATE_1":

            switch(_state) {
                case State.DOWN:
                    return -1;
                case State.MIDDLE:
                    return 1;
                case State.UP:
                    return 0;
            }
            break;
        }

        return base.OnObserve(attributeId, observerPlayer);
    }

    public abstract class State {
        public const string DOWN = "DOWN";
        public const string MIDDLE = "MIDDLE";
        public const string UP = "UP";
    }


}
