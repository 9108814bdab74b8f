/// <summary>
/// An observable attribute whose value is whatever SetValue last stored, or -1 before any call.
/// </summary>
public class FloatValueAttribute : ObservableAttribute {

    private float _value = -1f;

    public FloatValueAttribute() {

    }

    public void SetValue(float value) {
        _value = value;
    }

    public override float GetValue() {
        return _value;
    }

}
