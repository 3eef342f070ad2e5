/*
 * Pools LockSign objects for the menu. GetFreeLockSign reuses the first free sign, or makes a new
 * one from the prefab and keeps it hidden under poolTransform. FreeAll sends every sign back
 * there. Instance is set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockPool : MonoBehaviour
{
    private static LockPool _instance;

    public static LockPool Instance
    {
        get { return _instance; }
    }

    public GameObject lockSignPrefab;
    public Transform poolTransform;

    private List<LockSign> signs = new List<LockSign>();

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// A sign stays free until its Activate is called, so two calls with no Activate between them
    /// return the same sign.
    /// </summary>
    public LockSign GetFreeLockSign()
    {
        for (int i = 0; i < signs.Count; i++)
        {
            if (signs[i].IsFree)
                return signs[i];
        }

        LockSign sign = ((GameObject)Instantiate(lockSignPrefab)).GetComponent<LockSign>();
        sign.name = "Lock " + (signs.Count + 1);
        sign.Deactivate(poolTransform);
        signs.Add(sign);
        return sign;
    }

    public void FreeAll()
    {
        for (int i = 0; i < signs.Count; i++)
        {
            signs[i].Deactivate(poolTransform);
        }
    }
}
