/*
 * Animates one heart sprite in two phases, each run by a list of CUpdate steps that Update ticks
 * every frame. The first phase sets a random color and grows the height up to a random scale. When
 * any step reports IsChange, the list is replaced by a fade-out, an enlargement and a
 * straight-line move. The object destroys itself after a random lifetime of 2–4 seconds, or when
 * disabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ダイスロボタン演出： かわいいハートを演出します.
/// </summary>
public class LikeEffect : MonoBehaviour
{
	public exAtlas		FriendAtlas;

	[SerializeField]
	private List<Color> m_Colors;

	private exSprite m_Sprite;
	private float m_DeadTimer = 0;
	private Color m_InitColor = Color.white;
	private Vector3 m_Direction = Vector3.up;
	private float m_DeadTime = 1;
	private List<CUpdate> m_Update = new List<CUpdate> ();
	
	void Start ()
	{
		// For non-Japanese languages, the sprite is swapped for a named entry in the friend atlas.
		if (Property.LanguageIndex != MessageData.LANGUAGE.JAPAN) {
			if (FriendAtlas != null) {
				exSprite sprite = this.GetComponent<exSprite> ();
				if (sprite != null) {
					sprite.SetSprite (FriendAtlas, FriendAtlas.GetIndexByName ("like_text_tate_en"), true);
				}
			}
		}

		// Lifetime in seconds, from 2 up to 4. Every phase rate below is derived from it.
		m_DeadTime = 2 + UnityEngine.Random.value * 2;

		m_DeadTimer = 0;
		m_Sprite = GetComponent<exSprite> ();
		SetData ();
		
		// SetData must run first so that the color step gets the chosen color.
		m_Update.Add (new CSpriteColorBase (m_Sprite, m_InitColor));
		m_Update.Add (new CScaleFirst (m_Sprite, m_DeadTime));
		InitDir ();
	}
	
	private void InitDir ()
	{
		float angle = UnityEngine.Random.Range (40f, 15f);
		// Turns the travel direction around z and rotates the sprite so its up axis faces the
		// direction of travel.
		m_Direction = Quaternion.Euler (0, 0, angle) * m_Direction;
		m_Direction.Normalize ();
		this.transform.localRotation = Quaternion.FromToRotation (Vector3.up, m_Direction);
	}
	
	void Update ()
	{
		// The timer advances only on frames where the object survives the check.
		if (CheckDestroy ()) {
			return;
		}

		foreach (CUpdate cUpdate in m_Update) {
			cUpdate.Update ();
		}
				
		// Checked after the steps run. Second-phase steps never report a change, so the switch
		// happens once.
		ChangeNextState ();
	}
	
	private bool CheckDestroy ()
	{
		if (m_DeadTimer > m_DeadTime) {
			GameObject.Destroy (this.gameObject);
			return true;
		} else {
			m_DeadTimer += Time.deltaTime;
		}
		return false;
	}
	
	private void ChangeNextState ()
	{
		if (!IsChange ()) {
			return;
		}
		
		ChangeMovingState ();
	}
	
	private bool IsChange ()
	{
		foreach (CUpdate cUpdate in m_Update) {
			if (cUpdate.IsChange ()) {
				return true;
			}
		}
		return false;
	}
	
	private void ChangeMovingState ()
	{
		// Triggered when CScaleFirst reaches its full height.
		m_Update.Clear ();
		m_Update.Add (new CSpriteColor (m_Sprite, m_DeadTime));
		m_Update.Add (new CScaleSecond (m_Sprite, m_DeadTime));
		m_Update.Add (new CMoving (m_Direction, this.transform));
	}
	
	private void OnDisable ()
	{
		// Disabling the effect destroys it instead of pausing it.
		GameObject.Destroy (this.gameObject);
	}

	/**
     * スプライトカラー変更.
     * 初期値が設定されていなければランダムに設定.
     */
	public void SetData ()
	{
		if (m_Colors == null || m_Colors.Count == 0) {
			m_InitColor = Color.white;
		} else {
			int i = UnityEngine.Random.Range (0, m_Colors.Count);
			m_InitColor = m_Colors [i];
		}
	}

	/**
     * Sprite.
     */
	class CUpdate
	{
		public virtual bool IsChange ()
		{
			return false;
		}

		public virtual void Update ()
		{
		}
	}
	
	/**
     * Sprite.
     */
	class CSpriteColorBase : CUpdate
	{
		protected exSprite m_Sprite;
		
		public CSpriteColorBase (exSprite sp, Color initColor)
		{
			m_Sprite = sp;
			m_Sprite.color = initColor;

			m_Sprite.Commit ();
		}
	}
	
	/**
     * Sprite.
     */
	class CSpriteColor : CUpdate
	{
		protected exSprite m_Sprite;
		
		public CSpriteColor (exSprite sp, float deadTime)
		{
			m_Sprite = sp;
			// Alpha falls to 0 by 80% of the lifetime. Example: alpha 1 and a lifetime of 3 give
			// −1/2.4 ≈ −0.42 per second.
			m_Delta = (0 - m_Sprite.color.a) / (deadTime * 0.8f);
		}
		
		public float m_Delta = -0.5f;
		
		public override void Update ()
		{
			Color normalColor = m_Sprite.color;
			normalColor.a = normalColor.a + m_Delta * Time.deltaTime;
			m_Sprite.color = normalColor;

			m_Sprite.Commit ();
		}
	}
	
	/**
     * Sprite.
     */
	class CScaleBase : CUpdate
	{
		internal float m_InitScale;
		protected exSprite m_Sprite;
		protected float m_DeltaScale = 10;
		
		internal CScaleBase (exSprite sp)
		{
			m_Sprite = sp;
		}
	}
	
	/**
     * Scale1st.
     */
	class CScaleFirst : CScaleBase
	{
		internal CScaleFirst (exSprite sp, float deadTime) : base (sp)
		{
			m_InitScale = 0.9f + UnityEngine.Random.value * 0.5f;
			// Starts at full width with zero height.
			m_Sprite.scale = new Vector2 (m_InitScale, 0);
			// Full height is reached in 10% of the lifetime. Example: scale 1.2 and a lifetime of
			// 3 give 4 per second, so 0.3 seconds.
			m_DeltaScale = m_InitScale / (deadTime * 0.1f);
		}
		
		public override void Update ()
		{
			Vector2 normalScale = m_Sprite.scale;
			normalScale.y = normalScale.y + m_DeltaScale * Time.deltaTime;
			if (normalScale.y >= m_InitScale) {
				m_Sprite.scale = new Vector2 (m_InitScale, m_InitScale);
				m_Sprite.Commit ();
				return;
			} else {
				m_Sprite.scale = normalScale;
				m_Sprite.Commit ();
			}
		}

		/**
         * 状態遷移変更タイミング 
         */
		public override bool IsChange ()
		{
			Vector2 normalScale = m_Sprite.scale;
			// Projects the next step from the current height. Once Update has clamped the height
			// to m_InitScale, this returns true on the same frame.
			normalScale.y = normalScale.y + m_DeltaScale * Time.deltaTime;

			return (normalScale.y >= m_InitScale);
		}
	}
	
	/**
     * Scale2nd.
     */
	class CScaleSecond : CScaleBase
	{
		private float m_GoalScale;
		
		internal CScaleSecond (exSprite sp, float deadTime) : base (sp)
		{
			m_InitScale = m_Sprite.scale.x;
			// Grows to five times the starting width over 80% of the lifetime.
			m_GoalScale = m_Sprite.scale.x * 5;
			m_DeltaScale = (m_GoalScale - m_InitScale) / (deadTime * 0.8f);
		}
		
		public override void Update ()
		{
			Vector2 normalScale = m_Sprite.scale;
			normalScale.x = normalScale.x + m_DeltaScale * Time.deltaTime;
			normalScale.y = normalScale.y + m_DeltaScale * Time.deltaTime;
			m_Sprite.scale = normalScale;

			m_Sprite.Commit ();
		}
	}
	
	/**
     * Move.
     */
	class CMoving : CUpdate
	{
		private Vector3 m_Direction;
		private Vector3 m_DeltaPos;
		private Transform m_MoveObj;
		private float m_Speed = 600;
		
		internal CMoving (Vector3 dir, Transform movingObj)
		{
			m_MoveObj = movingObj;
			m_Direction = dir;
			// Speed is between 570 and 610 units per second, fixed for this heart.
			m_DeltaPos = m_Direction * (m_Speed + UnityEngine.Random.Range (-30f, 10f));
		}
		
		public override void Update ()
		{
			Vector3 pos = m_MoveObj.localPosition;
			pos += m_DeltaPos * Time.deltaTime;
			m_MoveObj.localPosition = pos;
		}
	}
}
