/*
 * Swings seven objects back and forth about their Z axis and plays a tap animation on all of them.
 * Each frame an object turns by deltaTime / m_SwingSpeed degrees. It reverses when its accumulated
 * time passes a random limit between m_MinSwing and m_MaxSwing, and it draws a new limit after
 * every second reversal.
 */
using UnityEngine;

public class BalloonWagon : DecopartsManager
{
	[SerializeField] private float m_MaxSwing = 20.0f;
	[SerializeField] private float m_MinSwing = 10.0f;
	[SerializeField] private float m_SwingSpeed = 1.0f;

	private float[] m_SwingList = new float[7];
	private float[] m_DeltaTimeList = new float[7];
	private float[] m_SumDeltaTimeList = new float[7];
	private bool[]	m_RFlag = new bool[7];
	private int[] m_TurnCount = new int[7];
	public Animation[] ObjectAnimations = new Animation[7];

	// Use this for initialization
	void Start ()
	{
		for(int i = 0; i<this.m_SwingList.Length; i ++ )
		{
			this.m_SwingList[i] = UnityEngine.Random.Range( this.m_MinSwing, this.m_MaxSwing );
			// Range(0,100) yields 0 to 99, so 49 of the 100 values start the object turning in the
			// positive direction.
			this.m_RFlag[i] = UnityEngine.Random.Range( 0,100 ) > 50 ? true : false;
		}
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
		for(int i = 0;i<this.m_DeltaTimeList.Length;i ++ )
		{
			this.m_DeltaTimeList[i] = Time.deltaTime / m_SwingSpeed;
			this.m_SumDeltaTimeList[i] += Time.deltaTime / m_SwingSpeed;
		}
		DefaultAction();
	}

	public override void TapAction()
	{
		for(int i = 0; i < this.ObjectAnimations.Length; i ++ )
		{
			this.ObjectAnimations[i].Play("BalloonWagonAnimationTap");
		}
	}

	public void DefaultAction()
	{
		for(int i = 0; i < this.ObjectAnimations.Length; i ++ )
		{

			float nowZLocalRotation = this.ObjectAnimations[i].transform.localEulerAngles.z;
			float addZLocalRotation = this.m_RFlag[i] ? m_DeltaTimeList[i] : -m_DeltaTimeList[i];
			this.ObjectAnimations[i].transform.localEulerAngles = new Vector3( 0, 0, nowZLocalRotation + addZLocalRotation );
			
			// With m_SwingSpeed 1 and a limit of 15, an object turns about 15 degrees one way,
			// comes back, and only then draws a new limit, so it swings between its start angle
			// and one side.
			if( this.m_SumDeltaTimeList[i] > this.m_SwingList[i] )
			{
				this.m_SumDeltaTimeList[i] = 0.0f;
				this.m_RFlag[i] = !this.m_RFlag[i];
				this.m_TurnCount[i] ++;
				if( this.m_TurnCount[i] == 2 )
				{
					this.m_TurnCount[i] = 0;
					this.m_SwingList[i] = UnityEngine.Random.Range( this.m_MinSwing, this.m_MaxSwing );
				}
			}
		}
	}
}
