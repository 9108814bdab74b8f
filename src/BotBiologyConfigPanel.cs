/*
 * MonoBehaviour panel with empty Start and Update hooks.
 */
using UnityEngine;

public class BotBiologyConfigPanel : MonoBehaviour {

    public BotBiologyConfigPanel() {
        
    }

    private void Start() {
        
    }

    private void Update() {
        
    }

}
