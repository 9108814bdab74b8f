/*
 * Base class for UI panels that callers open through a parameterless Show.
 */
using UnityEngine;

public abstract class CTUIBase : MonoBehaviour
{
    public abstract void Show();
}
