/*
 * Fades a corpse sprite out over maxAge seconds and then deactivates it. Restart sets the age back
 * to zero so a reused object fades again from full.
 */
using UnityEngine;

public abstract class CorpsBase : CTBaseMonoBehavior
{
    protected float ageSeconds = 0;
    protected SpriteRenderer spriteRenderer;
    protected int maxAge = 5;

    protected void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    void FixedUpdate(){
        ageSeconds += Time.deltaTime;

        Color color = spriteRenderer.color;
        // Alpha falls linearly with age. With maxAge 5, it is 0.5 at 2.5 seconds and reaches 0 as
        // the object deactivates.
        color.a = 1 - (ageSeconds / maxAge);
        spriteRenderer.color = color;


        if(ageSeconds > maxAge)
        {
            gameObject.SetActive(false);
        }
    }

    public Color color
    {
        get
        {
            return spriteRenderer.color;
        }
        set
        {
            spriteRenderer.color = value;
        }
    }
    public override void Restart()
    {
        this.ageSeconds = 0;
    }

}
