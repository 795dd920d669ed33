// Stand-in for Unity's engine API: Coroutine, a routine that its MonoBehaviour steps frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { NextFrame, Seconds, EndOfFrame, Routine }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		Wait m_Wait;
		int m_ReadyFrame;
		float m_ResumeTime;
		// A yielded IEnumerator, run as part of this routine.
		Coroutine m_Nested;
		List<Coroutine> m_Waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}

		internal bool IsDue(bool endOfFrame)
		{
			if (m_Done || m_Wait == Wait.Routine || endOfFrame != (m_Wait == Wait.EndOfFrame))
				return false;
			if (m_Wait == Wait.EndOfFrame)
				return true;
			return Time.frameCount >= m_ReadyFrame && (m_Wait != Wait.Seconds || Time.time + Engine.TimeSlack >= m_ResumeTime);
		}

		// Runs the routine to its next yield and notes what it waits for.
		internal void Resume()
		{
			while (!m_Done)
			{
				object yielded;
				try
				{
					if (!m_Routine.MoveNext())
					{
						Finish();
						return;
					}
					yielded = m_Routine.Current;
				}
				catch (Exception e)
				{
					Debug.LogError(e);
					Finish();
					return;
				}
				if (m_Done)
					return;

				Coroutine child = yielded as Coroutine;
				IEnumerator nested = yielded as IEnumerator;
				if (child == null && nested != null)
				{
					child = m_Nested = new Coroutine(m_Owner, nested);
					Engine.s_Coroutines.Add(child);
					child.Resume();
				}
				if (child != null)
				{
					// A routine that has already ended lets this one go on at once.
					if (child.m_Done)
						continue;
					m_Wait = Wait.Routine;
					if (child.m_Waiters == null)
						child.m_Waiters = new List<Coroutine>();
					child.m_Waiters.Add(this);
					return;
				}

				m_ReadyFrame = Time.frameCount + 1;
				var seconds = yielded as WaitForSeconds;
				if (seconds != null)
				{
					m_Wait = Wait.Seconds;
					m_ResumeTime = Time.time + seconds.m_Seconds;
				}
				else
				{
					m_Wait = yielded is WaitForEndOfFrame ? Wait.EndOfFrame : Wait.NextFrame;
				}
				return;
			}
		}

		internal void Stop()
		{
			m_Done = true;
			Engine.s_Coroutines.Remove(this);
			if (m_Nested != null && !m_Nested.m_Done)
				m_Nested.Stop();
		}

		void Finish()
		{
			Stop();
			if (m_Waiters == null)
				return;
			foreach (Coroutine waiter in m_Waiters.ToArray())
				if (!waiter.m_Done)
					waiter.Resume();
		}
	}
}
