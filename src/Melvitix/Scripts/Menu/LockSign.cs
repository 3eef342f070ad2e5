/*
 * An overlay that marks a button as locked. Activate parents it to the button, centres it from the
 * button's size and anchor, sizes its mesh and shows the price. Deactivate hides it again under
 * the pool.
 */
using UnityEngine;

public class LockSign : MonoBehaviour
{
    public GameObject myGameObject;
    public Transform myTransform;
    // anchored at its centre; sized to the button it covers
    public QuadMesh overlayMesh;
    public TextMesh priceText;

    private bool free = true;

    public bool IsFree
    {
        get { return free; }
    }

    public void Activate(Transform parent, Vector2 size, AnchorPoint anchor, int price)
    {
        free = false;
        myTransform.parent = parent;
        Vector2 center = CenterOf(size, anchor);
        myTransform.localPosition = new Vector3(center.x, center.y, -1);
        myTransform.localScale = Vector3.one;
        overlayMesh.MeshScale = size;
        // price is an index into GeneralSettings.priceLevels, and the text shows the value at that
        // level.
        priceText.text = GeneralSettings.Instance.priceLevels[price].ToString();
        myGameObject.SetActive(true);
    }

    public void Deactivate(Transform poolTransform)
    {
        free = true;
        myGameObject.SetActive(false);
        myTransform.parent = poolTransform;
    }

    // the centre of a mesh of that size and anchor, in the mesh's own space
    public static Vector2 CenterOf(Vector2 size, AnchorPoint anchor)
    {
        if (anchor == AnchorPoint.Offset)
            return Vector2.zero;

        // e.g. TopLeft is 12: 12 % 3 is 0, so x is 0.5, and 12 < 20, so y is -0.5; for size (100,
        // 40) the centre is (50, -20).
        int a = (int)anchor;
        float x = a % 3 == 0 ? 0.5f : (a % 3 == 1 ? 0f : -0.5f);
        float y = a < 20 ? -0.5f : (a < 30 ? 0f : 0.5f);
        return new Vector2(x * size.x, y * size.y);
    }
}
