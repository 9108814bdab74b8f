/*
 * A timed explosive entity. Restart arms a five-second countdown, and FixedUpdate runs it down
 * each physics step. While it runs, the bomb can emit a noise object once per whole second. At
 * zero it calls Explode, which pushes and damages nearby entities and hides the bomb's sprite.
 * After that the bomb stays active only until its explosion particles finish, then deactivates
 * itself. OnObserve exposes fuse progress to observers.
 */
using UnityEngine;

public class BombEntity : EntityObject
{
    protected const int SECONDS_TO_EXPLODE = 5;
    protected bool hasExploded = false;
    public ParticleSystem fuseParticleSystem;
    public ParticleSystem explosionParticleSystem;
    protected SpriteRenderer spriteRenderer = null;
    protected float explosionRadius = 4f;
    protected bool makeNoise;
    /// <summary>
    /// A value of -1 means the bomb is not armed, and FixedUpdate skips all countdown work until
    /// Restart sets the timer to SECONDS_TO_EXPLODE.
    /// </summary>
    protected float countDownTimer = -1;
    /// <summary>
    /// Whole-second value of the timer at the last noise emission, so noise is made once per second
    /// rather than every step.
    /// </summary>
    protected int lastFullSecond = -1;

    public override string _real_type
    {
        get
        {
            return "BombEntity";
        }
    }

    protected override void Start()
    {
        base.Start();
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (!spriteRenderer)
        {
            throw new System.Exception("No Sprite Render Found");
        }
    }

    
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (countDownTimer.Equals(-1))
        {
            return;
        }
        countDownTimer -= Time.fixedDeltaTime;
        // Once the timer reaches zero this branch runs every step: the first time it explodes, and
        // later steps wait for the explosion particles to die before deactivating the bomb.
        if (countDownTimer <= 0)
        {
            if (!hasExploded)
            {
                Explode();
            }
            else if (!explosionParticleSystem.IsAlive())
            {
                gameObject.SetActive(false);
                return;
            }
            return;
        }
        if (makeNoise)
        {
            // Rounding up gives the current second. At 4.98 s this gives 5, which differs from the
            // initial -1, so a noise is made with magnitude (int)4.98 + 12 = 16. At 3.99 s the
            // second becomes 4 and the magnitude 15, so noises weaken as the fuse runs out.
            int fullTtl = (int)Mathf.Ceil(countDownTimer);
            if (lastFullSecond != fullTtl)
            {
                lastFullSecond = fullTtl;
                int noiseMagnitude = (int)countDownTimer + 12;
                GameObject noise = GameManager.instance.boardManager.AddMisc("NoiseObject", transform.position, Quaternion.identity);
                NoiseObject noiseObject = noise.GetComponent<NoiseObject>();
                // With worldPositionStays false the noise keeps its current local position, now
                // measured relative to the board holder.
                noise.transform.SetParent(GameManager.instance.boardManager.boardHolder, false);
                noiseObject.Init(noiseMagnitude, 3);
            }
        }
    }

    protected void Explode()
    {
        // A circle cast with a zero direction reports every collider overlapping the circle of
        // explosionRadius around the bomb.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, explosionRadius, new Vector3());
        foreach (RaycastHit2D hit in hits)
        {
            if (!hit.collider)
            {
                continue;
            }
            EntityObject entityObject = hit.collider.gameObject.GetComponent<EntityObject>();
            if (entityObject == null)
            {
                continue;
            }
            // Factories are matched by GameObject name rather than _real_type, and they are
            // neither pushed nor damaged.
            if (entityObject.GetRealType() == "FactoryEntity")
            {
                continue;
            }
            // Falloff is linear. An entity 1 unit away with radius 4 gets magnitude 0.75, so its
            // velocity gains 7.5 units pointing away from the bomb and its health changes by -150.
            // At 4 units or more, both the push and the damage are zero.
            float magnitude = Mathf.Clamp01(1f - (Vector2.Distance(entityObject.transform.position, transform.position) / explosionRadius));
            Vector2 blastForce = (entityObject.transform.position - transform.position).normalized * (10f * magnitude);
            entityObject.rigidbody2D.velocity += blastForce;

            int change = (int)Mathf.Round(-200 * magnitude);
            HealthChangeEvent healthChangeEvent = new HealthChangeEvent(change, "EXPLODE");
            // The origin lets death listeners orient their effects, as Player does for corpses.
            healthChangeEvent.originPosition = transform.position;
            entityObject.ChangeHealth(healthChangeEvent);
        }

        // Particles are switched only when the display setting enables them.
        if (GameManager.instance.trainingRoomData.displaySettingsData.particles)
        {
            fuseParticleSystem.Stop();
            explosionParticleSystem.Play();
            explosionParticleSystem.gameObject.SetActive(true);
        }
        
        hasExploded = true;
        // Fetches the renderer again in case Explode runs before Start has cached it.
        if (!spriteRenderer)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            if (!spriteRenderer)
            {
                throw new System.Exception("No Sprite Render Found");
            }
        }
        spriteRenderer.enabled = false;
    }

    public override float OnObserve(string attributeId, Player observerPlayer)
    {
        switch (attributeId)
        {
            case "FLOAT_STATE_1":
                // Fuse progress runs from 0 when just armed to 1 at detonation; with 2.5 s left it
                // reads 1 - 2.5/5 = 0.5.
                return 1 - (countDownTimer / SECONDS_TO_EXPLODE);
            default:
                return base.OnObserve(attributeId, observerPlayer);
        }
    }

    public override void Restart()
    {
        base.Restart();
        hasExploded = false;
        // Setting the timer here arms the bomb and restarts the fuse from the full five seconds.
        countDownTimer = SECONDS_TO_EXPLODE;
        lastFullSecond = -1;
        if (spriteRenderer)
        {
            spriteRenderer.enabled = true;
        }
        // Particle objects follow the display setting. When particles are off, both are hidden;
        // otherwise the fuse plays and any leftover explosion is stopped.
        if (!GameManager.instance.trainingRoomData.displaySettingsData.particles)
        {
            fuseParticleSystem.gameObject.SetActive(false);
            explosionParticleSystem.gameObject.SetActive(false);
        }
        else
        {
            fuseParticleSystem.gameObject.SetActive(true);
            fuseParticleSystem.Play();
            explosionParticleSystem.Stop();
        }
    }

    protected void TriggerTileStayEvent(WorldEvent worldEvent)
    {
        throw new System.Exception("TODO: Rewrite this. I removed it for performance reasons");
    }
}
