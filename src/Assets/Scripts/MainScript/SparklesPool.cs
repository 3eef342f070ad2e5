/*
 * Owns two fixed arrays of count sparkles each, normal and tiny, created in Start under
 * poolTransform. The getters hand sparkles out round-robin whether or not they are still playing,
 * so requesting more than count restarts the oldest ones.
 */
using UnityEngine;

public class SparklesPool : MonoBehaviour
{
	private static SparklesPool _instance = null;
	public static SparklesPool Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public Transform poolTransform;
	public GameObject sparklePrefab;
	public GameObject tinySparklePrefab;
	public int count;
	
	Sparkle[] sparkles;
	Sparkle[] tinySparkles;
	
	int sparkleIndex = 0;
	int tinySparkleIndex = 0;
	
	void Awake()
	{
		_instance = this;
	}
	
	void Start()
	{
		sparkles = new Sparkle[count];
		for(int i=0; i<count; i++)
		{
			sparkles[i] = ((GameObject)Instantiate(sparklePrefab)).GetComponent<Sparkle>();
			sparkles[i].myTransform.parent = poolTransform;
			sparkles[i].myTransform.localPosition = Vector3.zero;
			sparkles[i].name = "Sparkles "+i;
		}
		tinySparkles = new Sparkle[count];
		for(int i=0; i<count; i++)
		{
			tinySparkles[i] = ((GameObject)Instantiate(tinySparklePrefab)).GetComponent<Sparkle>();
			tinySparkles[i].myTransform.parent = poolTransform;
			tinySparkles[i].myTransform.localPosition = Vector3.zero;
			tinySparkles[i].name = "Tiny Sparkles "+i;
		}
	}
	
	public Sparkle GetFreeSparkle()
	{
		// The index is advanced before use, so the first call returns element 1 and element 0
		// comes only after wrapping; with count 3 the order is 1, 2, 0, 1 and so on.
		sparkleIndex++;
		if(sparkleIndex>=sparkles.Length) sparkleIndex = 0;
		return sparkles[sparkleIndex];
	}
	
	public Sparkle GetFreeTinySparkle()
	{
		tinySparkleIndex++;
		if(tinySparkleIndex>=tinySparkles.Length) tinySparkleIndex = 0;
		return tinySparkles[tinySparkleIndex];
	}
	
	/// <summary>
	/// Stops and hides every sparkle of both kinds.
	/// </summary>
	public void DeactivateAll()
	{
		for(int i=0; i<sparkles.Length; i++)
			sparkles[i].Deactivate();
		for(int i=0; i<tinySparkles.Length; i++)
			tinySparkles[i].Deactivate();
	}
}
