/*
 * A collectible that wanders the board. Each physics step it ages, clears its drag and, when
 * nearly stopped, gets a random push. It deactivates after maxAge seconds. When it collides with a
 * Player, it sends that player a COLLECT world event naming itself and then deactivates.
 */
using UnityEngine;

public class CoinEntity : EntityObject
{
    public override string _real_type
    {
        get
        {
            return "CoinEntity";
        }
    }

    protected void Start()
    {
        base.Start();
        onTouchEntity.AddListener(OnTouchEntityEvent);
    }

    public float ageSeconds = 0;
    public int maxAge = 30;
    private void FixedUpdate()
    {
        ageSeconds += Time.deltaTime;
        if (ageSeconds > maxAge)
        {
            gameObject.SetActive(false);
        }
        // Cancels the tile friction set by EntityObject so the coin keeps sliding.
        if (this.rigidbody2D.drag > 0)
        {
            this.rigidbody2D.drag = 0;
        }
        // Keep things moving
        if (this.rigidbody2D.velocity.magnitude < 1)
        {
            // Picks a random direction at speed 0.5. That speed is still under 1, so later steps
            // keep choosing new directions until something speeds the coin up.
            Vector2 rndVector = new Vector2(0.5f, 0);
            rndVector = Vector2X.Rotate(rndVector, Random.Range(0, 360));

            this.rigidbody2D.velocity = rndVector;
        }
    }

    private void OnTouchEntityEvent(WorldEvent worldEvent)
    {
        if (worldEvent.entityObject._real_type != "Player")
        {
            return;
        }
        Player player = (Player)worldEvent.entityObject;
        WorldEvent eventCollect = new WorldEvent();
        eventCollect.Init("COLLECT", player);
        eventCollect.entityObject = this;
        player.onWorldEvent.Invoke(eventCollect);
        gameObject.SetActive(false);

    }

    public override void Restart()
    {
        base.Restart();
        ageSeconds = 0;
    }
}
