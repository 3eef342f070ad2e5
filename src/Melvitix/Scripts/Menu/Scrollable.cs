using UnityEngine;

public class Scrollable : MonoBehaviour
{
    public Transform contentTransform;
    // how far the content may move on each axis (from 0)
    public Vector2 moveArea;
    // the distance between two slots
    public Vector2 snap;

    public void GotoSlot(int slot)
    {
        Vector3 pos = contentTransform.localPosition;
        if (snap.x != 0)
            pos.x = ClampToArea(-slot * snap.x, moveArea.x);
        if (snap.y != 0)
            pos.y = ClampToArea(-slot * snap.y, moveArea.y);
        contentTransform.localPosition = pos;
    }

    private static float ClampToArea(float value, float area)
    {
        return Mathf.Clamp(value, Mathf.Min(area, 0), Mathf.Max(area, 0));
    }
}
