using UnityEngine;

/// <summary>
/// The rain cloud: cats stand under the cloud and the rain pours on them.
/// </summary>
public class CloudRain : DecopartsManager
{
	public class RoutineParam
	{
		public Vector3 entryPoint;
		public Vector3 pourPoint;
		public int useMask;
		public int surprisePercent;
		public float minActionTime;
		public float maxActionTime;
	}

	[SerializeField]
	private Vector3[] entryPoints = new Vector3[0];

	/// <summary>Where each entry point's cat stands under the cloud (same index).</summary>
	[SerializeField]
	private Vector3[] pourPoints = new Vector3[0];

	/// <summary>Chance in percent that the first drops startle the cat.</summary>
	[SerializeField]
	private int surprisePercent = 50;

	[SerializeField]
	private float minActionTime = 5f;

	[SerializeField]
	private float maxActionTime = 10f;

	[SerializeField]
	private ParticleSystem[] rainParticles = new ParticleSystem[0];

	private int used;

	public override Vector3[] GetEntryPoints()
	{
		return RevisionTurn(entryPoints);
	}

	public override bool IsBusy()
	{
		return used != 0;
	}

	public override bool IsAllBusy()
	{
		int mask = (1 << pourPoints.Length) - 1;
		return (used & mask) == mask;
	}

	public override bool IsBusyByEntryPoint(int entryPointIndex)
	{
		return (used & (1 << entryPointIndex)) != 0;
	}

	public override bool IsPlayingAnimation()
	{
		return IsBusy();
	}

	public void Finish(int useMask)
	{
		used &= ~useMask;
	}

	public void StartParticle()
	{
		foreach (var particle in rainParticles) {
			if (particle == null) {
				continue;
			}
			particle.gameObject.SetActive(true);
			particle.Play();
		}
	}

	/// <summary>No new drops fall; those in the air keep falling.</summary>
	public void SlowlyStopParticle()
	{
		foreach (var particle in rainParticles) {
			if (particle != null) {
				particle.Stop();
			}
		}
	}

	/// <summary>The rain stops at once, drops and all.</summary>
	public void StopParticle()
	{
		foreach (var particle in rainParticles) {
			if (particle == null) {
				continue;
			}
			particle.Stop();
			particle.gameObject.SetActive(false);
		}
	}

	protected override Param IsUsable(Character chara)
	{
		Vector3 charaPos = chara.transform.localPosition - transform.localPosition;
		for (int i = 0; i < entryPoints.Length && i < pourPoints.Length; ++i) {
			int mask = 1 << i;
			if ((used & mask) != 0) {
				continue;
			}
			Vector3 entryPoint = RevisionTurn(entryPoints[i]);
			if ((entryPoint - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR) {
				continue;
			}
			var param = new RoutineParam();
			param.entryPoint = entryPoint;
			param.pourPoint = RevisionTurn(pourPoints[i]);
			param.useMask = mask;
			param.surprisePercent = surprisePercent;
			param.minActionTime = minActionTime;
			param.maxActionTime = maxActionTime;
			used |= mask;
			return CreateParam(CharacterState.Decoparts_CloudRain, param);
		}
		return null;
	}
}
