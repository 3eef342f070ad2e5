using UnityEngine;

public class Helper : MonoBehaviour
{
    public GameObject go;

	// Use this for initialization
	void Start ()
	{
		Debug.Log(name, this);
	}

    [ContextMenu("help")]
    void help()
    {var colors = go.GetComponentsInChildren<SourceItem>();
        foreach(var i in colors)
        {
            i.sparkleGenerators = i.gameObject.GetComponentsInChildren<SparkleGenerator>();
        }
    }
}
