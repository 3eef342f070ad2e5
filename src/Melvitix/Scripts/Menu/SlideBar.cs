/*
 * A slider for a value from 0 to 1. Touching the knob's collider starts a drag. From then on every
 * touch move, on the knob or off it, sets the value from the finger's x travel and raises
 * OnValueChange, and letting go raises OnReleased. Start registers with UIManager's touchAgent, so
 * that agent must already exist.
 */
using UnityEngine;

public class SlideBar : MonoBehaviour
{
    public GameObject myGameObject;
    // the knob moves along the bar's x from 0 (value 0) to length (value 1)
    public Transform knobTransform;
    public BoxCollider knobCollider;
    // shows the colour whose alpha is set
    public QuadMesh colorMesh;
    public float length;

    public delegate void valueChanged(float value);
    public event valueChanged OnValueChange;
    public event valueChanged OnReleased;

    private float value;
    private bool dragging;
    private float startTouchX;
    private float startValue;

    private void Start()
    {
        UIManager.Instance.touchAgent.RegisterColliderHandler(knobCollider, new TouchAgent.HandleColliderTouchEvent(KnobTouched));
        UIManager.Instance.touchAgent.OnTouchEvent += touchAgent_OnTouchEvent;
    }

    public void Activate(int partIndex, float value, Color colour)
    {
        // Clears a drag left over from an earlier showing.
        dragging = false;
        colorMesh.SolidColor = colour;
        SetValue(value);
        myGameObject.SetActive(true);
    }

    public void Deactivate()
    {
        // Hiding mid-drag ends the drag without raising OnReleased.
        dragging = false;
        myGameObject.SetActive(false);
    }

    private void SetValue(float newValue)
    {
        value = Mathf.Clamp01(newValue);
        knobTransform.localPosition = new Vector3(value * length, knobTransform.localPosition.y, knobTransform.localPosition.z);
    }

    private void KnobTouched(ref TouchAgent.FingerTracker f, TouchAgent.ColliderTouchEvent e)
    {
        if (e == TouchAgent.ColliderTouchEvent.Touched)
        {
            dragging = true;
            startTouchX = f.CamSpacePos.x;
            startValue = value;
        }
    }

    // the finger is followed off the knob too, until it is let go
    private void touchAgent_OnTouchEvent(ref TouchAgent.FingerTracker f, TouchAgent.TouchEvent e)
    {
        if (!dragging)
            return;

        if (e == TouchAgent.TouchEvent.Moved)
        {
            // Worked from the values at touch time, not step by step. With length 200, start 0.25
            // and 50 units of travel the value is 0.5 and the knob sits at x 100; travel past
            // either end is clamped.
            SetValue(startValue + (f.CamSpacePos.x - startTouchX) / length);
            if (OnValueChange != null)
                OnValueChange(value);
        }
        else if (e == TouchAgent.TouchEvent.Detouched)
        {
            dragging = false;
            if (OnReleased != null)
                OnReleased(value);
        }
    }
}
