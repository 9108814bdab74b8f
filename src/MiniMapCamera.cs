/*
 * Exposes a Player reference in the inspector and has no behaviour of its own.
 */
using UnityEngine;

public class MiniMapCamera : MonoBehaviour {

    public Player player;

	void Start () {
	
	}
}
