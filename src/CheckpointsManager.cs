/*
 * Collects its child objects as checkpoints once in Awake and hands out one at random on request.
 */
using UnityEngine;
using System.Collections.Generic;              //Allows us to use Lists. 

public class CheckpointsManager : MonoBehaviour
{
    public List<GameObject> checkpoints = new List<GameObject>();


    private void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            checkpoints.Add(transform.GetChild(i).gameObject);
        }
    }

    public GameObject GetNewCheckpoint()
    {
        // Integer Range excludes the upper bound, so any child can be picked.
        return checkpoints[Random.Range(0, checkpoints.Count)];
    }
}
