/*
 * Tracks the fish that drift into this trigger and, on a tap, locks onto the one nearest the
 * circle's centre and hands it to the pier. Each fight check scores the target fish by how far it
 * sits from the centre (0 up to the number of radii) and shifts a weight that slides the parent
 * object between a losing and a winning point. A coroutine keeps moving the losing point at random
 * while a target exists, and SwitchLosePoint eases it toward the latest pick. The weight, target
 * and entered list live on this single instance, reachable through sInstance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FishingCircle : MonoBehaviour {
    public static FishingCircle sInstance;
    
    /// <summary>
    /// Per-difficulty radius sets; SetFishDifficult swaps one of these in for the scoring radii.
    /// </summary>
    [SerializeField] FishDifficult[] difficults;
    [System.Serializable]
    class FishDifficult
    {
        public float[] Radius = { 0.5f, 1, 2 };
    }

    public List<GameObject> m_EnterList;
    /// <summary>
    /// Start weight 0.5 puts the parent halfway between the losing and winning points.
    /// </summary>
    public float m_StartWeight = 0.5f;
    public bool m_IsFighting = false;
    public Vector3 m_WinningPoint;
    public Vector3 m_LosingPoint;
    public Vector3 m_LosingPointNext;
    public Vector3 m_LosingBasePoint_A;
    public Vector3 m_LosingBasePoint_B;
    public float m_PointSwitchTimer;
    /// <summary>
    /// Target weight for the parent's position; CheckFightResult raises or lowers it and HitResult
    /// tweens toward it.
    /// </summary>
    public float m_LatestWeight;
    public float m_NextWeight;
    public bool m_PlayingResultEffect = false;
    [SerializeField]
    float radiusAspect = 0.5f;
    public GameObject m_TargetFish = null;
    float[] radius = {0.5f, 1, 2};

    public Pier pier;

    void Awake() { sInstance = this; }
    // Use this for initialization
	void Start () {
        m_IsFighting = false;
        // Weight 0 is the losing point and 1 the winning point, so the circle starts at the blend
        // given by m_StartWeight.
        transform.parent.position = Vector3.Lerp(m_LosingPoint, m_WinningPoint, m_StartWeight);
        m_NextWeight = m_StartWeight;
	}

    void OnTriggerEnter(Collider hitObj)
    {
        if(hitObj.GetComponent<Fish>() != null) {
            m_EnterList.Add(hitObj.gameObject);
        }

    }

    void OnTriggerExit(Collider hitObj)
    {
        if(hitObj.GetComponent<Fish>() != null && sInstance.m_EnterList.Contains(hitObj.gameObject)) {
            m_EnterList.Remove(hitObj.gameObject);
        }

        // Also drops entries whose fish objects were destroyed while inside, which never raise an
        // exit event.
        m_EnterList.RemoveAll( (fish) => { return fish == null; } );
    }

    /// <summary>
    /// Chooses a target only if none is held yet; returns whether a target exists afterwards, so
    /// repeated taps keep the same fish.
    /// </summary>
    public bool TapUI() {

        if(m_TargetFish == null) {

            m_EnterList.RemoveAll( (fish) => { return fish == null; } );

            if(m_EnterList.Count > 0) {
                m_TargetFish = m_EnterList[0];

                Vector3 fishBoxPosition = pier.transform.Find("FishBox").position;

                // Fish positions are taken as FishBox world position plus the fish's local
                // position, not the fish's own world position.
                float distance = this.GetDistanceToFish(fishBoxPosition + m_TargetFish.transform.localPosition);

                foreach(GameObject fish in m_EnterList) {
                    float fishDistance = this.GetDistanceToFish(fishBoxPosition + fish.transform.localPosition);
                    if(distance > fishDistance) {
                        m_TargetFish = fish;
                        distance = fishDistance;
                    }
                }

                pier.SetTargetFish(m_TargetFish);
            }
        }

        return m_TargetFish != null;
    }

    public void SwitchLosePoint() {
        // The blend factor grows by a tenth of the frame time per call, and because each call
        // lerps from the already moved point the approach speeds up; it is reset to 0 whenever a
        // new next point is picked.
        m_PointSwitchTimer += Time.deltaTime / 10;
        m_LosingPoint = Vector3.Lerp(m_LosingPoint, m_LosingPointNext, m_PointSwitchTimer);
    }

    IEnumerator SwitchLosePointCoroutine() {

        while(m_TargetFish != null) {
            yield return new WaitForSeconds(Random.Range(0.5f, 3));
            // Random.value / 2 keeps the new point in the half of the A–B segment nearest A.
            m_LosingPointNext = Vector3.Lerp(m_LosingBasePoint_A, m_LosingBasePoint_B, Random.value / 2);
            m_PointSwitchTimer = 0;
        }
    }

    /// <summary>
    /// The m_PlayingResultEffect flag blocks re-entry while the result is being applied; it is
    /// cleared again at the end of HitResult.
    /// </summary>
    public void CheckFightResult() {
        if(m_PlayingResultEffect)
            return;
        
        m_PlayingResultEffect = true;
        var fishBoxPosition = pier.transform.Find("FishBox").position;
        int curPoint = this.GetPointByFishDistance(this.GetDistanceToFish(m_TargetFish.transform.localPosition + fishBoxPosition));
        float toWeight = 0.1f;
        
        Debug.Log("point:" + (float)curPoint);
        // Score 0 pulls the weight back by 0.2; a score n pushes it forward by 0.1 × n, so score 2
        // moves a weight of 0.5 to 0.7. The weight is not clamped, but Vector3.Lerp clamps its
        // factor, so weights past 0 or 1 leave the circle at the end point.
        if(curPoint == 0) {
            toWeight = -0.2f;
        } else {
            toWeight *= (float)curPoint;
        }
        
        m_NextWeight += toWeight;
        
        HitResult(curPoint);
    }

    public void SetFishDifficult(int difficult) {
        // The index must lie within the serialized difficults array; the radius array is replaced
        // by that entry's array, not copied.
        var difficulty = this.difficults[difficult];
        this.radius = difficulty.Radius;
    }

    /// <summary>
    /// Distance in the XY plane only, with the vertical part scaled by radiusAspect: with the
    /// default 0.5, an offset of (1, 2) counts as (1, 1), giving about 1.41.
    /// </summary>
    public float GetDistanceToFish(Vector3 fishPosition) {
        Vector2 diff = (Vector2)(fishPosition - transform.position);
        Vector2 max = (Vector2)this.GetComponent<Collider>().bounds.size;
        diff.y *= radiusAspect;
        return diff.magnitude;
    }

    public int GetPointByFishDistance(float distance) {
        // The score is the number of radii minus the index that LowerBound returns, so with three
        // radii an index of 0 scores 3 and an index of 3 scores 0.
        return this.radius.Length - ArrayBoundUtility.LowerBound(this.radius, distance);
    }

    void HitResult(int point) {
        // Score 0 shows "Bad..." in blue, 1 "Good" in red, 2 "Great!" in yellow, and anything
        // higher "Excellent!!!" in magenta, placed 3 units above the parent.
        TouchController.sInstance.CreateFieldCaution(transform.parent, point == 0 ? "Bad..." : 
                                                                                    (point == 1 ? "Good" : 
                                                                                                (point == 2 ? "Great!" : "Excellent!!!")), 
                                                                                                point == 0 ? Color.blue : 
                                                                                                             (point == 1 ? Color.red : 
                                                                                                                           (point == 2 ? Color.yellow : Color.magenta)), 
                                                                                                                           -1, 
                                                                                                                           transform.parent.position  + new Vector3(0, 3, 0)); 

        GameObject sphere = null;
        foreach(Transform child in transform.parent) {
            switch(child.name) {
                case "Point":
                    // The "Point" marker is placed on the target fish, pulled 1 unit along
                    // negative Z, and tinted with the same colour as the caption.
                    child.position = m_TargetFish.transform.position + new Vector3(0, 0, -1);
                    child.gameObject.SetActive(true);
                    child.GetComponent<exSprite>().color = point == 0 ? Color.blue : 
                                                                                     (point == 1 ? Color.red : 
                                                                                                   (point == 2 ? Color.yellow : Color.magenta));
  
                break;
                default:
                break;
            }
        }

        // Tweens the parent over one second to the position for the new weight, and iTween then
        // sends ClearCheck to this object.
        iTween.MoveTo(transform.parent.gameObject, iTween.Hash( "position", Vector3.Lerp(m_LosingPoint, m_WinningPoint, m_NextWeight), "time", 1.0f, "easetype", "easeOutCubic", "oncomplete", "ClearCheck", "oncompletetarget", gameObject ));
        m_PlayingResultEffect = false;
    }

    IEnumerator FishingCircleAnimation(GameObject effect)
    {
        while(effect != null && effect.GetComponent<Animation>().isPlaying) {
            yield return null;
        }

        iTween.MoveTo(transform.parent.gameObject, iTween.Hash( "position", Vector3.Lerp(m_LosingPoint, m_WinningPoint, m_NextWeight), "time", 1.0f, "easetype", "easeOutCubic", "oncomplete", "ClearCheck", "oncompletetarget", gameObject ));
        m_PlayingResultEffect = false;
    }

    void Reset() {
        m_IsFighting = false;
        transform.parent.position = Vector3.Lerp(m_LosingPoint, m_WinningPoint, m_StartWeight);
        m_NextWeight = m_StartWeight;

        // Besides restoring the start position and weight, hides any result effect children left
        // visible.
        foreach(Transform child in transform.parent) {
            switch(child.name) {
                case "Effect_Excellent":
                    child.gameObject.SetActive(false);
                break;
                case "Effect_Great":
                    child.gameObject.SetActive(false);
                break;
                case "Effect_Good":
                    child.gameObject.SetActive(false);
                break;
                default:
                break;
            }
        }
    }
}
