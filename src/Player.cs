/*
 * The bot-controlled player entity. It links to a BotController and tints its sprite from the
 * bot's colour and current health. Each Restart re-registers the health and destroy handlers that
 * the base Restart clears. Noise contacts become NOISE_ENTER events, and deaths with a known cause
 * spawn corpse effects oriented from the damage origin. ScoreEvent shows score popups, while
 * SleepMe, DetachBot and DetachMe take the player out of play.
 */
using UnityEngine;

public class Player : EntityObject
{
    public override string _real_type {
        get {
            return "Player";
        }
    }

    protected new SpriteRenderer spriteRenderer = null;

    private Animator animator;
    private int energy; 

    public BotController _bot;
    public BotController bot {
        get {
            return _bot;
        }
    }

    public Vector3 startVector;

    public bool isBeingFollowed = false;
    /// <summary>
    /// The sprite renderer is fetched before base.Start so UpdateColor can use it. startVector
    /// records the spawn position that EntityCollectFitnessRule measures against.
    /// </summary>
    protected new void Start()
    {
        this.animator = GetComponent<Animator>();
        this.spriteRenderer = GetComponent<SpriteRenderer>();       
        base.Start();
        UpdateColor();
        startVector = transform.position;
    }

    public override void Restart()
    {
        base.Restart();
        UpdateColor();
        startVector = transform.position;
        isBeingFollowed = false;
        
        // Added after base.Restart because that call removes all health and destroy listeners;
        // without this, colour updates and corpse effects would stop after a restart.
        onHealthChange.AddListener(_HealthChangeEvent);
        onDestroy.AddListener(DestroyEvent);

    }

    private void DestroyEvent(WorldEvent worldEvent)
    {
        WorldIDiedEvent worldIDiedEvent = (WorldIDiedEvent)worldEvent;
        // blood spatter
        if (worldIDiedEvent.healthChangeEvent == null) {
            return;
        }
        // Corpse effects share their on/off switch with entity shadows and performance mode.
        if (GameManager.instance.trainingRoomData.displaySettingsData.entityShadows && !GameManager.instance.performanceMode) {
            switch (worldIDiedEvent.healthChangeEvent.cause) {
                case "BURN":
                    GameObject obj = GameManager.instance.boardManager.AddMisc("BurnCorps", transform.position, Quaternion.identity);
                    break;
                case "IMPALE":
                case "EXPLODE":
                    obj = GameManager.instance.boardManager.AddMisc("SplatSmeeredCorps", transform.position, Quaternion.identity);
                    SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
                    sr.color = bot.botBiology.color;
                    // Points the smear from the player toward the damage origin; an explosion
                    // directly to the right gives an angle of 0.
                    Vector3 dir = worldIDiedEvent.healthChangeEvent.originPosition - transform.position ;
                    float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                    obj.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                    // Spawns BotPart1Corps through BotPart4Corps, each flung at speed 5 away from
                    // the origin (angle + 180) with up to 30 degrees of random spread.
                    for (int i = 1; i < 5; i++) {
                        obj = GameManager.instance.boardManager.AddMisc("BotPart" + i + "Corps", transform.position, Quaternion.identity);
                        sr = obj.GetComponent<SpriteRenderer>();
                        sr.color = bot.botBiology.color;
                        Rigidbody2D partRigidbody2D = obj.GetComponent<Rigidbody2D>();
                        Vector2 rndVector = new Vector2(5f, 0);
                        rndVector = Vector2X.Rotate(rndVector, angle + 180 + Random.Range(-30, 30));
                        partRigidbody2D.velocity = rndVector;
                    }
                    break;
            }
        }
    }

    private void OnDisable() {
    }

    public void AttachBotController(BotController bot)
    {
        this._bot = bot;
    }

    protected override void OnTriggerEnter2D(Collider2D colider2d)
    {
        // Noise contacts go only to onWorldEvent and return early, so a noise object never goes
        // through the base tile handling.
        NoiseObject noiseObject = colider2d.gameObject.GetComponent<NoiseObject>();
        if (noiseObject) {
            WorldNoiseEvent worldNoiseEvent = new WorldNoiseEvent();
            worldNoiseEvent.Init("NOISE_ENTER", this);
            worldNoiseEvent.colider2d = colider2d;
            worldNoiseEvent.noiseObject = noiseObject;
            onWorldEvent.Invoke(worldNoiseEvent);
            return;
        }
        base.OnTriggerEnter2D(colider2d);
    }

    protected void _HealthChangeEvent(WorldEvent worldEvent)
    {
        UpdateColor();
    }

    protected void UpdateColor()
    {
        if (bot == null)
        {
            return;
        }
        // Each channel is 1 minus bot colour times health fraction. With r 0.8 at health 50, red
        // is 1 - 0.4 = 0.6, and at 0 health the player is white.
        float hPer = health * 0.01f;
        Color color = new Color(
            1 - (bot.botBiology.r * hPer),
            1 - (bot.botBiology.g * hPer),
            1 - (bot.botBiology.b * hPer)
        );
        spriteRenderer.color = color;

    }

    public void Update()
    {
        // The bot is spawned lazily on the first frame it is found unspawned.
        if (bot != null && !bot.isSpawned)
        {
            bot.InitSpawned();
            UpdateColor();
        }
        // Space makes every player jump, through the z velocity handled in
        // EntityObject.FixedUpdate.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            zVelosity = 1;
        }

        if (isBeingFollowed == false)
        {
            return;
        }
    }

    protected void OnMouseDown()
    {
        GameManager.instance.menuManager.botDetailPanel.Show(this.bot);
    }

    public void ScoreEvent(BotFitnessController.BotFitnessScoreEvent botFitnessScoreEvent, BotController botController)
    {
        // Events with a zero score effect never produce a popup.
        if (botFitnessScoreEvent.scoreEffect.Equals(0))
        {
            return;
        }
        string showScoresEvents = GameManager.instance.trainingRoomData.displaySettingsData.showScoresEvents;
        if (showScoresEvents == "ALL" || (showScoresEvents == "SELECTED" && isBeingFollowed))
        {
            GameObject scoreEventText = GameManager.instance.boardManager.AddMisc("ScoreEventText", default(Vector3));
            // The popup is detached, activated, then placed under the overlay canvas keeping its
            // local transform.
            scoreEventText.transform.SetParent(null);
            scoreEventText.SetActive(true);
            scoreEventText.transform.SetParent(GameManager.instance.menuManager.inGameOverlayCanvas.transform, false);
            ScoreEventText scoreEventTextView = scoreEventText.GetComponent<ScoreEventText>();
            scoreEventTextView.Setup(botFitnessScoreEvent, this);
        }
    }


    public void SleepMe()
    {
        SleepMe("I_DIED");
    }

    /// <summary>
    /// Raises a death event with the given reason and no health change, then marks the player dead
    /// and detaches it. Listeners run before DetachMe removes them.
    /// </summary>
    public void SleepMe(string reason)
    {
        WorldIDiedEvent worldIDiedEvent = new WorldIDiedEvent(reason, this, null);
        worldIDiedEvent.Init(reason, this);

        onDestroy.Invoke(worldIDiedEvent);
        onWorldEvent.Invoke(worldIDiedEvent);

        health = 0;
        hasBeenDestroyed = true;
        DetachMe();

    }

    /// <summary>
    /// Requires an attached bot. The eyes and the player object are deactivated only while the
    /// player is active in the hierarchy, then the bot link is cleared.
    /// </summary>
    public void DetachBot()
    {
        foreach (Eye eye in bot.botEyeManager.eyes.Values)
        {
            if (gameObject.activeInHierarchy)
            {
                eye.gameObject.SetActive(false);
            }
        }
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
        this._bot = null;
    }

    public override void DetachMe()
    {
        base.DetachMe();
        // A followed player also clears the diagnostic debug lines.
        if (isBeingFollowed)
        {
            GameManager.instance.diagnosticManager.ClearDebugLines();
        }
    }

}
