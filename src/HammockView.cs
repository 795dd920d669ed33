/*
 * Keeps a hammock's cords attached to its net. Whenever the net moves, each front and back cord is
 * stretched from its own anchor, offset by the net's local position, to a shared front or back
 * anchor. Every point is mirrored through RevisionTurn of the DecopartsManager on the same object.
 * The class also runs in edit mode, so Start lays out the cords in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HammockView : MonoBehaviour
{
    public enum HammockType
    {
        DEFAULT,
        PALMHAMMOCK,
    }

    [SerializeField]
    public HammockView.HammockType hammockType;

    [SerializeField]
    public GameObject net;
    [SerializeField]
    BalancoCord[] frontCords;

    [SerializeField]
    BalancoCord[] backCords;

	public Vector3 frontAnchor;
	public Vector3 backAnchor;

	public Vector3[] frontCordAnchor;
	public Vector3[] backCordAnchor;

    private DecopartsManager decoparts;
    /// <summary>
    /// Net depth captured in Start; SetHammockNetPositoin keeps it, so only x and y of the offset
    /// take effect.
    /// </summary>
    float netZ;
	// Use this for initialization
	void Start ()
    {
        decoparts = this.GetComponent<DecopartsManager>();
        netZ = net.transform.localPosition.z;
        SetCordPosition();
	}

    public void SetHammockNetPositoin(Vector3 offset)
    {
        offset.z = netZ;
        net.transform.localPosition = offset;
        SetCordPosition();
    }
    
    public void SetCordPosition()
    {
        Transform netTransform = net.transform;
        Vector3 delta = netTransform.localPosition;
        
        for (int i = 0; i < frontCords.Length; i++)
        {
            // frontCordAnchor (and backCordAnchor below) must have at least as many entries as
            // their cord arrays.
            frontCords[i].SetPoint(decoparts.RevisionTurn(frontCordAnchor[i]) + delta, decoparts.RevisionTurn(frontAnchor)); 
        }

        for (int i = 0; i < backCords.Length; i++)
        {
            backCords[i].SetPoint(decoparts.RevisionTurn(backCordAnchor[i]) + delta, decoparts.RevisionTurn(backAnchor));
        }
    }
}
