/*
 * Models a bot's cone of vision as a four-point trigger polygon that follows its player every
 * frame, and lists the observable objects whose colliders are inside it. Physics enter and exit
 * callbacks add and remove entries, PolyHits prunes inactive ones before handing the list out, and
 * ResetCache empties it. Init must run before the first Update, which reads player.
 */
using System.Collections.Generic;
using UnityEngine;

public class Eye : CTBaseMonoBehavior
{
    /// <summary>
    /// Pairs a collider with an observable; each instance registers with GameManager's
    /// garbageCollector under "Eye_RaycastHitEvent" when built and deregisters in its finalizer.
    /// </summary>
    public class EyeObserveEvent
    {
        public Collider2D colider2d;
        protected CTBaseObservableGameObject _observable;

        public EyeObserveEvent()
        {
            GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
        }

        public CTBaseObservableGameObject observable
        {
            get
            {
                return _observable;
            }

            set
            {
                _observable = value;
            }
        }

        public string _class_name
        {
            get
            {
                return "Eye_RaycastHitEvent";
            }
        }

        public void OnDestroy()
        {
        }

        ~EyeObserveEvent()
        {
            OnDestroy();
            GameManager.instance.garbageCollector.DeregisterObject(_class_name);
        }
    }

    protected PolygonCollider2D polygonCollider2D;
    protected BotBiologyData.EyeData _eyeData;
    public Player player;
    /// <summary>
    /// Can hold the same observable more than once, because each enter adds without checking and
    /// each exit removes only one copy.
    /// </summary>
    public List<CTBaseObservableGameObject> currentlyObserved = new List<CTBaseObservableGameObject>();
    protected bool hasSearched = false;

    public override string _class_name
    {
        get
        {
            return "Eye";
        }
    }

    public BotBiologyData.EyeData eyeData
    {
        get
        {
            return _eyeData;
        }
    }

    public void Init(BotBiologyData.EyeData eyeData, Player _player)
    {
        this.player = _player;
        this._eyeData = eyeData;
        this.ResetCache();
        this.polygonCollider2D = GetComponent<PolygonCollider2D>();
        // Example: startDistance 1, visionDistance 4, angle 0 and angularSpread 30 give start
        // (1,0) and end (5,0), each rotated by +30 and -30, which forms a quad from the near edge
        // to the far edge. The corners run in order around the outline, and they are local, so the
        // player rotation copied in Update turns the whole cone.
        Vector2[] points = new Vector2[4];
        Vector2 startPos = new Vector2(eyeData.startDistance, 0);
        Vector2 endPos = new Vector2(eyeData.visionDistance + eyeData.startDistance, 0);
        float rot = eyeData.angle;
        points[0] = startPos.Rotate(rot + eyeData.angularSpread);
        points[1] = endPos.Rotate(rot + eyeData.angularSpread);
        points[2] = endPos.Rotate(rot - eyeData.angularSpread);
        points[3] = startPos.Rotate(rot - eyeData.angularSpread);
        this.polygonCollider2D.points = points;
    }

    void Update()
    {
        // Copying the player's pose each frame keeps the cone on the bot, since the collider is
        // parented to the board and not to the player.
        this.transform.SetPositionAndRotation(this.player.transform.position, this.player.transform.rotation);
    }

    protected virtual void OnTriggerEnter2D(Collider2D colider2d)
    {
        var observable = colider2d.gameObject.GetComponent<CTBaseObservableGameObject>();
        // Unity's bool conversion makes this false when the object lacks the component.
        if (observable)
        {
            currentlyObserved.Add(observable);
        }
    }

    /// <summary>
    /// Collisions feed the same list as triggers, so an object that hits both ways is counted
    /// twice.
    /// </summary>
    protected virtual void OnCollisionEnter2D(Collision2D collision2D)
    {
        var observable = collision2D.gameObject.GetComponent<CTBaseObservableGameObject>();
        if (observable)
        {
            currentlyObserved.Add(observable);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D colider2d)
    {
        var observable = colider2d.gameObject.GetComponent<CTBaseObservableGameObject>();
        if (observable)
        {
            currentlyObserved.Remove(observable);
        }
    }

    protected virtual void OnCollisionExit2D(Collision2D collision2D)
    {
        var observable = collision2D.gameObject.GetComponent<CTBaseObservableGameObject>();
        if (observable)
        {
            currentlyObserved.Remove(observable);
        }
    }

    public List<CTBaseObservableGameObject> PolyHits()
    {
        // Inactive entries are gathered first and removed afterwards, because removing from a list
        // inside its own foreach throws.
        var remList = new List<CTBaseObservableGameObject>();
        foreach (CTBaseObservableGameObject observable in this.currentlyObserved)
        {
            if (!observable.gameObject.activeInHierarchy)
            {
                remList.Add(observable);
            }
        }
        foreach (CTBaseObservableGameObject observable in remList)
        {
            this.currentlyObserved.Remove(observable);
        }
        // Returns the live list, not a copy: callers see later enter and exit changes, and editing
        // the list changes this eye's state.
        return this.currentlyObserved;
    }

    public void ResetCache()
    {
        for (int i = 0; i < currentlyObserved.Count; i++)
        {
            currentlyObserved[i] = null;
        }
        currentlyObserved.Clear();
        // Init calls this, so an eye taken back from the pool starts with no stale observations.
        hasSearched = false;
    }

    public void MarkDiagnostic(BotController bot, Color color)
    {
        foreach (CTBaseObservableGameObject observable in currentlyObserved)
        {
            observable.MarkDiagnostic(color);
        }
    }

    public void DrawDebug(BotController bot, Color color)
    {
        Vector2 startPos = new Vector2(eyeData.startDistance, 0);
        Vector2 endPos = new Vector2(eyeData.visionDistance + eyeData.startDistance, 0);
        // Rotation here is the rigidbody's plus the eye angle, because these points are placed in
        // world space by hand rather than through the collider's transform.
        float eyeDataRot = bot.entity.rigidbody2D.rotation + eyeData.angle;

        // Four segments follow: the +spread side, the -spread side, the far edge and the near
        // edge.
        GameManager.instance.diagnosticManager.DrawDebug(
            startPos.Rotate(eyeDataRot + eyeData.angularSpread) + (Vector2) bot.entity.rigidbody2D.transform.position,
            endPos.Rotate(eyeDataRot + eyeData.angularSpread) + (Vector2) bot.entity.rigidbody2D.transform.position,
            color
        );

        GameManager.instance.diagnosticManager.DrawDebug(
            startPos.Rotate(eyeDataRot - eyeData.angularSpread) + (Vector2) bot.entity.rigidbody2D.transform.position,
            endPos.Rotate(eyeDataRot - eyeData.angularSpread) + (Vector2) bot.entity.rigidbody2D.transform.position,
            color
        );

        GameManager.instance.diagnosticManager.DrawDebug(
            endPos.Rotate(eyeDataRot + eyeData.angularSpread) + (Vector2) bot.entity.rigidbody2D.transform.position,
            endPos.Rotate(eyeDataRot - eyeData.angularSpread) + (Vector2) bot.entity.rigidbody2D.transform.position,
            color
        );

        GameManager.instance.diagnosticManager.DrawDebug(
            startPos.Rotate(eyeDataRot + eyeData.angularSpread) + (Vector2) bot.entity.rigidbody2D.transform.position,
            startPos.Rotate(eyeDataRot - eyeData.angularSpread) + (Vector2) bot.entity.rigidbody2D.transform.position,
            color
        );
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        this._eyeData = null;
        this.currentlyObserved.Clear();
        this.currentlyObserved = null;
        this.player = null;
    }
}
