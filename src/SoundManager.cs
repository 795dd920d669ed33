using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects, the background music and the jingles through AudioSources under this
/// object. Clips are loaded by name: Sound/SE/&lt;SE&gt;, Sound/BGM/&lt;BGMClips&gt; and
/// Sound/Jingle/&lt;JINGLE&gt; under Resources. A sound effect plays on a channel keyed by the sound and
/// a sub index (the object that plays it, -1 for none); playing the same key again starts it over.
/// </summary>
public class SoundManager : EL_Singleton<SoundManager>
{
	public enum SE
	{
		NONE,
		BallPool,
		BasketTap,
		Casher,
		CatTap,
		CatTapAngry,
		CatVoice1,
		CatVoice2,
		CatVoice3,
		CatVoice4,
		CatVoice5,
		CoinEnter,
		CommonClose,
		CommonTap,
		DRUMROLL,
		ExperienceEnter,
		FireWorks1,
		FireWorks2,
		FishCast,
		Funassyi01,
		Funassyi02,
		Funassyi03,
		Funassyi04,
		Funassyi05,
		Funassyi06,
		Funassyi07,
		Funassyi08,
		Funassyi09,
		Funassyi10,
		Funassyi11,
		Funassyi12,
		Funassyi13,
		Funassyi16,
		Funassyi18,
		Funassyi19,
		Funassyi20,
		Funassyi21,
		Funassyi23,
		Funassyi26,
		MeowFireWorks,
		PatchHarvesting,
		Piano,
		PopUpTap,
		Ripple,
		RockBreak,
		RodGet,
		Running,
		Seeding,
		Shishiodoshi,
		TreeRemove,
		WEDDINGARCH,
		WEDDINGGLASSTOWER,
		WEDDINGPIANO,
		gachabusy1,
		gachabusy2,
		gachaglad1,
		gachaglad2,
		gachaname1,
		gachaname2,
		gachanya1,
		gachanya2,
		gachanyanko1,
		gachanyanko2,
		gachaseeya1,
		gachaseeya2,
		gachathanks1,
		gachathanks2,
		gachawai1,
		gachawai2,
		gachayahho1,
		gachayahho2,
		gachayatta1,
		gachayatta2,
		gachayeah1,
		gachayeah2,
		mukubusy1,
		mukubusy2,
		mukufantastic1,
		mukufantastic2,
		mukuglad1,
		mukuglad2,
		mukuname1,
		mukuname2,
		mukunya1,
		mukunya2,
		mukunyanko1,
		mukunyanko2,
		mukusad1,
		mukusad2,
		mukuthanks1,
		mukuthanks2,
		mukuwai1,
		mukuwai2,
		mukuyatta1,
		mukuyatta2,
		mukuyeah1,
		mukuyeah2,
		pool,
	}

	public enum JINGLE
	{
		LevelUp,
	}

	public const float DefaultBGMVolume = 0.6f;
	/// <summary>The music volume while another sound plays over it.</summary>
	private const float LOW_BGM_VOLUME = 0.2f;
	private const string SE_PATH = "Sound/SE/";
	private const string BGM_PATH = "Sound/BGM/";
	private const string JINGLE_PATH = "Sound/Jingle/";

	private class Channel
	{
		public SE m_SE;
		public int m_SubIndex;
		public AudioSource m_Source;
	}

	private List<Channel> m_Channels = new List<Channel>();
	private Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();
	private GameObject m_BGMObject = null;
	private AudioSource m_BGMSource = null;
	private AudioSource m_JingleSource = null;
	private float m_BGMVolume = DefaultBGMVolume;
	private Coroutine m_FadeRoutine = null;

	protected override void Initialize()
	{
		m_BGMObject = new GameObject("BGM");
		m_BGMObject.transform.parent = transform;
		m_BGMSource = m_BGMObject.AddComponent<AudioSource>();
		m_BGMSource.playOnAwake = false;
		m_BGMSource.loop = true;
		m_BGMSource.volume = m_BGMVolume;

		GameObject jingle = new GameObject("Jingle");
		jingle.transform.parent = transform;
		m_JingleSource = jingle.AddComponent<AudioSource>();
		m_JingleSource.playOnAwake = false;
	}

	/// <summary>The music of the island the player is on.</summary>
	public static BGMClips GetMainBGM()
	{
		if (PlayerController.sInstance != null && PlayerController.sInstance.GetMapType() == MAP_TYPE.SECOND_MAP)
		{
			return BGMClips.BGM_Game_Island2_2;
		}
		return BGMClips.BGM_Game;
	}

	/// <summary>A sub index of its own for each placed object; -1 for none.</summary>
	public static int ObjectManagerToSubIndex(ObjectManager objectManager)
	{
		if (objectManager == null)
		{
			return -1;
		}
		return objectManager.GetInstanceID();
	}

	#region SE

	public void Play(SE se, int subIndex = -1)
	{
		Play(se, 1.0f, subIndex);
	}

	public void Play(SE se, float volume, int subIndex)
	{
		PlaySE(se, volume, subIndex, false, false);
	}

	/// <summary>Plays over whatever plays, even the same sound, instead of starting it over.</summary>
	public void Play(SE se, HarmonyLayer layer)
	{
		PlaySE(se, 1.0f, -1, false, true);
	}

	public void PlayLoop(SE se, int subIndex = -1)
	{
		PlaySE(se, 1.0f, subIndex, true, false);
	}

	/// <summary>Stops every channel that plays the sound.</summary>
	public void StopSE(SE se)
	{
		foreach (Channel channel in m_Channels)
		{
			if (channel.m_SE == se && channel.m_Source.isPlaying)
			{
				channel.m_Source.Stop();
			}
		}
	}

	public void StopAllSE()
	{
		foreach (Channel channel in m_Channels)
		{
			channel.m_Source.Stop();
		}
	}

	public bool IsPlayingSE(SE se)
	{
		foreach (Channel channel in m_Channels)
		{
			if (channel.m_SE == se && channel.m_Source.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Seconds the sound lasts, 0 when it has no clip.</summary>
	public float GetSELength(SE se)
	{
		AudioClip clip = GetClip(SE_PATH, se);
		return (clip != null) ? clip.length : 0.0f;
	}

	private void PlaySE(SE se, float volume, int subIndex, bool loop, bool layered)
	{
		if (se == SE.NONE)
		{
			return;
		}
		AudioClip clip = GetClip(SE_PATH, se);
		if (clip == null)
		{
			return;
		}
		Channel channel = layered ? FreeChannel() : KeyedChannel(se, subIndex);
		channel.m_SE = se;
		channel.m_SubIndex = subIndex;
		channel.m_Source.Stop();
		channel.m_Source.clip = clip;
		channel.m_Source.loop = loop;
		channel.m_Source.volume = volume;
		channel.m_Source.Play();
	}

	private Channel KeyedChannel(SE se, int subIndex)
	{
		foreach (Channel channel in m_Channels)
		{
			if (channel.m_SE == se && channel.m_SubIndex == subIndex && channel.m_Source.isPlaying)
			{
				return channel;
			}
		}
		return FreeChannel();
	}

	private Channel FreeChannel()
	{
		foreach (Channel channel in m_Channels)
		{
			if (!channel.m_Source.isPlaying)
			{
				return channel;
			}
		}
		GameObject obj = new GameObject("SE" + m_Channels.Count);
		obj.transform.parent = transform;
		Channel created = new Channel();
		created.m_SE = SE.NONE;
		created.m_SubIndex = -1;
		created.m_Source = obj.AddComponent<AudioSource>();
		created.m_Source.playOnAwake = false;
		m_Channels.Add(created);
		return created;
	}

	#endregion

	#region BGM

	/// <summary>The object that plays the music, or null when no music plays.</summary>
	public GameObject getCurrentBGM()
	{
		if (m_BGMSource == null || !m_BGMSource.isPlaying)
		{
			return null;
		}
		return m_BGMObject;
	}

	public void PlayBGM(BGMClips bgm)
	{
		StopFade();
		StartBGM(bgm, m_BGMVolume);
	}

	public void StopBGM()
	{
		StopFade();
		if (m_BGMSource != null)
		{
			m_BGMSource.Stop();
		}
	}

	public void SetBGMVolume(float volume)
	{
		m_BGMVolume = Mathf.Clamp01(volume);
		if (m_BGMSource != null)
		{
			m_BGMSource.volume = m_BGMVolume;
		}
	}

	/// <summary>Lowers the music to silence, stops it and calls onFinish.</summary>
	public void FadeoutBGM(float time, Action onFinish)
	{
		StartFade(0.0f, time, () =>
		{
			m_BGMSource.Stop();
			m_BGMSource.volume = m_BGMVolume;
			if (onFinish != null)
			{
				onFinish();
			}
		});
	}

	/// <summary>Starts a piece from silence and raises it to the music volume.</summary>
	public void FadeinBGM(float time, BGMClips bgm, Action onFinish = null)
	{
		StopFade();
		if (!StartBGM(bgm, 0.0f))
		{
			if (onFinish != null)
			{
				onFinish();
			}
			return;
		}
		StartFade(m_BGMVolume, time, onFinish);
	}

	/// <summary>Lowers the music under a sound that plays over it.</summary>
	public void FadeToLowVolumeBGM(float time, Action onFinish = null)
	{
		StartFade(Mathf.Min(LOW_BGM_VOLUME, m_BGMVolume), time, onFinish);
	}

	/// <summary>
	/// Brings a lowered music back to its volume. With restart, music that had been stopped starts
	/// again with the island's piece.
	/// </summary>
	public void FadeToDefaultVolumeBGM(float time, bool restart = false, Action onFinish = null)
	{
		if (restart && getCurrentBGM() == null)
		{
			FadeinBGM(time, GetMainBGM(), onFinish);
			return;
		}
		StartFade(m_BGMVolume, time, onFinish);
	}

	/// <summary>Plays a jingle over lowered music and gives the music back when it ends.</summary>
	public void PlayJingle(JINGLE jingle)
	{
		AudioClip clip = GetClip(JINGLE_PATH, jingle);
		if (clip == null || m_JingleSource == null)
		{
			return;
		}
		m_JingleSource.Stop();
		m_JingleSource.clip = clip;
		m_JingleSource.Play();
		StopFade();
		if (m_BGMSource != null)
		{
			m_BGMSource.volume = Mathf.Min(LOW_BGM_VOLUME, m_BGMVolume);
		}
		m_FadeRoutine = StartCoroutine(RestoreAfterJingle());
	}

	private IEnumerator RestoreAfterJingle()
	{
		while (m_JingleSource.isPlaying)
		{
			yield return null;
		}
		m_FadeRoutine = null;
		StartFade(m_BGMVolume, 1.0f, null);
	}

	private bool StartBGM(BGMClips bgm, float volume)
	{
		if (m_BGMSource == null || !PrefsAccessor.GetUseBGM())
		{
			return false;
		}
		AudioClip clip = GetClip(BGM_PATH, bgm);
		if (clip == null)
		{
			return false;
		}
		if (m_BGMSource.clip != clip || !m_BGMSource.isPlaying)
		{
			m_BGMSource.Stop();
			m_BGMSource.clip = clip;
			m_BGMSource.loop = true;
			m_BGMSource.Play();
		}
		m_BGMSource.volume = volume;
		return true;
	}

	private void StartFade(float to, float time, Action onFinish)
	{
		StopFade();
		if (m_BGMSource == null)
		{
			if (onFinish != null)
			{
				onFinish();
			}
			return;
		}
		m_FadeRoutine = StartCoroutine(Fade(to, time, onFinish));
	}

	private void StopFade()
	{
		if (m_FadeRoutine != null)
		{
			StopCoroutine(m_FadeRoutine);
			m_FadeRoutine = null;
		}
	}

	private IEnumerator Fade(float to, float time, Action onFinish)
	{
		float from = m_BGMSource.volume;
		for (float t = 0.0f; t < time; t += Time.deltaTime)
		{
			m_BGMSource.volume = Mathf.Lerp(from, to, t / time);
			yield return null;
		}
		m_BGMSource.volume = to;
		m_FadeRoutine = null;
		if (onFinish != null)
		{
			onFinish();
		}
	}

	#endregion

	private AudioClip GetClip(string folder, object name)
	{
		string path = folder + name.ToString();
		AudioClip clip;
		if (!m_Clips.TryGetValue(path, out clip))
		{
			clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
			if (clip == null)
			{
				Debug.LogWarning("Sound clip not found: " + path);
			}
			m_Clips.Add(path, clip);
		}
		return clip;
	}
}
