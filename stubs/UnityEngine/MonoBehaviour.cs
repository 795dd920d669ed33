// Stand-in for Unity's engine API: MonoBehaviour, the base of game scripts: messages, coroutines, Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		// OnEnable has been sent and OnDisable not yet.
		internal bool m_EnabledNow;
		internal bool m_Dying;

		internal override void OnActiveChanged(bool active)
		{
			if (active && !m_Awoken)
			{
				m_Awoken = true;
				Engine.s_Behaviours.Add(this);
				Send("Awake");
			}
			UpdateEnabledState();
			if (!active)
				StopRoutines(null);
		}

		internal override void OnEnabledChanged()
		{
			if ((object)m_GameObject != null)
				UpdateEnabledState();
		}

		void UpdateEnabledState()
		{
			bool now = m_Enabled && m_Awoken && !m_Dying && m_GameObject.m_ActiveNow;
			if (now == m_EnabledNow)
				return;
			m_EnabledNow = now;
			Send(now ? "OnEnable" : "OnDisable");
		}

		// The component or its object is going: OnDisable, OnDestroy; its coroutines and invokes end.
		internal void Die()
		{
			m_Dying = true;
			UpdateEnabledState();
			StopRoutines(null);
			Engine.s_Invokes.RemoveAll(invoke => ReferenceEquals(invoke.Owner, this));
			if (m_Awoken)
				Send("OnDestroy");
			Engine.s_Behaviours.Remove(this);
		}

		// Calls a message method of this script (any access level, declared here or in a base) if it has one.
		internal void Send(string message, object value = null)
		{
			MethodInfo method = Messages.Find(GetType(), message, value);
			if (method == null)
				return;
			if (Messages.Invoke(this, method, value) is IEnumerator routine && m_GameObject.m_ActiveNow)
				StartCoroutine(routine);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Run(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Messages.Find(GetType(), methodName, value);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = Messages.Invoke(this, method, value) as IEnumerator;
			return routine == null ? null : Run(routine, methodName);
		}

		Coroutine Run(IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!m_GameObject.m_ActiveNow)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			coroutine.m_MethodName = methodName;
			Engine.s_Coroutines.Add(coroutine);
			coroutine.Resume();
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			StopRoutines(coroutine => ReferenceEquals(coroutine.m_Routine, routine));
		}

		public void StopCoroutine(Coroutine routine)
		{
			StopRoutines(coroutine => ReferenceEquals(coroutine, routine));
		}

		public void StopCoroutine(string methodName)
		{
			StopRoutines(coroutine => coroutine.m_MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			StopRoutines(null);
		}

		void StopRoutines(Func<Coroutine, bool> match)
		{
			foreach (Coroutine coroutine in Engine.s_Coroutines.ToArray())
				if (ReferenceEquals(coroutine.m_Owner, this) && (match == null || match(coroutine)))
					coroutine.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// This stub accepts any repeat rate. Unity's InvokeRepeating is different: it throws
			// when the rate is not above a small positive limit.
			Engine.s_Invokes.Add(new Engine.Invocation(this, methodName, Time.time + time, repeatRate));
		}

		public void CancelInvoke()
		{
			Engine.s_Invokes.RemoveAll(invoke => ReferenceEquals(invoke.Owner, this));
		}

		public void CancelInvoke(string methodName)
		{
			Engine.s_Invokes.RemoveAll(invoke => ReferenceEquals(invoke.Owner, this) && invoke.Method == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.s_Invokes.Exists(invoke => ReferenceEquals(invoke.Owner, this) && invoke.Method == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
