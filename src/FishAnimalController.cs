/*
 * Gathers child path components when the object wakes and serves routes from only the first one
 * found.
 */
using UnityEngine;

public class FishAnimalController : MonoBehaviour {

    public const float anchorOffsetZ = -0.1f;

    private FishAnimalPath[] paths;

    void Awake() {
        paths = GetComponentsInChildren<FishAnimalPath>();
    }

    public Vector3[] GetPath(float moveLength) {
        // Requires at least one child path component.
        return paths[0].GetPath(moveLength);
    }

}
