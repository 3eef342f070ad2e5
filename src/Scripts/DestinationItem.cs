/*
 * The on-body slot that shows the chosen item for one face part, with flags that GameController
 * reads for alpha sliders and change effects.
 */
using UnityEngine;

public class DestinationItem : MonoBehaviour
{
    public UVASingle mySprite;
    public Transform myTransform;

    public bool hasAlphaSlider;
    public bool canRemove;
    public bool hasChangeEffect;
    public bool modelChangingIsLocked;

    [ContextMenu("Collect info")]
    void collectinfo()
    {
        myTransform = transform;
        mySprite = GetComponent<UVASingle>();
    }

    public void SetAlpha(float newValue)
    {
        mySprite.MeshCare.SetAlpha(newValue);
    }
}
