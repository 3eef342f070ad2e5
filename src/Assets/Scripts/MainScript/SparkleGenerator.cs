/*
 * Spawns sparkles along the polyline in points while enabled; Start disables it until Activate is
 * called. Each time sparkleGeneratorSleepTime elapses, it picks a random spot on a random segment,
 * shifts it from the source body's position to the destination body's, and activates the next
 * pooled sparkle there.
 */
using System;
using UnityEngine;

public class SparkleGenerator : MonoBehaviour
{
	public bool tinyParticles = false;
	public Vector3[] points;
	
	Transform myTransform;
	float time = 0;
	float alpha = 1;
	public bool IsActive
	{
		get { return enabled; }
	}
	
	// Use this for initialization
	void Start ()
	{
		myTransform = transform;
		enabled = false;
	}
	
	public void Activate()
	{
		enabled = true;
	}
	
	public void Deactivate()
	{
		enabled = false;
	}
	
	void Update ()
	{
		time += Time.deltaTime;
		if(time >= GeneralSettings.Instance.sparkleGeneratorSleepTime)
		{
			time = 0;
			// With int bounds, Range excludes the maximum, so st is at most points.Length-2 and
			// st+1 stays valid; this needs at least two points.
			int st = UnityEngine.Random.Range(0, points.Length-1);
			var begin = points[st];
			var end = points[st + 1];
			float rate = UnityEngine.Random.value;
			var diff = (end-begin);
			var beg = begin+diff*rate+myTransform.position-GameController.Instance.sourceBodyTransform.position;
			var sparklePos = beg+GameController.Instance.destBodyTransform.position;
			Sparkle sparkle = null;
			if(tinyParticles)
			{
				sparkle = SparklesPool.Instance.GetFreeTinySparkle();
			}
			else
			{
				sparkle = SparklesPool.Instance.GetFreeSparkle();
			}
			sparkle.Activate(sparklePos, this);
            sparkle.SetAlpha(alpha);
		}
	}

    /// <summary>
    /// Only tiny generators store the alpha; the others keep passing 1 to their sparkles.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        if (tinyParticles)
            this.alpha = alpha;
    }
}
