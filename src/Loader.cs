/*
 * Holds gameManager and soundManager references for the inspector; its Awake runs no code.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    public GameObject gameManager;
    public GameObject soundManager;

    void Awake()
    {
    }
}
