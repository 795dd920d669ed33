/*
 * Merges the meshes of every direct child of m_Map into one mesh on this object at Start, hides
 * those children, then shows this object with targetMaterial.
 */
using UnityEngine;

public class BgManager : MonoBehaviour {
	public GameObject m_Map;
	public Material targetMaterial;
	Component[] meshFilters;
	Vector3[] vertices;

	// Use this for initialization
	void Start () {
		BgSet ();
	}

	public void BgSet()
	{
		int children = m_Map.transform.childCount;
		meshFilters = new Component[children];

		for (int i=0; i<children; i++) {
			// Stores each child's Transform; every child must carry a MeshFilter for the loop
			// below.
			meshFilters [i] = m_Map.transform.GetChild (i);
		}

		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		MeshFilter[] filters = new MeshFilter[meshFilters.Length];

		for (int i=0; i<meshFilters.Length; i++) {
			filters [i] = meshFilters [i].GetComponent<MeshFilter> ();
			combine [i].mesh = filters [i].sharedMesh;
			// The world matrix bakes each child's placement into the merged vertices.
			combine [i].transform = meshFilters [i].transform.localToWorldMatrix;
			meshFilters [i].gameObject.SetActive (false);
		}

		print (combine.Length);
		transform.GetComponent<MeshFilter> ().mesh = new Mesh ();
		// Passing true merges everything into one submesh, so the single material covers it all.
		transform.GetComponent<MeshFilter> ().mesh.CombineMeshes (combine, true);
		transform.gameObject.SetActive (true);
		transform.gameObject.GetComponent<Renderer> ().material = targetMaterial;
	}
}
