/*
 * Runs one scoring circle during a fight: it is cloned from a template with one to three star
 * points laid out, scores a fish by where its head sits, and plays the hit sequence. InFish first
 * accepts any of the extra triangles as score 1, then scores by nested elliptical radii. A hit
 * sends each visible star to the fish gauge in the UI, shakes and shrinks the circle, asks the
 * FightController for a new circle, and then destroys this one.
 */
using UnityEngine;

public class FishingCircleController : MonoBehaviour 
{
	public FightController	fightController;
	[SerializeField] Transform Points = null;
    [SerializeField] PointAnimation PointObject = null;
   	Transform CircleList;
	Transform[] circles;
	[SerializeField] FishDifficult[] difficults;

	[System.Serializable]
	class FishDifficult
	{
		public float[] Radius = { 0.6f, 1.1f, 1.6f };
	}
    [SerializeField] float radiusAspect = 2.0f;
    public Vector3[] extendPointArea;
    [SerializeField] float circleRadius = 0.6f;
	float[] radius = {0.6f, 1.1f, 1.6f};
	int m_StarCount = 1;
	bool m_AlreadyHit = false;
	// Use this for initialization
	void Start () {
       
		CircleList = transform.Find("CircleList");

		// Copies the CircleList children into an array in hierarchy order.
		int i = CircleList.childCount;
		Transform[] m_Cl = new Transform[i];
		int j = 0;
		foreach (Transform tr in CircleList)
		{
			m_Cl[j] = tr;
			++j;
		}
		circles = m_Cl;

		{
			// Always starts with the first difficulty's radii, so difficults needs at least one
			// entry.
			var difficulty = this.difficults[0];
			this.radius = difficulty.Radius;
		}

	}

	public void Init(FightController controller,Transform parent, Vector3 pos, int starCount = 1)
	{
		// Set before cloning, so the clone carries the same controller; m_StarCount is not
		// serialized and Instantiate would not copy it, so it is set on the clone directly.
		fightController = controller;

		GameObject work = (GameObject)Instantiate(gameObject);
		FishingCircleController result = work.GetComponent<FishingCircleController>();
		result.m_StarCount = starCount;
		int i = 0;
		foreach (Transform tr in result.Points)
		{
			if (i < result.m_StarCount)
			{
				// One star sits at the centre, two sit at x ±0.5, and three sit at −0.7, 0 and
				// 0.7, with the outer two lowered by 0.1. Points past the star count are hidden.
				switch (result.m_StarCount)
				{
				case 1:
					tr.localPosition = Vector3.zero;
					break;
				case 2:
					tr.localPosition = new Vector3(i == 0 ? -0.5f : 0.5f, 0, 0);
					break;
				case 3:
					tr.localPosition = new Vector3(i == 0 ? -0.7f : (i == 1 ? 0 : 0.7f) , i == 1 ? 0 : -0.1f, 0);
					break;
				}
				tr.gameObject.SetActive(true);
			}
			else
			{
				tr.gameObject.SetActive(false);
			}
			++i;
		}

		work.SetParent(parent);
		work.transform.position = pos;
	}

	public void HitCircleAction(System.Action callback)
	{
		// A circle reacts to only its first hit; later calls do nothing.
		if(m_AlreadyHit)
		{
			return;
		}
		
		m_AlreadyHit = true;
		
		FishingCircleController controller = transform.GetComponent<FishingCircleController>();
		int i = 0;
		foreach(Transform tr in controller.Points)
		{
			if(tr.gameObject.activeSelf)
			{
                // The index passed is the point's position among all points, hidden ones included.
                PointObject.Init(FishingFightUI.sInstance.transform.Find("FishGauge/FishIcon"), _GetUIPosition(tr), i, callback);
				tr.gameObject.SetActive(false);
			}
			++i;
		}
		
		SetPointAnimation();

		SoundManager.GetInstance().Play (SoundManager.SE.CoinEnter,-1);
	}
	
	void SetPointAnimation()
	{
		transform.Find("HitParticle").GetComponent<ParticleEmitter>().emit = true;

        iTween.ShakePosition(gameObject,
                     iTween.Hash("amount", new Vector3(0, 0.3f, 0),
                                 "time", 0.2f
                     )
        );

		// The inner Circle shrinks after the 0.2 s shake, and its completion chains to
		// _DestroyDelay and then _DestroyThis.
		iTween.ScaleTo(transform.Find("Circle").gameObject, 
		               iTween.Hash("scale", Vector3.zero,
		            		"time", 0.5f,
		            		"delay", 0.2f,
		            		"oncomplete", "_DestroyDelay",
		            		"oncompletetarget", gameObject
		            	));
	}

	void _DestroyDelay()
	{
		transform.Find("HitParticle").GetComponent<ParticleEmitter>().emit = false;

		iTween.ScaleTo(gameObject, 
		               iTween.Hash("scale", Vector3.zero,
		            		"time", 0.3f,
		            		"easetype", "easeOutElastic",
		            		"oncomplete", "_DestroyThis",
		            		"oncompletetarget", gameObject
		            	));
	}

	void _DestroyThis()
	{
        // The next circle is requested before this one is destroyed.
        fightController._CreateCircle(1);
		Destroy(gameObject);
	}

	// FishのPointから座標を割り出す
	Vector3 _GetUIPosition(Transform obj)
	{
		// Projects the point from world to screen with the main camera, then back into the UI
		// camera's world at depth 0.
		Vector3 result = GameController.sInstance.m_MainCamera.WorldToScreenPoint(obj.position);
		return UIController.sInstance.m_UICamera.ScreenToWorldPoint(new Vector3(result.x,result.y,0));
	}

    
	public int GetStarCount(Transform fish)
	{
		int result = this.InFish(fish.GetComponent<Fish>().GetHeadTransform().position);
        if (InFish(fish.GetComponent<Fish>().GetHeadTransform().position) == 0) return 0;
        return result;
	}

    /// <summary>
    /// True only when the point lies strictly to the right of all three edges, which needs
    /// clockwise vertices in X-right, Y-up space; points on an edge are outside. Example: (0.2,
    /// 0.2) against (0,0), (0,1), (1,0) gives cross products −0.2, −0.6 and −0.2, so it is inside.
    /// </summary>
    static bool _InTriangle(Vector3[] triangle, Vector3 p){
        Vector2 p2 = (Vector2)p;
        for(int i = 0; i < 3; ++i){
            Vector2 v0 = (Vector2)triangle[i], v1 = (Vector2)triangle[(i+1)%3];
            Vector2 side = v1 - v0;
            Vector2 diff = p2 - v0;
            if(side.x * diff.y - side.y * diff.x >= 0) return false;
        }
        return true;
    }

    public int InFish(Vector3 fishPosition) {
        // extendPointArea is read in groups of three as triangles relative to this circle's
        // position, so its length should be a multiple of 3. A fish inside any of them scores 1.
        for(int i = 0; i < extendPointArea.Length; i += 3) {
            Vector3[] traiangle = {
                extendPointArea[i+0],
                extendPointArea[i+1],
                extendPointArea[i+2],
            };

            if(_InTriangle(traiangle, fishPosition - transform.position)) {
                return 1;
            }
        }

        float sqrDist = this._GetSqrDistanceToFish(fishPosition);
        if(radius == null || 0 >= radius.Length) return 0;

        // Innermost radius first. With radii 0.6, 1.1, 1.6 and aspect 2, an offset of (0.3, 0.2)
        // gives 0.25 and scores 3, while (0.5, 0.5) gives 1.25, passes only 1.6² and scores 1.
        for(int i = 0; i < radius.Length; ++i) {
            if(radius[i] * radius[i] >= sqrDist) {
                return radius.Length - i;
            }
        }

        return 0;
    }

    public float GetMaxRadius() {
        // Relies on the radii being in ascending order.
        return this.radius[this.radius.Length - 1];
    }

	public float GetRadius(int level)
	{
		return radius[level];
	}
    
    float _GetSqrDistanceToFish(Vector3 fishPosition) {
        Vector2 diff = (Vector2)(fishPosition - transform.position);
        diff.y *= radiusAspect;

        return diff.sqrMagnitude;
    }

	public void ResetCircleParam()
	{
		if(CircleList == null)
		{
			CircleList = transform.Find("CircleList");
		}
		foreach(Transform tr in CircleList)
		{
			// Keeps each circle's Z, which sets its draw depth, while clearing its XY offset,
			// rotation and scale.
			tr.localPosition = new Vector3(0,0,tr.localPosition.z);
			tr.localEulerAngles = Vector3.zero;
			tr.localScale = Vector3.one;
		}
	}

	public void PlayDefaultAnimation()
	{
		// Does not restart the default clip if a clip is already playing.
		if(!CircleList.GetComponent<Animation>().isPlaying)
		{
			CircleList.GetComponent<Animation>().Play("FishingCircle_Default");
		}
	}

	public void HitAnimation(int hitCount)
	{
		// A hit count of 3 or 4 plays a stronger clip; any other count falls back to the default
		// clip.
		switch(hitCount)
		{
		case 3:
			CircleList.GetComponent<Animation>().Play("FishingCircle_Hit_Mid");
			break;
		case 4:
			CircleList.GetComponent<Animation>().Play("FishingCircle_Hit_High");
			break;
		default:
			PlayDefaultAnimation();
			break;
		}
	}
}
