/*
 * Drives a seesaw built from exSprite children. On Awake it finds the board and base under this
 * object and the grips and seats under the board, records their local z values, and resolves each
 * frame's sprite names to atlas indices. SetBoardAngle then snaps a requested angle to the nearest
 * configured rotation step, places, rotates and shears the board and its children, and swaps every
 * sprite to the frame that step names. It relies on the references and indices that initialization
 * fills in.
 */
using UnityEngine;

public class SeesawView : MonoBehaviour
{
	/// <summary>
	/// One rotation step: the angle it stands for, which FrameDef to show, and the board's offset,
	/// z rotation in degrees and shear at that step.
	/// </summary>
	[System.Serializable]
	public class RotateDef
	{
		public float angle;
		public int frameIndex;
		public Vector3 boardOffset;
		public float boardRotate;
		public Vector2 boardShear;
	}

	[System.Serializable]
	public class FrameDef
	{
		public string boardSpriteName;

		public string gripSpriteName;

		public string seat1SpriteName;

		public string seat2SpriteName;

		public string baseSpriteName;

		[System.NonSerialized]
		public int boardSpriteIndex;

		[System.NonSerialized]
		public int gripSpriteIndex;

		[System.NonSerialized]
		public int seat1SpriteIndex;

		[System.NonSerialized]
		public int seat2SpriteIndex;

		[System.NonSerialized]
		public int baseSpriteIndex;

		public Vector3 grep2Offset;
	}

	Quaternion eyeRotate;

	public RotateDef[] rotateDefs;

	public FrameDef[] frames;

	public exSprite board;

	public exSprite grip1;

	public exSprite grip2;

	public exSprite seat1;

	public exSprite seat2;

	public exSprite baseSprite;

	float boardZ = 0.0f;

	float grip1Z = 0.0f;

	float grip2Z = 0.0f;

	float seat1Z = 0.0f;

	float seat2Z = 0.0f;

	/// <summary>
	/// 角度を設定する.
	/// </summary>
	/// <param name="angle"></param>
	public void SetBoardAngle(float angle)
	{
		int rotateIndex = 0; 

		// rotateDefs must be non-empty and sorted by ascending angle; angles beyond either end
		// clamp to the first or last step.
		if(angle <= rotateDefs[0].angle)
		{
			rotateIndex = 0;
		}
		else if(rotateDefs[rotateDefs.Length - 1].angle <= angle)
		{
			rotateIndex = rotateDefs.Length - 1;
		}
		else
		{
			for(int iii = 1; iii < rotateDefs.Length; ++iii)
			{
				float a = rotateDefs[iii - 1].angle;

				float b = rotateDefs[iii].angle;

				if(angle < a || b < angle)
				{
					continue;
				}

				// Picks whichever neighbour is closer, ties going to the lower one; e.g. a=10,
				// b=20: angle 16 gives 30 < 32 so step iii, angle 15 gives 30 < 30 false so step
				// iii-1.
				rotateIndex = ((a + b) < (angle + angle)) ? iii : (iii - 1);

				break;
			}
		}

		Vector3 pos = rotateDefs[rotateIndex].boardOffset;

		float rotateZ = rotateDefs[rotateIndex].boardRotate;

		int frameIndex = rotateDefs[rotateIndex].frameIndex;
		
		Vector2 boardShear = rotateDefs[rotateIndex].boardShear;

		Transform t = board.transform;

		// Keeps the board's authored depth recorded in _Initalize, so the offset only moves it in
		// x and y.
		pos.z = boardZ;

		t.localPosition = pos;

		t.localRotation = Quaternion.Euler(0.0f, 0.0f, rotateZ);

		board.shear = boardShear;
		grip1.shear = boardShear;
		grip2.shear = boardShear;
		seat1.shear = boardShear;
		seat2.shear = boardShear;

		_SetFrame(frames[frameIndex]);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void _Initalize()
	{
		Transform mytr = transform;

		board = mytr.FindChild("board").GetComponent<exSprite>();

		baseSprite = mytr.FindChild("base").GetComponent<exSprite>();

		Transform boardTr = board.transform;

		grip1 = boardTr.FindChild("grip1").GetComponent<exSprite>();

		grip2 = boardTr.FindChild("grip2").GetComponent<exSprite>();

		seat1 = boardTr.FindChild("seat1").GetComponent<exSprite>();

		seat2 = boardTr.FindChild("seat2").GetComponent<exSprite>();

		boardZ = board.transform.localPosition.z;

		grip1Z = grip1.transform.localPosition.z;

		grip2Z = grip2.transform.localPosition.z;

		seat1Z = seat1.transform.localPosition.z;

		seat2Z = seat2.transform.localPosition.z;

		exAtlas atlas = board.atlas;

		// Names are looked up once here so _SetFrame can set sprites by index; every sprite, the
		// base included, is read from the board's atlas.
		foreach(var frame in frames)
		{
			frame.boardSpriteIndex = atlas.GetIndexByName(frame.boardSpriteName);
			
			frame.gripSpriteIndex = atlas.GetIndexByName(frame.gripSpriteName);
			
			frame.seat1SpriteIndex = atlas.GetIndexByName(frame.seat1SpriteName);
			
			frame.seat2SpriteIndex = atlas.GetIndexByName(frame.seat2SpriteName);
			
			frame.baseSpriteIndex = atlas.GetIndexByName(frame.baseSpriteName);
		}
	}

	/// <summary>
	/// 指定のフレームを設定する.
	/// </summary>
	/// <param name="frame"></param>
	void _SetFrame(FrameDef frame)
	{
		exAtlas atlas = board.atlas;

		board.SetSprite(atlas, frame.boardSpriteIndex, false);

		grip1.SetSprite(atlas, frame.gripSpriteIndex, false);

		grip2.SetSprite(atlas, frame.gripSpriteIndex, false);

		seat1.SetSprite(atlas, frame.seat1SpriteIndex, false);

		seat2.SetSprite(atlas, frame.seat2SpriteIndex, false);

		baseSprite.SetSprite(atlas, frame.baseSpriteIndex, false);

		// Only grip2 is repositioned per frame; both grips show the same sprite index.
		grip2.transform.localPosition = frame.grep2Offset;
	}


	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		_Initalize();
	}
}
