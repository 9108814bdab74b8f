using UnityEngine;
using UnityEngine.Events;

public class CameraManager : MonoBehaviour
{
    public Camera camera;
    public bool paningEnabled = true;
    public bool zoomingEnabled = true;
    public UnityEvent onZoomChange = new UnityEvent();
    public Player followPlayer;

    void Awake()
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
    }

    // Runs after the bodies have moved in Update, so the camera sits on the followed bot each frame.
    void LateUpdate()
    {
        if (followPlayer)
        {
            Vector3 pos = followPlayer.transform.position;
            camera.transform.position = new Vector3(pos.x, pos.y, camera.transform.position.z);
        }
    }

    public void FollowPlayer(Player player)
    {
        FollowPlayer(player, "FOLLOW");
    }

    // The mini-map and network-view cameras (other modes) are not in this scene; only FOLLOW moves the main camera.
    public void FollowPlayer(Player player, string mode)
    {
        if (mode != "FOLLOW") return;
        followPlayer = player;
    }

    public void OnZoomChange(UnityAction action)
    {
        onZoomChange.AddListener(action);
    }

    // Lines drawn in world units keep the same width on screen: 0.05 at the default size of 5.
    public float UILineBaseWidth()
    {
        return camera.orthographicSize * 0.01f;
    }
}
