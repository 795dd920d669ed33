// Stand-in for Unity's engine API: Mesh, vertex and triangle data kept in memory (never drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		[SerializeField] Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] Vector3[] m_Normals = new Vector3[0];
		[SerializeField] Vector2[] m_UV = new Vector2[0];
		[SerializeField] Color32[] m_Colors32 = new Color32[0];
		[SerializeField] int[] m_Triangles = new int[0];
		[SerializeField] BoneWeight[] m_BoneWeights = new BoneWeight[0];
		[SerializeField] Matrix4x4[] m_Bindposes = new Matrix4x4[0];
		[SerializeField] Bounds m_Bounds;

		public Mesh()
		{
		}

		// The getters answer copies, as Unity's do.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = Copy(value); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = Copy(value); }
		}

		public Color32[] colors32
		{
			get { return (Color32[])m_Colors32.Clone(); }
			set { m_Colors32 = Copy(value); }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			// In this stub, indices that point past the vertex count are stored as given and the
			// bounds stay unchanged. Unity is different: it rejects such indices with an error and
			// recalculates the bounds when triangles are assigned.
			set { m_Triangles = Copy(value); }
		}

		public BoneWeight[] boneWeights
		{
			get { return (BoneWeight[])m_BoneWeights.Clone(); }
			set { m_BoneWeights = Copy(value); }
		}

		public Matrix4x4[] bindposes
		{
			get { return (Matrix4x4[])m_Bindposes.Clone(); }
			set { m_Bindposes = Copy(value); }
		}

		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		static T[] Copy<T>(T[] value)
		{
			return value != null ? (T[])value.Clone() : new T[0];
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			var bounds = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 vertex in m_Vertices)
				bounds.Encapsulate(vertex);
			m_Bounds = bounds;
		}

		// Would reorder the data for the graphics card; the data stays as it is.
		public void Optimize()
		{
		}

		// This mesh becomes the given meshes placed by their matrices, one after another. There are
		// no submeshes here, so all triangles form one list either way.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var vertices = new List<Vector3>();
			var normals = new List<Vector3>();
			var uv = new List<Vector2>();
			var colors = new List<Color32>();
			var triangles = new List<int>();
			foreach (CombineInstance instance in combine)
			{
				Mesh mesh = instance.mesh;
				if (mesh == null)
					continue;
				Matrix4x4 matrix = useMatrices ? instance.transform : Matrix4x4.identity;
				int offset = vertices.Count;
				foreach (Vector3 vertex in mesh.m_Vertices)
					vertices.Add(matrix.MultiplyPoint3x4(vertex));
				foreach (Vector3 normal in mesh.m_Normals)
					normals.Add(matrix.MultiplyVector(normal).normalized);
				uv.AddRange(mesh.m_UV);
				colors.AddRange(mesh.m_Colors32);
				foreach (int index in mesh.m_Triangles)
					triangles.Add(index + offset);
			}
			m_Vertices = vertices.ToArray();
			m_Normals = normals.Count == m_Vertices.Length ? normals.ToArray() : new Vector3[0];
			m_UV = uv.Count == m_Vertices.Length ? uv.ToArray() : new Vector2[0];
			m_Colors32 = colors.Count == m_Vertices.Length ? colors.ToArray() : new Color32[0];
			m_Triangles = triangles.ToArray();
			m_BoneWeights = new BoneWeight[0];
			m_Bindposes = new Matrix4x4[0];
			RecalculateBounds();
		}
	}
}
