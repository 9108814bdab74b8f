using UnityEngine;

public abstract class CTBaseObservableGameObject : CTBaseMonoBehavior
{
    // The base answer: 1 to being seen at all, -1 for an attribute this object has no value for.
    public virtual float OnObserve(string attributeId, Player observerPlayer)
    {
        return attributeId == "CAN_SEE" ? 1f : -1f;
    }

    public virtual void MarkDiagnostic(Color color)
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer)
        {
            GameManager.instance.diagnosticManager.MarkDiagnostic(spriteRenderer, color);
        }
    }
}
