/// <summary>
/// An observable attribute whose GetValue always returns -1.
/// </summary>
public class RealTypeOA : ObservableAttribute {

    public RealTypeOA() {
        
    }

    public override float GetValue() {
        return -1f;
    }
}
