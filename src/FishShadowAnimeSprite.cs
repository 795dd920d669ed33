using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fish's shadow drawn on a chain of bones (tail to head): each bone is bent by its angle in
/// boneRotate, so the body curves as it swims.
/// </summary>
public class FishShadowAnimeSprite : MonoBehaviour
{
	/// <summary>Bend of each bone in degrees, in chain order.</summary>
	public float[] boneRotate;

	[SerializeField]
	private Transform[] bones;

	[SerializeField]
	private Transform head;

	[SerializeField]
	private Transform fishingLinePoint;

	[SerializeField]
	private Transform body;

	[SerializeField]
	private Color m_Color = Color.white;

	private exSprite[] sprites;
	private Quaternion[] baseRotations;

	public Transform HeadTransform
	{
		get
		{
			_Collect();
			return head;
		}
	}

	public Transform FishingLinePoint
	{
		get
		{
			_Collect();
			return (fishingLinePoint != null) ? fishingLinePoint : head;
		}
	}

	public Color color
	{
		get { return m_Color; }
		set
		{
			m_Color = value;
			_ApplyColor();
		}
	}

	public void Setup()
	{
		_Collect();
		sprites = GetComponentsInChildren<exSprite>(true);
		_ApplyColor();
		UpdateBone();
	}

	/// <summary>Bends each bone to its angle; bones without an angle stay straight.</summary>
	public void UpdateBone()
	{
		_Collect();
		for (int i = 0; i < bones.Length; i++)
		{
			float angle = (boneRotate != null && i < boneRotate.Length) ? boneRotate[i] : 0.0f;
			bones[i].localRotation = baseRotations[i] * Quaternion.Euler(0.0f, 0.0f, angle);
		}
	}

	/// <summary>Moves the drawing so that the head sits on this object's origin.</summary>
	public void SetCenterToHead()
	{
		_Collect();
		Transform target = (body != null) ? body : (bones.Length > 0 ? bones[0] : null);
		if (head == null || target == null || target == transform)
		{
			return;
		}
		Vector3 offset = transform.InverseTransformPoint(head.position);
		offset.z = 0.0f;
		target.localPosition -= offset;
	}

	// The bone chain is the serialized list, else the children named "bone" from the top down;
	// the head is the last bone unless one is set.
	private void _Collect()
	{
		if (baseRotations != null)
		{
			return;
		}
		if (bones == null || bones.Length == 0)
		{
			List<Transform> chain = new List<Transform>();
			Transform parent = transform;
			while (true)
			{
				Transform next = null;
				foreach (Transform child in parent)
				{
					if (child.name == "bone")
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					break;
				}
				chain.Add(next);
				parent = next;
			}
			bones = chain.ToArray();
		}
		if (head == null)
		{
			head = (bones.Length > 0) ? bones[bones.Length - 1] : transform;
		}
		baseRotations = new Quaternion[bones.Length];
		for (int i = 0; i < bones.Length; i++)
		{
			baseRotations[i] = bones[i].localRotation;
		}
	}

	private void _ApplyColor()
	{
		if (sprites == null)
		{
			sprites = GetComponentsInChildren<exSprite>(true);
		}
		foreach (exSprite sprite in sprites)
		{
			if (sprite != null)
			{
				sprite.color = m_Color;
			}
		}
	}
}
