/*
 * Pans the main camera when the player drags over this object, if the camera manager allows
 * panning.
 */
using UnityEngine;

public class BoardGameObject : MonoBehaviour {

    protected Vector3 lastPos;

    Rigidbody2D rb;
    protected float dragSpeed = 2;
    private Vector3 dragOrigin;

    public BoardGameObject() {
        
    }

    private void Start() {
        rb = GetComponent<Rigidbody2D>();
    }

    private void Update() {
    }

    public void OnMouseUp() {
        
    }

    public void OnMouseDrag() {
        if(!GameManager.instance.cameraManager.paningEnabled) {
            return;
        }

        // Subtracting the current mouse position from the origin moves the camera against the
        // drag, so the board follows the cursor. The move is scaled by zoom: with dragSpeed 2 and
        // orthographic size 5, a drag across a tenth of the screen moves 1 world unit.
        Vector3 pos = Camera.main.ScreenToViewportPoint(dragOrigin - Input.mousePosition);
        Vector3 move = new Vector3(
            pos.x * (dragSpeed * Camera.main.orthographicSize),
            pos.y * (dragSpeed * Camera.main.orthographicSize),
            0
        );

        Camera.main.transform.Translate(move, Space.World);
        dragOrigin = Input.mousePosition;
    }

    public void OnMouseDown() {
        if(!GameManager.instance.cameraManager.paningEnabled) {
            return;
        }
        dragOrigin = Input.mousePosition;
    }
    
}
