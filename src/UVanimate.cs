/*
 * Scrolls the main texture offset of the attached renderer while running. Each axis wraps to zero
 * once the next step would pass the given range.
 */
using UnityEngine;

public class UVanimate : MonoBehaviour
{
	private enum State{
		IDLE = 0,
		RUN,
	}
	
	private State 				m_state;
	private Vector2 			m_texOffset = Vector2.zero;
	private Renderer			m_target;
	private Vector2				m_texSpeed;
	private Vector2				m_texMax;
	
	private void Start()
	{
		m_target = gameObject.GetComponent<Renderer>();
	}
	
	public void Play(Vector2 range, float loopTime)
	{
		m_state = State.RUN;
		// Speed is applied once per Update and assumes 30 updates per second. For example, range 1
		// with loopTime 2 moves 1/60 per update.
		m_texSpeed.Set(range.x / (loopTime * 30), range.y / (loopTime * 30));
		m_texMax = range;
	}
	
	public void Stop()
	{
		m_state = State.IDLE;
	}
	
	public void Reset()
	{
		m_state = State.IDLE;
		m_texOffset = Vector2.zero;
	}
	
	private void Update()
	{
		if(m_state == State.RUN && m_target != null)
		{
			// Each axis wraps independently. Stop keeps the current offset, while Reset zeroes it;
			// the zeroed value reaches the material only at the next running Update.
			m_texOffset.Set(
				m_texOffset.x + m_texSpeed.x > m_texMax.x ? 0 : m_texOffset.x + m_texSpeed.x,
				m_texOffset.y + m_texSpeed.y > m_texMax.y ? 0 : m_texOffset.y + m_texSpeed.y
			);
			
			// Renderer.material gives this renderer its own material instance, so other users of
			// the shared material are not scrolled.
			m_target.material.SetTextureOffset("_MainTex", m_texOffset);
		}
	}
}
