using System;
using UnityEngine;

/// <summary>
/// The camera that looks at the island. Moves it at once or quickly to a point, and follows a
/// target; the camera keeps its depth in all of them.
/// </summary>
public class GameCamera : MonoBehaviour
{
	/// <summary>Follow rate of StartTrackingWithDetail for a quick follow.</summary>
	public const float TrackingCameraHighSpeed = 8.0f;
	private const float TRACKING_DEFAULT_SPEED = 3.0f;
	private const float HIGH_SPEED_MOVE_TIME = 0.5f;
	private const float CAMERA_Z = -1000.0f;

	private static GameCamera sInstance = null;

	private bool m_Moving = false;
	private float m_MoveTime = 0.0f;
	private Vector3 m_MoveFrom;
	private Vector3 m_MoveTo;
	private float m_SizeFrom;
	private float m_SizeTo = -1.0f;
	private Action m_OnMoved = null;

	private Transform m_TrackingTarget = null;
	private Vector3 m_TrackingOffset;
	private float m_TrackingSpeed = TRACKING_DEFAULT_SPEED;
	private float m_TrackingSize = -1.0f;

	void Awake()
	{
		sInstance = this;
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	public static Camera Get()
	{
		if (sInstance != null)
		{
			Camera camera = sInstance.GetComponent<Camera>();
			if (camera != null)
			{
				return camera;
			}
		}
		if (GameController.sInstance != null)
		{
			return GameController.sInstance.m_MainCamera;
		}
		return null;
	}

	public static Vector3 Position
	{
		get
		{
			Camera camera = Get();
			return (camera != null) ? camera.transform.position : Vector3.zero;
		}
	}

	/// <summary>Over the middle of the lowest rows of the first island's map.</summary>
	public static Vector3 POSITION_SEASIDE
	{
		get { return MapPosition(false); }
	}

	/// <summary>Over the middle of the lowest row of the second island's map.</summary>
	public static Vector3 POSITION_SEASIDE_ISLAND2
	{
		get { return MapPosition(false); }
	}

	/// <summary>Over the middle of the second island's map.</summary>
	public static Vector3 POSITION_DEFAULT_ISLAND2
	{
		get { return MapPosition(true); }
	}

	/// <summary>Puts the camera over a point at once; a size above zero zooms it too.</summary>
	public static void InstantMove(Vector3 position, float size = -1.0f)
	{
		Camera camera = Get();
		if (camera == null)
		{
			return;
		}
		GameCamera gameCamera = camera.GetComponent<GameCamera>();
		if (gameCamera != null)
		{
			gameCamera.m_Moving = false;
			gameCamera.m_TrackingTarget = null;
		}
		camera.transform.position = new Vector3(position.x, position.y, camera.transform.position.z);
		if (size > 0.0f)
		{
			camera.orthographicSize = size;
		}
	}

	/// <summary>Moves the camera to a point in half a second, then calls onMoved.</summary>
	public static void MoveHighSpeed(Vector3 position, float size = -1.0f, Action onMoved = null)
	{
		GameCamera gameCamera = Instance();
		if (gameCamera == null)
		{
			InstantMove(position, size);
			if (onMoved != null)
			{
				onMoved();
			}
			return;
		}
		Camera camera = gameCamera.GetComponent<Camera>();
		gameCamera.m_TrackingTarget = null;
		gameCamera.m_Moving = true;
		gameCamera.m_MoveTime = 0.0f;
		gameCamera.m_MoveFrom = camera.transform.position;
		gameCamera.m_MoveTo = new Vector3(position.x, position.y, camera.transform.position.z);
		gameCamera.m_SizeFrom = camera.orthographicSize;
		gameCamera.m_SizeTo = size;
		gameCamera.m_OnMoved = onMoved;
	}

	public static void StartTracking(Transform target, Vector3 offset)
	{
		StartTrackingWithDetail(target, offset, TRACKING_DEFAULT_SPEED, -1.0f);
	}

	/// <summary>Follows the target at the given rate; a size above zero zooms while following.</summary>
	public static void StartTrackingWithDetail(Transform target, Vector3 offset, float speed, float size)
	{
		GameCamera gameCamera = Instance();
		if (gameCamera == null)
		{
			return;
		}
		gameCamera.m_Moving = false;
		gameCamera.m_TrackingTarget = target;
		gameCamera.m_TrackingOffset = offset;
		gameCamera.m_TrackingSpeed = speed;
		gameCamera.m_TrackingSize = size;
	}

	public static void StopTracking()
	{
		GameCamera gameCamera = Instance();
		if (gameCamera != null)
		{
			gameCamera.m_TrackingTarget = null;
		}
	}

	void LateUpdate()
	{
		Camera camera = GetComponent<Camera>();
		if (camera == null)
		{
			return;
		}
		if (m_Moving)
		{
			m_MoveTime += Time.deltaTime;
			float rate = Mathf.Clamp01(m_MoveTime / HIGH_SPEED_MOVE_TIME);
			// Eases out: fast at first, slow on arrival.
			float eased = 1.0f - (1.0f - rate) * (1.0f - rate);
			camera.transform.position = Vector3.Lerp(m_MoveFrom, m_MoveTo, eased);
			if (m_SizeTo > 0.0f)
			{
				camera.orthographicSize = Mathf.Lerp(m_SizeFrom, m_SizeTo, eased);
			}
			if (rate >= 1.0f)
			{
				m_Moving = false;
				Action onMoved = m_OnMoved;
				m_OnMoved = null;
				if (onMoved != null)
				{
					onMoved();
				}
			}
		}
		else if (m_TrackingTarget != null)
		{
			Vector3 target = m_TrackingTarget.position + m_TrackingOffset;
			float rate = Mathf.Clamp01(m_TrackingSpeed * Time.deltaTime);
			Vector3 pos = camera.transform.position;
			camera.transform.position = new Vector3(Mathf.Lerp(pos.x, target.x, rate), Mathf.Lerp(pos.y, target.y, rate), pos.z);
			if (m_TrackingSize > 0.0f)
			{
				camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, m_TrackingSize, rate);
			}
		}
	}

	private static GameCamera Instance()
	{
		Camera camera = Get();
		return (camera != null) ? camera.GetComponent<GameCamera>() : null;
	}

	/// <summary>The point over the middle column of the current map, at its lowest row or its middle row.</summary>
	private static Vector3 MapPosition(bool middleRow)
	{
		MapController map = MapController.sInstance;
		if (map == null)
		{
			return new Vector3(0.0f, 0.0f, CAMERA_Z);
		}
		MapController.MapRect rect = map.GetCurMapSize();
		int x = (rect.minColumn + rect.maxColumn) / 2;
		int y = middleRow ? (rect.minRow + rect.maxRow) / 2 : rect.minRow;
		if (!map.IsValidGrid(x, y) || map.GetMapGrid(x, y) == null)
		{
			return new Vector3(0.0f, 0.0f, CAMERA_Z);
		}
		Vector3 point = map.GetMapGrid(x, y).m_MapPoint;
		return new Vector3(point.x, point.y, CAMERA_Z);
	}
}
