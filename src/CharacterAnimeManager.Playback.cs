using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the cat's animations: the body clip of the action for the view the cat faces (front or
/// back), the part clips registered for it on the part sprites (parts without one are hidden), the
/// outfit option clips and the frame sounds; left or right is a mirror of the whole sprite.
/// </summary>
public partial class CharacterAnimeManager : MonoBehaviour
{
	public enum ToolAnimeType
	{
		Front,
		Back,
		Both,
	}

	/// <summary>A part sprite's clip for an action, in one view or both.</summary>
	public class TOOL_ANIME_DEF
	{
		public string partName;
		public string clipName;
		public ToolAnimeType type;

		public TOOL_ANIME_DEF(string partName_, string clipName_, ToolAnimeType type_)
		{
			partName = partName_;
			clipName = clipName_;
			type = type_;
		}
	}

	/// <summary>A body clip and an accessory's hand.</summary>
	public struct SyncSpecificPartKey
	{
		public string clipName;
		public Accessory.SpecificPartType partType;

		public SyncSpecificPartKey(string clipName_, Accessory.SpecificPartType partType_)
		{
			clipName = clipName_;
			partType = partType_;
		}
	}

	public class SyncSpecificPartKeyComparer : IEqualityComparer<SyncSpecificPartKey>
	{
		public bool Equals(SyncSpecificPartKey x, SyncSpecificPartKey y)
		{
			return x.partType == y.partType && string.Equals(x.clipName, y.clipName);
		}

		public int GetHashCode(SyncSpecificPartKey key)
		{
			return (key.clipName == null ? 0 : key.clipName.GetHashCode()) ^ ((int)key.partType * 397);
		}
	}

	private const string TAIL_PART = "Tail";
	private const string SHADOW_NAME = "Shadow";

	private static Dictionary<CharaAnime, string[]> anime2names;
	private static Dictionary<string, List<KeyValuePair<CharaAnime, string[]>>> option2anime;
	private static Dictionary<CharaAnime, List<TOOL_ANIME_DEF>> anime2toolAnimeDef;
	private static Dictionary<SyncSpecificPartKey, string> m_SyncSpecificPartsTable;
	private static Dictionary<CharaAnime, Dictionary<int, SoundManager.SE>> soundDefTable;
	private static HashSet<string> sToolPartNames = new HashSet<string>();

	/// <summary>Raised by a running cat each frame; the cat controller keeps the run sound going while it is.</summary>
	public static bool PlayRunningSE;

	private exSpriteAnimation m_Body;
	private Dictionary<string, exSpriteAnimation> m_Parts;
	private Character m_Character;

	private CharaAnime m_CurrentAnime = CharaAnime.None;
	private string m_CurrentClip;
	private bool m_Loop;
	private bool m_UseTail;
	private bool m_PlaySE = true;
	private Action m_OnFinished;
	private int m_LastFrame = -1;

	//-----------------------------------------------------------------------------------
	// Registration (static constructor)
	//-----------------------------------------------------------------------------------
	private static void _RegisterAnime(CharaAnime anime, string[] names)
	{
		anime2names[anime] = names;
	}

	private static void _RegisterToolAnime(CharaAnime anime, string partName, string clipName, ToolAnimeType type)
	{
		List<TOOL_ANIME_DEF> list;
		if (!anime2toolAnimeDef.TryGetValue(anime, out list))
		{
			list = new List<TOOL_ANIME_DEF>();
			anime2toolAnimeDef.Add(anime, list);
		}
		list.Add(new TOOL_ANIME_DEF(partName, clipName, type));
		sToolPartNames.Add(partName);
	}

	private static void _RegisterPlaySound(CharaAnime anime, int frame, SoundManager.SE se)
	{
		Dictionary<int, SoundManager.SE> frames;
		if (!soundDefTable.TryGetValue(anime, out frames))
		{
			frames = new Dictionary<int, SoundManager.SE>();
			soundDefTable.Add(anime, frames);
		}
		frames[frame] = se;
	}

	private static void _RegisterOptionAnime(CharaAnime anime, string option, string clipName)
	{
		List<KeyValuePair<CharaAnime, string[]>> list;
		if (!option2anime.TryGetValue(option, out list))
		{
			list = new List<KeyValuePair<CharaAnime, string[]>>();
			option2anime.Add(option, list);
		}
		list.Add(new KeyValuePair<CharaAnime, string[]>(anime, new[] { clipName }));
	}

	private static void _RegisterAccessorySpecificSprite(string clipName, Accessory.SpecificPartType partType, string partName)
	{
		m_SyncSpecificPartsTable[new SyncSpecificPartKey(clipName, partType)] = partName;
	}

	/// <summary>Cat sounds play only while the island is on show.</summary>
	public static bool IsEnabledPlaySE()
	{
		var game = GameController.sInstance;
		return game != null && game.m_Game != null && game.m_Game.activeInHierarchy;
	}

	//-----------------------------------------------------------------------------------
	// State
	//-----------------------------------------------------------------------------------
	public exSpriteAnimation exSpriteAnime
	{
		get
		{
			_Setup();
			return m_Body;
		}
	}

	public CharaAnime CurrentAnime { get { return m_CurrentAnime; } }
	public bool IsLoop { get { return m_Loop; } }

	public bool IsPlaying()
	{
		_Setup();
		return m_Body != null && m_CurrentClip != null && m_Body.IsPlaying(m_CurrentClip);
	}

	/// <summary>Length in seconds of the action's clip for the view the cat faces; 0 when there is none.</summary>
	public float GetAnimeLength(CharaAnime anime)
	{
		_Setup();
		var clip = _FindClip(m_Body, _GetClipName(anime));
		return clip != null ? clip.length : 0f;
	}

	//-----------------------------------------------------------------------------------
	// Playing
	//-----------------------------------------------------------------------------------
	/// <summary>Plays the action once; onFinished is called when its clip ends.</summary>
	public void Play(CharaAnime anime, Action onFinished = null, bool playSE = true)
	{
		_Play(anime, false, false, playSE);
		m_OnFinished = onFinished;
		if (onFinished != null && !IsPlaying())
		{
			m_OnFinished = null;
			onFinished();
		}
	}

	/// <summary>Plays the action over and over; with useTail the tail sprite stays shown when the action has no tail clip.</summary>
	public void PlayLoop(CharaAnime anime, bool useTail = false)
	{
		_Play(anime, true, useTail, true);
	}

	/// <summary>Plays the current action again for the view the cat faces now.</summary>
	public void UpdateImage()
	{
		if (m_CurrentAnime == CharaAnime.None)
		{
			return;
		}
		if (_GetClipName(m_CurrentAnime) != m_CurrentClip)
		{
			var onFinished = m_OnFinished;
			_Play(m_CurrentAnime, m_Loop, m_UseTail, false);
			m_OnFinished = onFinished;
		}
	}

	/// <summary>Mirrors the sprite: the art faces left, right is its mirror.</summary>
	public void SetFlip(bool right)
	{
		Vector3 scale = transform.localScale;
		float x = Mathf.Abs(scale.x);
		scale.x = right ? -x : x;
		transform.localScale = scale;
	}

	public void SetActiveShadow(bool active)
	{
		_Setup();
		Transform root = m_Character != null ? m_Character.transform : transform;
		Transform shadow = root.Find(SHADOW_NAME);
		if (shadow == null)
		{
			shadow = transform.Find(SHADOW_NAME);
		}
		if (shadow != null)
		{
			shadow.gameObject.SetActive(active);
		}
	}

	/// <summary>One of the cat voices.</summary>
	public void PlayGladSE()
	{
		if (!IsEnabledPlaySE())
		{
			return;
		}
		var voices = new[] { SoundManager.SE.CatVoice1, SoundManager.SE.CatVoice2, SoundManager.SE.CatVoice3, SoundManager.SE.CatVoice4, SoundManager.SE.CatVoice5 };
		SoundManager.GetInstance().Play(voices[UnityEngine.Random.Range(0, voices.Length)], -1);
	}

	/// <summary>
	/// Puts the worn accessories in step with the body: each animated piece plays the body's clip
	/// (from the start when restart is set, else only when it shows another one), and hand pieces
	/// follow the hand sprite the clip uses.
	/// </summary>
	public void SyncAccessoryAnime(bool restart)
	{
		_Setup();
		var accessoryManager = m_Character != null ? m_Character.m_AccessoryManager : GetComponentInParent<CharacterAccessoryManager>();
		if (accessoryManager == null)
		{
			return;
		}
		foreach (var accessory in accessoryManager.GetAccessoryList())
		{
			if (accessory == null)
			{
				continue;
			}
			if (accessory.specificPartType != Accessory.SpecificPartType.None)
			{
				string partName;
				exSpriteAnimation part;
				Transform target = null;
				if (m_CurrentClip != null
					&& m_SyncSpecificPartsTable.TryGetValue(new SyncSpecificPartKey(m_CurrentClip, accessory.specificPartType), out partName)
					&& m_Parts.TryGetValue(partName, out part))
				{
					target = part.transform;
				}
				accessoryManager.AttachAccessory(accessory, target);
			}
			if (m_CurrentClip == null)
			{
				continue;
			}
			foreach (var anime in accessory.GetComponentsInChildren<exSpriteAnimation>(true))
			{
				if (_FindClip(anime, m_CurrentClip) == null)
				{
					continue;
				}
				if (restart || !anime.IsPlaying(m_CurrentClip))
				{
					anime.Play(m_CurrentClip);
				}
			}
		}
	}

	private void _Play(CharaAnime anime, bool loop, bool useTail, bool playSE)
	{
		_Setup();
		m_CurrentAnime = anime;
		m_Loop = loop;
		m_UseTail = useTail;
		m_PlaySE = playSE;
		m_OnFinished = null;
		m_LastFrame = -1;
		m_CurrentClip = _GetClipName(anime);
		if (m_Body != null && m_CurrentClip != null)
		{
			m_Body.Play(m_CurrentClip);
		}
		_PlayParts(anime);
		_PlayOptions(anime);
		SyncAccessoryAnime(true);
		_PlayFrameSound();
	}

	private void _PlayParts(CharaAnime anime)
	{
		bool back = _IsBack(anime);
		List<TOOL_ANIME_DEF> defs;
		anime2toolAnimeDef.TryGetValue(anime, out defs);
		foreach (var pair in m_Parts)
		{
			if (!sToolPartNames.Contains(pair.Key))
			{
				continue;
			}
			TOOL_ANIME_DEF found = null;
			if (defs != null)
			{
				foreach (var def in defs)
				{
					if (def.partName == pair.Key && (def.type == ToolAnimeType.Both || (def.type == ToolAnimeType.Back) == back))
					{
						found = def;
						break;
					}
				}
			}
			var part = pair.Value;
			if (found != null)
			{
				part.gameObject.SetActive(true);
				part.Play(found.clipName);
			}
			else
			{
				part.gameObject.SetActive(m_UseTail && pair.Key == TAIL_PART);
			}
		}
	}

	/// <summary>Outfit option sprites (children named after the option) play their clip for the action.</summary>
	private void _PlayOptions(CharaAnime anime)
	{
		bool back = _IsBack(anime);
		foreach (var option in option2anime)
		{
			exSpriteAnimation sprite;
			if (!m_Parts.TryGetValue(option.Key, out sprite) || !sprite.gameObject.activeSelf)
			{
				continue;
			}
			foreach (var pair in option.Value)
			{
				if (pair.Key == anime)
				{
					sprite.Play(back && pair.Value.Length > 1 ? pair.Value[1] : pair.Value[0]);
				}
			}
		}
	}

	private void _PlayFrameSound()
	{
		if (m_Body == null || !m_PlaySE)
		{
			return;
		}
		int frame = m_Body.GetCurFrameIndex();
		if (frame == m_LastFrame)
		{
			return;
		}
		m_LastFrame = frame;
		Dictionary<int, SoundManager.SE> frames;
		SoundManager.SE se;
		if (soundDefTable.TryGetValue(m_CurrentAnime, out frames) && frames.TryGetValue(frame, out se) && IsEnabledPlaySE())
		{
			SoundManager.GetInstance().Play(se, -1);
		}
	}

	private bool _IsBack(CharaAnime anime)
	{
		if (m_Character == null)
		{
			return false;
		}
		return (m_Character.Direction & Character.DIRECTION.BACK) != 0;
	}

	private string _GetClipName(CharaAnime anime)
	{
		string[] names;
		if (!anime2names.TryGetValue(anime, out names) || names.Length == 0)
		{
			return null;
		}
		return _IsBack(anime) && names.Length > 1 ? names[1] : names[0];
	}

	private static exSpriteAnimClip _FindClip(exSpriteAnimation anime, string clipName)
	{
		if (anime == null || clipName == null)
		{
			return null;
		}
		if (anime.animations != null)
		{
			foreach (var clip in anime.animations)
			{
				if (clip != null && clip.name == clipName)
				{
					return clip;
				}
			}
		}
		return anime.defaultAnimation != null && anime.defaultAnimation.name == clipName ? anime.defaultAnimation : null;
	}

	/// <summary>Finds the body animation and the part sprites (by object name) once.</summary>
	private void _Setup()
	{
		if (m_Parts != null)
		{
			return;
		}
		m_Character = GetComponentInParent<Character>();
		m_Body = GetComponent<exSpriteAnimation>();
		m_Parts = new Dictionary<string, exSpriteAnimation>();
		foreach (var anime in GetComponentsInChildren<exSpriteAnimation>(true))
		{
			if (anime == m_Body || anime.GetComponentInParent<Accessory>() != null)
			{
				continue;
			}
			if (!m_Parts.ContainsKey(anime.name))
			{
				m_Parts.Add(anime.name, anime);
			}
		}
	}

	private void Update()
	{
		if (m_CurrentAnime == CharaAnime.None || m_Body == null)
		{
			return;
		}
		if (IsPlaying())
		{
			_PlayFrameSound();
			return;
		}
		if (m_Loop)
		{
			// Clips not made to loop are started again.
			_Play(m_CurrentAnime, true, m_UseTail, m_PlaySE);
		}
		else if (m_OnFinished != null)
		{
			var onFinished = m_OnFinished;
			m_OnFinished = null;
			onFinished();
		}
	}
}
