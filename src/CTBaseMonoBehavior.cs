using UnityEngine;

public abstract class CTBaseMonoBehavior : MonoBehaviour
{
    public abstract string _class_name { get; }
    // Called when a pooled object is taken out again; subclasses reset their own state.
    public virtual void Restart() { }
    public virtual void OnDestroy() { }
}
