/*
 * Builds a bendable rod from one atlas sprite. SetMesh makes a grid mesh skinned to a vertical
 * chain of bones plus a tip transform, and SetBend spreads a bend angle over that chain. Awake
 * always rebuilds, and ExecuteInEditMode lets this also run in the editor. GetTopPointTransform
 * exposes the tip for other objects to follow, and GetBend returns the last bend applied.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RodAnimeSprite : MonoBehaviour
{
    [SerializeField] exAtlas atlas;
    [SerializeField] string textureName;
    [SerializeField] int widthPartition;
    [SerializeField] int heightPartition;
    [SerializeField] Vector3 topOffset;
    [SerializeField] Vector3 scale = Vector3.one;
    [SerializeField] int boneCount = 5;
    [SerializeField] Color color = Color.white;

    Transform top;
    Transform[] bones;
    /// <summary>
    /// float.MinValue stands for no bend applied yet, so the first SetBend with any ordinary value
    /// goes through.
    /// </summary>
    float beforeBend = float.MinValue;

    void Awake()
    {
        SetMesh(true);
    }

    public Transform GetTopPointTransform()
    {
        return top;
    }

    public float GetBend()
    {
        return beforeBend;
    }

    // bend: 曲げ具合。曲げ度合いではないので、値が大きいと曲がりまくってすごいことになる。
    public void SetBend(float bend)
    {
        if (bones == null || bones.Length <= 1)
        {
            return;
        }
        if (bend == beforeBend)
        {
            return;
        }

        int length = bones.Length;
        // Each bone gets an equal share, and the rotations stack down the chain: a bend of 50 over
        // 5 bones turns each by 10 degrees and the tip by 50 relative to the root.
        float each = bend / length;
        for (int i = 0; i < length; i++)
        {
            bones[i].localRotation = Quaternion.Euler(0, 0, each);
        }
        beforeBend = bend;
    }

    public void SetMesh(bool force = false)
    {
        // SkinnedMeshを追加。
        var skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer == null)
        {
            skinnedMeshRenderer = gameObject.AddComponent<SkinnedMeshRenderer>();
        }

        // Without force an existing mesh is kept. Without an atlas nothing is built, though the
        // SkinnedMeshRenderer has still been added.
        if (atlas == null || (skinnedMeshRenderer.sharedMesh != null && force == false))
        {
            return;
        }

        // An atlas that SearchAtlas finds for textureName replaces the serialized one; a name
        // missing from the atlas leaves the renderer without a new mesh.
        SpriteUtility.SpriteInfo info = SpriteUtility.SearchAtlas(null, textureName);
        if (info != null)
        {
            atlas = info.atlas;
        }

        int index = atlas.GetIndexByName(textureName);
        if (index < 0)
        {
            return;
        }

        Rect rect = atlas.elements[index].coords;

        // Mesh作成します。
        Mesh mesh = new Mesh();
        // The grid has (w+1)*(h+1) vertices: widthPartition 1 and heightPartition 4 give 10
        // vertices and, further down, 8 triangles.
        int vertexCount = (widthPartition + 1) * (heightPartition + 1);
        Vector3[] vertices = new Vector3[vertexCount];
        Vector3[] normals = new Vector3[vertexCount];
        Vector2[] uv = new Vector2[vertexCount];
        Color32[] col = new Color32[vertexCount];
        BoneWeight[] weights = new BoneWeight[vertices.Length];
        Vector3 vertexScale = Vector3.Scale(new Vector3(rect.width, rect.height, 1f), scale);
        int i = 0;
        for (int y = 0; y <= heightPartition; ++y)
        {
            float itemY = (float)y / (float)heightPartition;
            for (int x = 0; x <= widthPartition; ++x)
            {
                // x runs from -0.5 to 0.5, so the rod is centred on its pivot, while y runs from 0
                // to 1, so it grows upward from the base; the uv adds the 0.5 back to span the
                // sprite's atlas rect.
                float itemX = (float)x / (float)widthPartition - 0.5f;
                vertices[i] = Vector3.Scale(new Vector3(itemX, itemY, 0f), vertexScale);
                normals[i] = -Vector3.forward;
                col[i] = color;
                uv[i] = new Vector2(Mathf.Lerp(rect.xMin, rect.xMax, itemX + 0.5f), Mathf.Lerp(rect.yMin, rect.yMax, itemY));

                // ウエイトについて計算
                var weight = new BoneWeight();
                // Each row blends the two nearest bones by height. With boneCount 5, itemY 0.3
                // gives fweight 1.2, so bones 1 and 2 get weights 0.8 and 0.2; a whole number puts
                // full weight on one bone.
                float fweight = itemY * (boneCount - 1); ;
                int iweight = Mathf.FloorToInt(fweight);
                int uweight = Mathf.CeilToInt(fweight);

                weight.boneIndex0 = iweight;
                weight.boneIndex1 = uweight;
                if (iweight != uweight)
                {
                    weight.weight0 = uweight - fweight;
                    weight.weight1 = fweight - iweight;
                }
                else
                {
                    weight.weight0 = 1;
                    weight.weight1 = 0;
                }
                weights[i] = weight;

                ++i;
            }
        }

        int[] triangleIndices = new int[widthPartition * heightPartition * 2 * 3];

        i = 0;
        for (int y = 0; y < heightPartition; ++y)
        {
            for (int x = 0; x < widthPartition; ++x)
            {
                int a = (x + 0) + (y + 0) * (widthPartition + 1);
                int b = (x + 1) + (y + 0) * (widthPartition + 1);
                int c = (x + 0) + (y + 1) * (widthPartition + 1);
                int d = (x + 1) + (y + 1) * (widthPartition + 1);
                // 左回り。
                triangleIndices[i + 0] = a;
                triangleIndices[i + 1] = b;
                triangleIndices[i + 2] = d;
                triangleIndices[i + 3] = a;
                triangleIndices[i + 4] = d;
                triangleIndices[i + 5] = c;

                i += 6;
            }
        }

        //　Assign attributes to the Mesh.
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.colors32 = col;
        mesh.uv = uv;
        mesh.boneWeights = weights;
        mesh.triangles = triangleIndices;
        mesh.Optimize();
        mesh.RecalculateBounds();
        skinnedMeshRenderer.sharedMesh = mesh;
        skinnedMeshRenderer.sharedMaterial = atlas.material;

        // ボーンを作る

        foreach (Transform child in transform)
        {
            // Every child is destroyed, including the bones of an earlier build, before the chain
            // is made again.
            GameObject.DestroyImmediate(child.gameObject);
        }

        Matrix4x4[] poses = new Matrix4x4[boneCount];
        bones = new Transform[boneCount];

        Transform pare = transform;

        for (int j = 0; j < boneCount; j++)
        {
            GameObject bone = new GameObject();
            bone.name = "bone";
            bone.transform.parent = pare;
            bone.transform.localRotation = Quaternion.identity;
            bone.transform.localScale = Vector3.one;
            // Each bone sits one boneCount-th of the rod's height above its parent, so the chain
            // spans the mesh from base to top.
            bone.transform.localPosition = new Vector3(0, vertexScale.y / boneCount, 0);
            pare = bone.transform;

            bones[j] = bone.transform;
            // The bind pose maps this object's space into the bone's resting space, which matches
            // the mesh built in local space.
            poses[j] = bone.transform.worldToLocalMatrix * transform.localToWorldMatrix;
        }

        {
            GameObject bone = new GameObject();
            bone.name = "bone";
            bone.transform.parent = pare;
            bone.transform.localRotation = Quaternion.identity;
            // An extra child of the last bone, placed at topOffset, follows the bend and serves as
            // the tip point.
            bone.transform.localPosition = topOffset;
            bone.transform.localScale = Vector3.one;
            top = bone.transform;
            mesh.bindposes = poses;
            skinnedMeshRenderer.bones = bones;
            skinnedMeshRenderer.rootBone = transform;

            // Expects a MeshFilter on this object and hands it the same mesh.
            MeshFilter filter = GetComponent<MeshFilter>();
            filter.sharedMesh = mesh;
        }
    }
}
