/*
 * Shows a bubble over a target object, with a symbol chosen by pitch, and follows the target while
 * fading until its lifetime runs out. Setup chooses the symbol and the target, Update moves and
 * fades both sprites, and Restart refills the lifetime for reuse.
 */
using UnityEngine;

public class SpeechBubble : CTBaseMonoBehavior
{
    public const float MAX_LIFESPAN = 3.0f;

    protected GameObject attachedGameObject;
    public SpriteRenderer symbolSprite;
    public SpriteRenderer bubbleSprite;
    public Sprite sprite0;
    public Sprite sprite1;
    public Sprite sprite2;
    public Sprite sprite3;
    public Sprite sprite4;
    public Sprite sprite5;
    public Sprite sprite6;
    public Sprite sprite7;

    public float secondsToLive = MAX_LIFESPAN;

    private void Start()
    {
    }

    public override string _class_name { get { return "SpeechBubble"; } }

    public void Setup(GameObject _attachedGameObject, int pitch)
    {
        this.attachedGameObject = _attachedGameObject;
        Sprite symbol = null;
        // Pitches 0 to 7 map to sprite0 through sprite7; any other value leaves the symbol empty.
        switch (pitch)
        {
            case 0:
                symbol = sprite0;
                break;
            case 1:
                symbol = sprite1;
                break;
            case 2:
                symbol = sprite2;
                break;
            case 3:
                symbol = sprite3;
                break;
            case 4:
                symbol = sprite4;
                break;
            case 5:
                symbol = sprite5;
                break;
            case 6:
                symbol = sprite6;
                break;
            case 7:
                symbol = sprite7;
                break;
        }
        symbolSprite.sprite = symbol;
    }

    protected void Update()
    {
        if (this.attachedGameObject == null)
        {
            return;
        }
        this.transform.position = attachedGameObject.transform.position;

        // Subtracts the frame's time, so the bubble lives three seconds at any frame rate.
        secondsToLive -= Time.deltaTime;
        if (secondsToLive <= 0)
        {
            attachedGameObject = null;
            this.gameObject.SetActive(false);
        }

        // Alpha is the remaining fraction of MAX_LIFESPAN, so 1.5 seconds left gives 0.5. This
        // still runs on the frame the bubble deactivates.
        Color color = symbolSprite.color;
        color.a = secondsToLive / MAX_LIFESPAN;
        symbolSprite.color = color;
        bubbleSprite.color = color;
    }

    public override void Restart()
    {
        base.Restart();
        this.secondsToLive = MAX_LIFESPAN;
    }


}
