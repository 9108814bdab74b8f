/*
 * Keeps a copy of a target's sprite at a fixed offset below it, following the target's position
 * and rotation. Attach sets the target, copies its sprite, and adds a SpriteMask of that sprite to
 * the target. After MakeMaskable, the shadow shows only inside masks. When the target becomes
 * inactive, the shadow deactivates itself and drops the reference.
 */
using UnityEngine;

public class ShadowObject : CTBaseMonoBehavior
{
    public GameObject attachedGameObject;
    public SpriteRenderer spriteRenderer;
    public Vector3 startScale;
    public Vector3 vectorOffset = new Vector3(0, -.2f);


    private void Start()
    {
        startScale = this.transform.localScale;
    }

    public override string _class_name { get { return "ShadowObject"; } }

    void Update()
	{
        if (attachedGameObject == null)
        {
            return;
        }
        if (attachedGameObject.activeInHierarchy == false)
        {
            this.gameObject.SetActive(false);
            this.attachedGameObject = null;
            return;
        }
        this.transform.position = attachedGameObject.transform.position + this.vectorOffset;
        this.transform.rotation = attachedGameObject.transform.rotation;
    }

    public void MakeMaskable()
    {
        spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
    }

    public void Attach(GameObject _attachedGameObject) {
        // Reuses the current offset, which may be one left by an earlier Attach.
        Attach(_attachedGameObject, vectorOffset);

    }
    public void Attach(GameObject _attachedGameObject, Vector3 _vectorOffset)
    {
        attachedGameObject = _attachedGameObject;
        vectorOffset = _vectorOffset;

        spriteRenderer = GetComponent<SpriteRenderer>();

        SpriteRenderer attachedRenderer = attachedGameObject.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = attachedRenderer.sprite;
        // Each call adds another SpriteMask to the target, and the target must have a
        // SpriteRenderer.
        SpriteMask mask = attachedGameObject.AddComponent<SpriteMask>();
        mask.sprite = attachedRenderer.sprite;
    }

    public void DestroyEvent(WorldEvent worldEvent)
    {
        this.gameObject.SetActive(false);
    }

}
