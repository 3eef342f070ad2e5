/*
 * Drives one pooled sparkle: a scale tween grows its mesh from zero to a random multiple of its
 * original size and back, then hides it. Start records that original size and sets the tween to a
 * linear ping-pong played twice. If Activate runs before Start, the target size is zero.
 */
using System;
using UnityEngine;

public class Sparkle : MonoBehaviour
{
	public Transform myTransform;
    public MeshScaleTo scaleTo;
	public bool isTiny = false;
	
	Vector2 defaultSize = new Vector2();
	public bool IsActive
	{
        get { return scaleTo.TargetMesh.Visible; }
	}
	
	public SparkleGenerator gen;
	// Use this for initialization
	void Start()
	{
        defaultSize = scaleTo.TargetMesh.MeshScale;
        scaleTo.EaseMode = GalvelioEaseMode.Linear;
        scaleTo.MaxPlayCount = 2;
        scaleTo.PingPongLoop = true;
        scaleTo.OnActionEvent += new GalvelioActionCare.HandleActionEvent(scaleTo_OnActionEvent);
        scaleTo.TargetMesh.Visible = false;
	}

    /// <summary>
    /// Hiding the mesh when the tween ends is what makes IsActive report false again.
    /// </summary>
    private void scaleTo_OnActionEvent(GalvelioActionCare act, GalvelioActionEvent e)
    {
        if (e == GalvelioActionEvent.OnEnded)
        { 
            scaleTo.TargetMesh.Visible = false;
        }
    }
	
	/// <summary>
	/// Generator activation uses white and this sparkle's own isTiny timing; the color overload
	/// always uses the longer, non-tiny timing.
	/// </summary>
	public void Activate(Vector3 position, SparkleGenerator gen)
	{
		this.gen = gen;
		_Activate(position, Color.white, isTiny);
	}
	
	public void Activate(Vector3 position, Color c)
	{
		_Activate(position, c, false);
	}
	
	void _Activate(Vector3 position, Color c, bool isTiny)
	{
		myTransform.position = new Vector3(position.x, position.y, position.z-0.05f);
        scaleTo.TargetMesh.MeshScale = Vector2.zero;
        scaleTo.TargetMesh.Visible = true;
        // Tints randomly between white and c, so the white overload stays white.
        scaleTo.TargetMesh.SolidColor = Color.Lerp(Color.white, c, UnityEngine.Random.value);
        // Tiny sparkles take 0.1–0.3 s per tween leg, others 0.2–0.6 s; the peak size is 0.75× to
        // 1.5× the recorded size.
        if (isTiny)
        {
            scaleTo.Duration = UnityEngine.Random.Range(0.1f, 0.3f);
        }
        else
        {
            scaleTo.Duration = UnityEngine.Random.Range(0.2f, 0.6f);
        }
        scaleTo.TargetScale = defaultSize * UnityEngine.Random.Range(0.75f, 1.5f);
        scaleTo.PlayFromBegining();
	}
	
	public void Deactivate()
	{
        scaleTo.Stop();
        scaleTo.TargetMesh.Visible = false;
	}

    public void SetAlpha(float alpha)
    {
        var c = scaleTo.TargetMesh.SolidColor;
        c.a = alpha;
        scaleTo.TargetMesh.SolidColor = c;
    }
}
