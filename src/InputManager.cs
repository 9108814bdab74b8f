/*
 * Halves or doubles the game speed (Time.timeScale) on the minus and equals keys, keeping it
 * between 0.25 and 32.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public const float minTimeScale = 0.25f;
    public const float maxTimeScale = 32f;
    public bool listenToKeyboardInput = true;

    void Update()
    {
        if (!listenToKeyboardInput)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Minus))
        {
            SlowDown();
        }
        if (Input.GetKeyDown(KeyCode.Equals))
        {
            SpeedUp();
        }
    }

    public void ListenToKeyboardInput() { listenToKeyboardInput = true; }
    public void IgnoreKeyboardInput() { listenToKeyboardInput = false; }

    public void SlowDown()
    {
        // From 1, two presses reach 0.5 and then 0.25, where it stays.
        Time.timeScale = Mathf.Max(minTimeScale, Time.timeScale * 0.5f);
    }

    public void SpeedUp()
    {
        // From 1, five presses reach 32, where it stays.
        Time.timeScale = Mathf.Min(maxTimeScale, Time.timeScale * 2f);
    }
}
