/*
 * Caches an orthographic camera's visible area in world units at Awake. It exposes that area as
 * sizes and as a rect centred on the camera.
 */
using UnityEngine;

public class CameraInfo : MonoBehaviour
{
    public Camera cam;

    private Transform cameraTransform;
    public Transform CameraTransform { get { return cameraTransform; } }

    private float height;
    public float Height { get { return height; } }

    private float width;
    public float Width { get { return width; } }

    private float halfHeight;
    public float HalfHeight { get { return halfHeight; } }

    private float halfWidth;
    public float HalfWidth { get { return halfWidth; } }

    public Rect Bounds { get { return new Rect(cameraTransform.position.x - halfWidth, cameraTransform.position.y - halfHeight, width, height); } }

    void Awake()
    {
        cameraTransform = cam.transform;
        halfHeight = cam.orthographicSize;
        // E.g. orthographicSize 5 and aspect 1.6 give half sizes 5 and 8, so height 10 and width
        // 16. The sizes stay fixed after Awake, while Bounds follows the camera's current
        // position.
        halfWidth = halfHeight * cam.aspect;

        width = halfWidth * 2;
        height = halfHeight * 2;
    }
}
