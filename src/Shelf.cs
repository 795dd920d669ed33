/*
 * Turns a shelf's children off while it lies outside the camera's vertical range and back on when
 * it returns, checking every LateUpdate and acting only when visibility or child count changes.
 */
using UnityEngine;

public class Shelf : MonoBehaviour
{
    [SerializeField]
    private float mergin = 400;
    private int beforeChildCount = -1;
    private float cameraPositionY;
    private float inCameraSize;

    private bool beforeActive;

    void Awake()
    {
        Camera cam = UICamera.Get();
        // Example: orthographic size 568 and mergin 400 give a visible band of ±968.
        this.inCameraSize = cam.orthographicSize + this.mergin;
    }

    void LateUpdate()
    {
        this._SetChildActive(this._IsVisiable());
    }

    private bool _IsVisiable()
    {
        float calc;
        {
            calc = this.transform.parent.localPosition.y + this.transform.localPosition.y;
        }
        // Adds parent and own local y; for example -300 + -700 = -1000 is outside a 968 band, so
        // the children are hidden.
        return Mathf.Abs(calc) < this.inCameraSize;
    }

    private void _SetChildActive(bool active)
    {
        if(active == this.beforeActive && this.transform.childCount == this.beforeChildCount)
        {
            return;
        }

        this.beforeActive = active;
        this.beforeChildCount = this.transform.childCount;

        foreach(Transform trans in this.transform)
        {
            GameObject chile = trans.gameObject;
            if(chile.activeSelf ^ active)
            {
                chile.SetActive(active);
            }
        }
    }

    public void ForceSetChildActive()
    {
        // Resetting the cache makes the next LateUpdate reapply the state to each child whose
        // activeSelf differs.
        this.beforeActive = false;
        this.beforeChildCount = 0;
    }
}
