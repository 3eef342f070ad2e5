/*
 * Lays out a rectangular frame around a content area of the given width and height, using four
 * corner transforms, four stretched edge quads and a back quad. The corner sprite's size offsets
 * the corners outward and shortens the edges. The Set Size context-menu entry reapplies the
 * serialized width and height from the editor.
 */
using UnityEngine;

public class MenuFrame : MonoBehaviour
{
    public Transform topLeftCorner;
    public Transform topRightCorner;
    public Transform bottomLeftCorner;
    public Transform bottomRightCorner;

    public QuadMesh topLine;
    public QuadMesh rightLine;
    public QuadMesh bottomLine;
    public QuadMesh leftLine;

    public QuadMesh back;

    public QuadMesh cornerSprite;

    public float width;
    public float height;

    [ContextMenu("Set Size")]
    void set()
    {
        SetSize(width, height);
    }

    public void SetSize(float width, float height)
    {
        // Corners sit half a corner sprite outside the content edge; e.g. width 200 with a 20-wide
        // corner sprite gives w = 110, placing the corners at x = ±110.
        float w = width / 2 + cornerSprite.MeshScale.x / 2;
        float h = height / 2 + cornerSprite.MeshScale.y / 2;
        topLeftCorner.localPosition = new Vector3(-w, h, topLeftCorner.localPosition.z);
        topRightCorner.localPosition = new Vector3(w, h, topRightCorner.localPosition.z);
        bottomLeftCorner.localPosition = new Vector3(-w, -h, bottomLeftCorner.localPosition.z);
        bottomRightCorner.localPosition = new Vector3(w, -h, bottomRightCorner.localPosition.z);

        // Edges span the content size minus one corner sprite, e.g. 200 - 20 = 180, and keep their
        // existing thickness.
        topLine.MeshScale = new Vector2(width - cornerSprite.MeshScale.x, topLine.MeshScale.y);
        bottomLine.MeshScale = new Vector2(width - cornerSprite.MeshScale.x, bottomLine.MeshScale.y);
        rightLine.MeshScale = leftLine.MeshScale = new Vector2(rightLine.MeshScale.x, height - cornerSprite.MeshScale.y);

        Debug.Log("top=" + topLine.MeshScale.x);

        back.MeshScale = new Vector2(width - 10, height - 10);
    }
}
