/*
 * Models a one-seat present box driven by ToyFactory. Assign and Release track whether it is
 * occupied, and Full means exactly one sitter. Awake collects child sprites and sprite animations,
 * including inactive ones. UpdateTransform sets each child sprite, other than the one named "toy",
 * to the atlas entry prefix + child name + "_" + route.spriteIndex, mirrored by the factory's turn
 * state. ResetBoxParams restores fixed defaults from factory.defaultSpriteNum, and the play
 * methods start named clips on boxAnimation.
 */
using UnityEngine;

public class ToyPresentBox : MonoBehaviour
{
	const string ANIM_PREFIX = "ToyPresentBox_";
	[SerializeField]
	string spritePrefix = string.Empty;

	[SerializeField]
	Animation boxAnimation;

	[SerializeField]
	exSprite toySprite;
	private const int sitLimitCount = 1;
	[SerializeField]
	private ToyFactory factory;
	private Transform anchor;
	private ParticleEmitter emitter;

	private exSprite[] boxSprites;
	private exSpriteAnimation[] boxAnimations;
	/// <summary>
	/// Holds each sprite's atlas index from the last _SetSprite, and int.MinValue until one is set.
	/// A negative value means the name was not in the atlas.
	/// </summary>
	private int[] currentIndexes;
	private int sitCount;

	private CharaTransform charaTransform = new CharaTransform();
	private CharaAnime charaAnime;

	public bool Assign(ToyFactory.RoutineParam param)
	{
		// A full box returns false and leaves param untouched.
		if (this.Full)
		{
			return false;
		}

		param.box = this;
		sitCount++;

		return true;
	}

	public void Release()
	{
		sitCount = 0;
	}

	public bool Full
	{
		get { return sitCount == 1; }
	}

	public bool Empty
	{
		get { return sitCount == 0; }
	}

	void Awake()
	{
		boxSprites = transform.GetComponentsInChildren<exSprite>(true);
		boxAnimations = transform.GetComponentsInChildren<exSpriteAnimation>(true);
		currentIndexes = new int[boxSprites.Length];
		for (int i = 0; i < currentIndexes.Length; ++i)
		{
			currentIndexes[i] = int.MinValue;
		}
	}

	public void PlayBoxAnimation()
	{
		if (boxAnimation == null) return;

		// Yields 1 or 2, selecting clip ToyPresentBox_1 or ToyPresentBox_2. Stop first so the
		// chosen clip restarts from its beginning.
		int random = UnityEngine.Random.Range(1, 3);

		boxAnimation.Stop();
		boxAnimation.Play(ANIM_PREFIX + random);
	}

	public void PlayDisappearAnimation()
	{
		if (boxAnimation == null) return;

		boxAnimation.Stop();
		boxAnimation.Play(ANIM_PREFIX + "Disappear");
	}

	void _SetSprite(ToyFactory.Route route)
	{
		Vector2 scale = boxSprites[0].scale;
		// Mirrors when exactly one of the two is turned. For example, factory turned and
		// route.isTurn both true gives flip false and a positive x scale.
		bool flip = factory.IsTurned() ^ route.isTurn;
		scale.x = (flip) ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);

		exAtlas atlas = boxSprites[0].atlas;

		// スプライト切り替え
		if (route.isToy)
		{
			toySprite.enabled = true;
		}
		else
		{
			toySprite.enabled = false;
		}
		for (int i = 0, end = boxSprites.Length; i < end; ++i)
		{
			exSprite sprite = boxSprites[i];
			if (sprite.name == "toy")
			{
				continue;
			}

			// In this branch currentIndexes keeps its previous value.
			if (route.disableSprite)
			{
				sprite.GetComponent<Renderer>().enabled = false;
			}
			else
			{
				string spriteName = spritePrefix + sprite.name + "_" + route.spriteIndex;
				int index = atlas.GetIndexByName(spriteName);
				currentIndexes[i] = index;
				if (index < 0)
				{
					sprite.GetComponent<Renderer>().enabled = false;
				}
				else
				{
					sprite.GetComponent<Renderer>().enabled = true;
					sprite.scale = scale;

					// Cancels any pending load before setting the new name, then loads it at CHARA
					// priority and notifies completion.
					sprite.CancelLoad();
					SpriteUtility.SetSpriteFromName(sprite, spriteName, ItemMaterialType.Default);
					sprite.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.CHARA);
					DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete(sprite);
				}
			}

		}
	}

	public CharaTransform GetCharaTransform()
	{
		return charaTransform;
	}

	public CharaAnime GetCharaAnime()
	{
		return charaAnime;
	}

	public void UpdateTransform(ToyFactory.Route route)
	{
		_SetSprite(route);
	}

	public void PlayBoxAnimations()
	{
		foreach (var a in boxAnimations)
		{
			a.Play(a.defaultAnimation.name);
		}
	}

	public void ResetBoxParams()
	{
		// Stops the current clip before sprites are reset.
		boxAnimation.Stop();
		foreach (var sprite in boxSprites)
		{
			if (sprite.name == "toy")
				continue;

			sprite.transform.GetComponent<Renderer>().enabled = true;
			sprite.transform.GetComponent<NonColorChange>().enabled = true;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1.0f);

			// Uses a fixed 0.032 scale and a (0, 0.7) offset, mirrored when the factory is turned.
			// Unlike _SetSprite, it ignores the route and does not check the atlas for the name.
			Vector2 scale = new Vector2(0.032f, 0.032f);
			scale.x = (!factory.IsTurned()) ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
			sprite.scale = scale;
			sprite.offset = new Vector2(0.0f, 0.7f);

			string spriteName = spritePrefix + sprite.name + "_" + factory.defaultSpriteNum;

			sprite.CancelLoad();
			SpriteUtility.SetSpriteFromName(sprite, spriteName, ItemMaterialType.Default);
			sprite.LoadDynamicSprite(DynamicAtlas.ResourceLoader.PRIORITY.CHARA);
			DynamicAtlas.DynamicSpriteManager.NotifyBlitComplete(sprite);
		}
	}
}
