using UnityEngine;
public class Shishiodoshi : MonoBehaviour {

	[SerializeField]
	GameObject rippleEffect;

	[SerializeField]
	Vector3 ripplePosition;

	ObjectManager objManager;
	// Use this for initialization
	void Awake () {
		objManager = transform.parent.GetComponent<ObjectManager>();
	}

	void PlayDecopartsSE()
	{
		// Sound only plays when the renderer is on screen, so off-screen pieces stay silent.
		bool visible = this.GetComponent<Renderer>().isVisible;
		
		if(visible)
		{
			EL_Singleton<SoundManager>.GetInstance().Play(SoundManager.SE.Shishiodoshi, -1);
		}
	}

	void PlayParticle()
	{
		bool visible = this.GetComponent<Renderer>().isVisible;

		if(visible)
		{
			GameObject ripple = (GameObject)Instantiate(rippleEffect);

			if(objManager.TurnFlag){
				// A turned piece gets its own ripple velocity so the effect faces the mirrored
				// side.
				ripple.GetComponent<ParticleEmitter> ().localVelocity = new Vector3(1,1,0);
			}

			ripple.SetParent(transform);
			
			// The ripple is parented to this object and offset by ripplePosition in its local space.
			ripple.transform.localPosition = ripplePosition;
		}
	}
}
