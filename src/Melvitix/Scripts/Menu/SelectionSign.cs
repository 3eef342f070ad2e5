/*
 * Highlight sign that frames a selected item. Activate either tweens an already visible sign to
 * the new position and width or, when hidden, snaps it under the given parent at once and shows
 * it. The back quad is kept 6 units wider than the front. Deactivate detaches and hides the sign,
 * and Start configures the three half-second tweens and hides the object.
 */
using UnityEngine;

public class SelectionSign : MonoBehaviour
{
    public Transform myTransform;
    public QuadMesh backMesh;
    public QuadMesh frontMesh;

    public GameObject myGameObject;

    public MoveTo moveTo;
    public MeshScaleTo backScaleTo;
    public MeshScaleTo frontScaleTo;

    private void Start()
    {
        moveTo.Duration = 0.5f;
        moveTo.EaseMode = GalvelioEaseMode.CubicInOut;
        moveTo.MaxPlayCount = 1;
        moveTo.PingPongLoop = false;
        backScaleTo.Duration = 0.5f;
        backScaleTo.EaseMode = GalvelioEaseMode.CubicInOut;
        backScaleTo.MaxPlayCount = 1;
        backScaleTo.PingPongLoop = false;
        frontScaleTo.Duration = 0.5f;
        frontScaleTo.EaseMode = GalvelioEaseMode.CubicInOut;
        frontScaleTo.MaxPlayCount = 1;
        frontScaleTo.PingPongLoop = false;

        myGameObject.SetActive(false);
    }

    public void Activate(Transform parentTransform, Vector3 localPosition, float width)
    {
        // Stops any running tweens so a new selection restarts from the current state.
        moveTo.Stop();
        backScaleTo.Stop();
        frontScaleTo.Stop();

        // Centre is computed from the raw width, before clamping; e.g. x 40 with width 60 gives x
        // 70. z keeps the sign's current depth.
        Vector3 pos = new Vector3(localPosition.x + width / 2, localPosition.y, myTransform.localPosition.z);

        // Width is clamped to at least 80, then gets a margin on both sides; width 60 with margin
        // 10 becomes 100 for the front and 106 for the back.
        width = Mathf.Max(width, 80f);

        width += GeneralSettings.Instance.SelectionMargin * 2;

        Vector2 backScale = new Vector2(width + 6, backMesh.MeshScale.y);
        Vector2 frontScale = new Vector2(width, frontMesh.MeshScale.y);
        if (myGameObject.activeInHierarchy)
        {
            moveTo.Destination = pos;
            moveTo.PlayFromBegining();

            backScaleTo.TargetScale = backScale;
            frontScaleTo.TargetScale = frontScale;
            backScaleTo.PlayFromBegining();
            frontScaleTo.PlayFromBegining();
        }
        else
        {
            // Only the hidden branch reparents; the tween branch keeps the current parent and
            // interprets the destination relative to it.
            myTransform.parent = parentTransform;
            myTransform.localPosition = pos;

            backMesh.MeshScale = backScale;
            frontMesh.MeshScale = frontScale;

            myGameObject.SetActive(true);
        }

    }

    public void Deactivate()
    {
        myTransform.parent = null;
        myGameObject.SetActive(false);
    }

    [ContextMenu("set")]
    void set()
    {
        Activate(null, myTransform.position, 120);
    }
}
