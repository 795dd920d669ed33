/*
 * Runs a wheat-harvest tutorial. Awake collects the star particles, two crop objects and texture
 * of every field child. Reset shows the textures and particles and stops and hides the crops.
 * Action(i) clears field i, plays the harvest sound and spawns a wheat crop icon under the grip
 * icon at that field.
 */
using UnityEngine;

/// <summary>
/// 麦畑収穫
/// </summary>
public class TutorialAnime_Cut
:
	TutorialAnimeBase
{
	[SerializeField]
	private GameObject fields = null;
	private GameObject[] particles = null;
	private GameObject[] crops0 = null;
	private GameObject[] crops1 = null;
	private GameObject[] textures = null;

    [SerializeField]
    private GameObject cropUiPrefab = null;
	[SerializeField]
	private GameObject gripIcon = null;

	protected override void Awake()
	{
		base.Awake();

		int num = fields.transform.childCount;
		particles = new GameObject[num];
		crops0 = new GameObject[num];
		crops1 = new GameObject[num];
		textures = new GameObject[num];
		for (int i=0; i<num; i++)
		{
			// Child names are 1-based while the arrays are 0-based, so FIELD1 goes to index 0.
			// Because childCount sets the size, every child must be named FIELD1…FIELDn.
			Transform T = fields.transform.FindChild("FIELD"+(i+1));
			particles[i] = T.FindChild("HarvestStar").gameObject;
			crops0[i] = T.FindChild("Harvest/Crop_0").gameObject;
			crops1[i] = T.FindChild("Harvest/Crop_1").gameObject;
			textures[i] = T.FindChild("Texture").gameObject;
		}
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		for (int i=0; i<textures.Length; i++)
		{
			textures[i].SetActive(true);
			crops0[i].GetComponent<Animation>().Stop();
			crops0[i].SetActive(false);
			crops1[i].GetComponent<Animation>().Stop();
			crops1[i].SetActive(false);
			particles[i].SetActive(true);
		}
	}

	void Action(int i)
	{
		textures[i].SetActive(false);
		particles[i].SetActive(false);

		EL_Singleton<SoundManager>.GetInstance().Play( SoundManager.SE.PatchHarvesting, -1 );

		GameObject item = Instantiate(cropUiPrefab) as GameObject;
		item.transform.parent = gripIcon.transform;
		item.transform.localScale = 1.4f * Vector3.one;
		item.transform.position = textures[i].transform.position;
		// The world position copies the field's x and y, then local z is forced to −1 while the
		// resulting local x and y are kept.
		item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y,-1.0f);
		item.GetComponent<UICropAnimation>().SetCropItemSprite( ItemList.WHEAT );
	}
}
