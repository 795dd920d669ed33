using UnityEngine;

/// <summary>
/// One instance of T: the one a scene made, else a new object made on first use.
/// </summary>
public class EL_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T sInstance;

	private bool m_Initialized = false;

	public static T GetInstance()
	{
		if (sInstance == null)
		{
			sInstance = (T)Object.FindObjectOfType(typeof(T));
			if (sInstance == null)
			{
				sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
		}
		EL_Singleton<T> singleton = sInstance as EL_Singleton<T>;
		if (singleton != null)
		{
			singleton.InitializeOnce();
		}
		return sInstance;
	}

	protected virtual void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this as T;
		}
		if (sInstance == this)
		{
			InitializeOnce();
		}
	}

	private void InitializeOnce()
	{
		if (m_Initialized)
		{
			return;
		}
		m_Initialized = true;
		Initialize();
	}

	protected virtual void Initialize()
	{
	}
}
