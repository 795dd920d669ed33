/*
 * Holds two mesh operations. Test1 packs the main textures of all child MeshRenderers into one
 * atlas, gives every renderer a shared atlas material and remaps each mesh's UVs into its
 * texture's rect. Test2 merges the meshes of m_Map's direct children into this object's
 * MeshFilter, hides those children and applies targetMaterial.
 */
using System.Collections.Generic;
using UnityEngine;


public class MeshCombination2 : MonoBehaviour {
    public Material targetMaterial;
    public GameObject m_Map;
    Component[] meshFilters;
    Vector3[] vertices = null;

    // Use this for initialization
    void Start () {


    }
    public void Test1()
    {
        List<Texture2D> textures = new List<Texture2D>();

        //コンバインしたいモデルのマテリアルのテクスチャを探してきて、ぶち込みまくる
        MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer renderer in renderers)
        {
            Material m = renderer.material;
            textures.Add(m.mainTexture as Texture2D);
        }
        //AtlasTexture2DMaterialPropertyTextureのパッキング情報、配置情報を取得
        Texture2D atlasTexture2D = new Texture2D(1024, 1024);
        // PackTextures returns one rect per input in input order, so rects[i] matches
        // renderers[i]; padding is 0, maximum size 1024, and the atlas is made no longer readable.
        Rect[] rects = atlasTexture2D.PackTextures(textures.ToArray(), 0, 1024, true);


        //任意のマテリアルテクスチャだけに貼り替える新しいマテリアルと、
        //回収したパッキング情報(テクスチャのUV情報)を作成

        Material atlasMaterial =
            new Material(renderers[0].material);

        // The atlas material copies renderers[0]'s material, so at least one child renderer is
        // required; only its main texture is swapped for the atlas.
        atlasMaterial.mainTexture = atlasTexture2D;

        Dictionary<string, Rect> rectDictionary =
            new Dictionary<string, Rect>();

        for (int i = 0; i < renderers.Length; i++)
        {
            // The key is the texture name, so two renderers that share a texture name share one
            // rect.
            rectDictionary[
            renderers[i].material.mainTexture.name] = rects[i];
        }

        foreach (var renderer in renderers)
        {
            // Look the rect up before replacing the material, because the texture name comes from
            // the old material.
            Rect rect = rectDictionary[renderer.material.mainTexture.name];


            renderer.material = atlasMaterial;

            MeshFilter meshFilterParRenderer = renderer.gameObject.GetComponent<MeshFilter>();
            // MeshFilter.mesh gives this object its own mesh instance, so the UV edit affects only
            // this object.
            Mesh mesh = meshFilterParRenderer.mesh;

            Vector2[] uvs = new Vector2[mesh.uv.Length];
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = mesh.uv[i];
            }

            for (int i = 0; i < uvs.Length; i++)
            {
                // Lerp clamps t to 0..1, so the UV lands inside the rect. Example: with xMin 0.5
                // and xMax 0.75, u 0.4 gives 0.6, and u 2.4 (which % 2 makes 0.4) also gives 0.6.
                uvs[i].x = Mathf.Lerp(rect.xMin, rect.xMax, uvs[i].x % 2.0f);
                uvs[i].y = Mathf.Lerp(rect.yMin, rect.yMax, uvs[i].y % 2.0f);
            }

            ////これでUVが定まった。ｴ(｡ﾝ∀ﾝ｡)ﾉｰ･の
            mesh.uv = uvs;
        }

    }
    public void Test2()
    {
        int childCount = m_Map.transform.childCount;
        // Only direct children are gathered, stored as their Transforms.
        meshFilters = new Component[childCount];
        for (int i = 0; i < childCount; i++)
        {
            meshFilters[i] = m_Map.transform.GetChild(i);
        }

        // 合成するメッシュの用意
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        MeshFilter[] objMesh = new MeshFilter[meshFilters.Length];
        for (int i = 0; i < meshFilters.Length; i++)
        {
            objMesh[i] = meshFilters[i].GetComponent<MeshFilter>();
            combine[i].mesh = objMesh[i].sharedMesh;
            // localToWorldMatrix bakes each child's world placement into the combined mesh.
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
            // Children are hidden so only the combined mesh remains visible.
            meshFilters[i].gameObject.SetActive(false);
        }
        print(combine.Length);
        // メッシュをひとつに
        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        // With mergeSubMeshes true the result is one submesh, which matches the single material
        // assigned below.
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true);
        transform.gameObject.SetActive(true);

        // マテリアルはシーンにあるものを貼る
        transform.gameObject.GetComponent<Renderer>().material = targetMaterial;
        print(transform);
    }
}
