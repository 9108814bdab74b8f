/*
 * Floor tile that sends a BURN health change to every grounded entity on each enter and each stay
 * callback. It can be cooled off so that later contacts send a change of zero.
 */
using UnityEngine;

public class LavaTileObject : TileObject {

    protected int damage;
    public ParticleSystem particleSystem;

    public LavaTileObject() : base() {
        
    }

    /// <summary>
    /// When the display settings turn particles off, the particles are stopped and their object is
    /// disabled.
    /// </summary>
    public override void Setup() {
        base.Setup();
        damage = -101;
        friction = 1f;
        if(!GameManager.instance.trainingRoomData.displaySettingsData.particles) {
            particleSystem.Stop();
            particleSystem.gameObject.SetActive(false);
        }
    }

    public override void EntityEnter(WorldEvent worldEvent) {
        base.EntityEnter(worldEvent);
        TestDamage(worldEvent.self);
    }

    public override void EntityStayHack(EntityObject entityObject) {
        base.EntityStayHack(entityObject);
        TestDamage(entityObject);
    }

    public void TestDamage(EntityObject entityObject) {
        // Entities with a positive z are skipped; only those at z 0 or below are hit.
        if(entityObject.transform.position.z > 0) {
            return;
        }

        HealthChangeEvent ev = new HealthChangeEvent(damage, "BURN");
        entityObject.ChangeHealth(ev);
    }

    public void CoolOff() {
        damage = 0;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        sr.color = Color.blue;
    }

}
