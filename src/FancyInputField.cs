/*
 * Wraps an InputField so its text is read and written through one property.
 */
using UnityEngine.UI;
using UnityEngine;

public class FancyInputField : MonoBehaviour
{
    public InputField inputField;

    public string text {
        get {
            return inputField.text;
        }

        set {
            this.inputField.text = value;
        }
    }
}
