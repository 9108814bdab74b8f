/*
 * A MonoBehaviour whose Start and Update are both empty, so it adds no behaviour of its own.
 */
using UnityEngine;
using Ricimi;

public class InGameOverlayCanvas : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }
}
