using UnityEngine;

public class MeshCombination : MonoBehaviour {

    public int MeshNum;
    public MeshFilter[] mesh_Renderer;
    public GameObject m_i;
    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {

        // MeshNum goes up by one every frame.
        MeshNum++;
    }
}
