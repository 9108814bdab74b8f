/*
 * Base for values a game object exposes to observers. Subclasses supply GetValue, and Attach and
 * Detach bind or clear the owning object. Construction registers the class name with the game's
 * garbage collector and finalization deregisters it.
 */
using UnityEngine;

public abstract class ObservableAttribute {

    public const string _class_name = "ObservableAttribute";

    public string observableMethod;

    public string attribueId;
    public string attributeType;

    protected CTBaseObservableGameObject cTGameObject;

    public ObservableAttribute() {
        GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
    }

    public void Attach(CTBaseObservableGameObject _cTGameObject) {
        cTGameObject = _cTGameObject;
    }

    public void Detach() {
        cTGameObject = null;
    }

    public abstract float GetValue();

    ~ObservableAttribute() {
        GameManager.instance.garbageCollector.DeregisterObject(_class_name);
    }

    public class ObservableMethod {
        public const string SEE = "SEE";
        public const string HEAR = "HEAR";
    }
}
