/*
 * Plays a short one-shot flourish over a part that has just changed. GameController first copies
 * the new item's UV, scale, color and position onto mySprite, then calls Activate. The coroutine
 * grows the sprite, moves it up and fades it out together, and the fade's end event hides it
 * again.
 */
using UnityEngine;

public class ChangingEffect : MonoBehaviour
{
    public GameObject myGameObject;
    public Transform myTransform;
    public QuadMesh mySprite;
    public MeshScaleTo scaleTo;
    public FadeTo fadeTo;
    public MoveTo moveTo;

    public float scaleAmount;
    public float fadeDuration;
    public float scaleDuration;

    void Start()
    {
        // All three tweens play once with cubic easing and no ping-pong. Scale and move share
        // scaleDuration, while the fade has its own duration.
        scaleTo.Duration = scaleDuration;
        scaleTo.EaseMode = GalvelioEaseMode.CubicOut;
        scaleTo.MaxPlayCount = 1;
        scaleTo.PingPongLoop = false;

        moveTo.Duration = scaleDuration;
        moveTo.EaseMode = GalvelioEaseMode.CubicOut;
        moveTo.MaxPlayCount = 1;
        moveTo.PingPongLoop = false;

        fadeTo.Duration = fadeDuration;
        fadeTo.EaseMode = GalvelioEaseMode.CubicOut;
        fadeTo.MaxPlayCount = 1;
        fadeTo.PingPongLoop = false;
        fadeTo.OnActionEvent += fadeTo_OnActionEvent;

        mySprite.Visible = false;
    }

    void fadeTo_OnActionEvent(GalvelioActionCare act, GalvelioActionEvent e)
    {
        // Only the fade's end hides the sprite, so the fade duration decides how long the effect
        // stays visible.
        if (e == GalvelioActionEvent.OnEnded)
            mySprite.Visible = false;
    }

    public void Activate()
    {
        StartCoroutine(ActivateHelper());
    }

    // this makes player see the last selected appearance, not the previous one while changing
    System.Collections.IEnumerator ActivateHelper()
    {
        yield return new WaitForEndOfFrame();

        // Targets are taken from the current state. E.g. scaleAmount 1.5 grows the mesh scale by
        // half, and the sprite rises 50 units from its local position while its alpha goes from 1
        // to 0.
        scaleTo.TargetScale = scaleTo.TargetMesh.MeshScale * scaleAmount;
        moveTo.Destination = moveTo.TargetTransform.localPosition + new Vector3(0, 50);
        fadeTo.TargetAlpha = 0;

        mySprite.SetAlpha(1);
        mySprite.Visible = true;

        scaleTo.PlayFromBegining();
        fadeTo.PlayFromBegining();
        moveTo.PlayFromBegining();
    }
}
