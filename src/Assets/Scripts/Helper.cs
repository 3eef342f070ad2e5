/*
 * Editor helper whose context-menu command fills each SourceItem under go with the
 * SparkleGenerator components found beneath that item; Start logs the object's name.
 */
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
    {var sourceItems = go.GetComponentsInChildren<SourceItem>();
        foreach(var item in sourceItems)
        {
            item.sparkleGenerators = item.gameObject.GetComponentsInChildren<SparkleGenerator>();
        }
    }
}
