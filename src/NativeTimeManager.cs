using UnityEngine;
using System;

public class NativeTimeManager : MonoBehaviour
{
	public static string m_FinishTime;
	public static string m_StartTime;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	/// <summary>
	/// Ticks are 100 ns units of local time, stored as a decimal string.
	/// </summary>
	public static string GetNowTime ()
	{
		return System.DateTime.Now.Ticks.ToString();
	}
	/// <summary>
	/// 描画開始とともに開始時刻を保存
	/// </summary>
	public static void SetStartTime()
	{
		m_StartTime = GetNowTime();
	}
	/// <summary>
	/// はじめに保存されていた時刻を取得
	/// </summary>
	public static void GetFinishTime ()
	{
		// When nothing is stored, the previous m_FinishTime is kept.
		if(PrefsAccessor.GetFinishTime() != string.Empty)
		{
			m_FinishTime = PrefsAccessor.GetFinishTime();
		}
	}
	/// <summary>
	/// ゲーム終了時に終了時刻を保存
	/// </summary>
	public static void SaveNowTime ()
	{
		PrefsAccessor.SetFinishTime(GetNowTime());
	}
	/// <summary>
	/// ゲーム終了時の経過時間を算出
	/// </summary>
	/// <returns>The time.</returns>
	public static float DifferenceTime()
	{
		if(PrefsAccessor.GetFinishTime() != string.Empty)
		{
			float diff = 0.0f;
			long startTime = System.Convert.ToInt64(m_StartTime);
			long finishTime = System.Convert.ToInt64(m_FinishTime);
			// There are 10,000,000 ticks per second: 36,000,000,000 ticks gives 3600 s. The result
			// is positive when this session started after the saved finish.
			double _diff = (startTime - finishTime)/10000000.0;
			diff = (float)_diff;
			return diff;
		}
		return 0.0f;
	}
}
