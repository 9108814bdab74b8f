/*
 * Draws an expanding, fading ring for a sound. Each frame the volume drops and the size grows
 * until the volume runs out, and then the object deactivates. Restart sets the volume to zero, so
 * Init must follow it before the next Update, or the ring vanishes at once. Volume and pitch are
 * read back through the properties.
 */
using UnityEngine;

public class NoiseObject : CTBaseMonoBehavior
{
    protected const float decipalDecayPerSecond = 0.5f;
    protected const float tileSpreadPerSecond = 5f;

    protected float currSize = 0;
    protected float maxSize = 0;
    protected float startVolume = 1;
    protected float currVolume = 0;

    protected int _pitch;
    
    private bool hasColor = false;

    protected SpriteRenderer spriteRenderer;

    public override string _class_name { get { return "NoiseObject"; } }

    public override void Restart()
    {
        base.Restart();
        this.currSize = .1f;
        this.startVolume = 0;
        this.currVolume = 0;
        _pitch = 0;
        this.hasColor = false;
    }

    public void Init(int pitch, float _startVolume)
    {
        _pitch = pitch;
        startVolume = _startVolume;
        currVolume = startVolume;
    }

	private void Start()
	{
        spriteRenderer = GetComponent<SpriteRenderer>();
        this.hasColor = false;
    }

    public void FindColor()
    {
        if(spriteRenderer == null)
        {
            return;
        }
        Color color = Color.black;
        color.a = .3f;
        spriteRenderer.color = color;

        this.hasColor = true;
    }


    // Update is called once per frame
    void Update()
    {
        // Restart clears hasColor, so the base tint is applied again after reuse. FindColor also
        // waits until Start has fetched the renderer.
        if (this.hasColor == false) {
            this.FindColor();
        }

        // At 0.5 per second, a start volume of 1 lasts two seconds.
        currVolume -= Time.deltaTime * decipalDecayPerSecond;

        if(currVolume <= 0)
        {
            gameObject.SetActive(false);
            return;
        }

        currSize += Time.deltaTime * tileSpreadPerSecond;
        Vector3 newScale = new Vector3(currSize, currSize, 1f);
        this.transform.localScale = newScale;

        Color color = spriteRenderer.color;
        // Alpha falls as the ring widens: size 1 gives 0.2 and size 4 gives 0.05. This replaces
        // the 0.3 alpha set by FindColor.
        color.a = (.2f / currSize);
        spriteRenderer.color = color;
    }

    public float volume
    {
        get
        {
            return currVolume;
        }
    }

    public int pitch
    {
        get
        {
            return _pitch;
        }
    }
}
