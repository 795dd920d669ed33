/*
 * Slides a panel up into its resting place. Start records the current local position as open and a
 * spot 180 units lower as closed, and Update lerps between them while the state is STARTOPEN.
 * Close snaps the panel back down without changing the state.
 */
using UnityEngine;

public class FacilityReserveAnimation : MonoBehaviour {

	public enum UIState
	{
		NONE = -1,
		STARTOPEN,
		OPEN,
		CLOSE,
	}

	/// <summary>
	/// The field's default is 0, which is STARTOPEN rather than NONE, so the panel starts opening
	/// on its first frames even if StartOpen is never called.
	/// </summary>
	private UIState m_UIState;
	private Vector3 m_ClosedPosition;
	private Vector3 m_OpenedPosition;
	private float m_DeltaTime;
	
	// Use this for initialization
	void Start () {
		this.m_OpenedPosition = this.transform.localPosition;
		this.m_ClosedPosition = new Vector3(this.m_OpenedPosition.x, this.m_OpenedPosition.y - 180.0f, this.m_OpenedPosition.z);
	}
	
	// Update is called once per frame
	void Update () {

		switch(this.m_UIState)
		{
		case UIState.STARTOPEN:
			this.OpenUIAnimation();
			break;
		case UIState.OPEN:
			break;
		case UIState.CLOSE:
			break;
		}
	}

	public void StartOpen()
	{
		this.m_UIState = UIState.STARTOPEN;
	}

	public void OpenUIAnimation()
	{
		// Progress gains four units per second, so the slide takes about a quarter of a second.
		this.m_DeltaTime += Time.deltaTime*4.0f;
		this.transform.localPosition = Vector3.Lerp(this.m_ClosedPosition, this.m_OpenedPosition, this.m_DeltaTime);
		if(this.m_DeltaTime >= 1.0f) {
			this.m_DeltaTime = 0.0f;
			this.m_UIState = UIState.OPEN;
		}

	}


	public void Close()
	{
		this.transform.localPosition = this.m_ClosedPosition;
	}
}
