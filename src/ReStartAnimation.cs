using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets an animation start over from its first pose: the transforms it moves are put back where
/// they stood when the object woke, and the clip is rewound (PreStart, before Play).
/// </summary>
public class ReStartAnimation : MonoBehaviour
{
	private class Pose
	{
		public Transform target;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;
	}

	private readonly List<Pose> m_Poses = new List<Pose>();

	void Awake()
	{
		foreach (Transform target in GetComponentsInChildren<Transform>(true))
		{
			Pose pose = new Pose();
			pose.target = target;
			pose.position = target.localPosition;
			pose.rotation = target.localRotation;
			pose.scale = target.localScale;
			m_Poses.Add(pose);
		}
	}

	public void PreStart(string clipName)
	{
		foreach (Pose pose in m_Poses)
		{
			if (pose.target != null)
			{
				pose.target.localPosition = pose.position;
				pose.target.localRotation = pose.rotation;
				pose.target.localScale = pose.scale;
			}
		}
		Animation anim = GetComponent<Animation>();
		if (anim != null && anim[clipName] != null)
		{
			anim[clipName].time = 0f;
		}
	}
}
