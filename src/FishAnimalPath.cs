/*
 * Builds a random route that loops over precomputed points and nudges each one along its offset
 * from the center. The whole route may then be reversed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class FishAnimalPath : MonoBehaviour {

    [SerializeField]
    public Vector3[] paths;

    [SerializeField]
    private float amplitude;

    [HideInInspector]
    public Vector3[] innerPaths;

    [HideInInspector]
    public float pathLength;

    [HideInInspector]
    public Vector3[] fromCenter;

    public Vector3[] GetPath(float moveLength) {
        // The loop count has 0.2 added before rounding up, e.g. 10/4 = 2.5, then 2.7, gives 3
        // loops.
        int repeat = Mathf.CeilToInt(moveLength/pathLength + 0.2f);
        Vector3[] path = new Vector3[paths.Length * repeat];
        int startIndex = Random.Range(0, paths.Length);
        for (int i = 0; i < path.Length; ++i) {
            int idx = (i + startIndex) % paths.Length;
            path[i] = _GetPoint(idx) + _FromCenter(idx) * Random.Range(-amplitude, amplitude);
        }
        // The integer range excludes 2, so reversal happens half the time.
        if(Random.Range(0,2) < 1) {
            Array.Reverse(path);
        }
        return path;
    }

    private Vector3 _GetPoint(int i) {
        return innerPaths[i];
    }

    private Vector3 _FromCenter(int i) {
        return fromCenter[i];
    }
}
