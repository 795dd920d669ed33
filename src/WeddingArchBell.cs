/*
 * Swings a bell around the z axis in a coroutine and plays its sound once when the swing starts.
 * isAlreadyRinging stops a second swing from starting while one runs. StopSE cancels the swing,
 * stops the sound and resets the rotation.
 */
using UnityEngine;

public class WeddingArchBell : MonoBehaviour
{
    [SerializeField]
    //どっちのベルの鳴らす時の音
    public SoundManager.SE m_BellSound;

    [SerializeField]
	public float AngleLimit;

	[SerializeField]
	private float lambda;

	[SerializeField]
	private int m_MinSwingCount;

	[SerializeField]
	private int m_MaxSwingCount;

	private bool isAlreadyRinging;

	private void Start()
	{
		isAlreadyRinging = false;
	}

	public void StartSwinging()
	{
            if (!isAlreadyRinging)
            {
				Debug.Log("DingDong");
                StartCoroutine("SwingAndRinging");
            }
	}

    public void StopSE()
    {
        isAlreadyRinging = false;
        EL_Singleton<SoundManager>.GetInstance().StopSE(m_BellSound);
        StopCoroutine("SwingAndRinging");
        transform.rotation = Quaternion.Euler(Vector3.zero);
    }

    private System.Collections.IEnumerator SwingAndRinging()
	{
		isAlreadyRinging = true;
		float interval = 0f;
		float timer = 0f;
		float AngleRate = 1f;
		// Integer Random.Range excludes its upper bound, so the count falls between
		// m_MinSwingCount and m_MaxSwingCount - 1.
		int MaxSwingCount = Random.Range(m_MinSwingCount, m_MaxSwingCount);
		int swingCount = 0;
		AngleRate = 1f;
		EL_Singleton<SoundManager>.GetInstance().Play(m_BellSound);
        timer = 0f;
        while (swingCount < MaxSwingCount)
		{
			timer += Time.deltaTime;
			if (swingCount > 2)
			{
				// Full amplitude holds for periods 0 to 2, then shrinks by 0.55 per period. For
				// example, at swingCount 4 the rate is 0.55^2 ≈ 0.30.
				AngleRate = Mathf.Pow(0.55f, swingCount - 2);
			}
			float dTheta = AngleLimit * AngleRate * Mathf.Sin(6.28318548f * timer / lambda);
			Vector3 rot = new Vector3(0f, 0f, dTheta);
			base.transform.rotation = Quaternion.Euler(rot);
			// Counts completed periods of lambda seconds. With lambda 1 and MaxSwingCount 5, the
			// loop runs for about 5 seconds. The last angle set stays in place after the loop
			// ends.
			swingCount = Mathf.FloorToInt(timer / lambda);
			yield return null;
		}
		yield return null;
		isAlreadyRinging = false;
	}
}
