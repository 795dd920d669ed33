/*
 * Runs one cast: a start circle with a float picks the nearest fish inside it, and once that fish
 * is hooked a tap lands it or, if no fish is held, lets the fish escape. The hooked fish is stored
 * in the static FishingController.m_TargetFish, which this class reads from several places. A cast
 * runs SetStartCircle, then SetFishingPosition, then Setup; after that HitStart or HitFeint
 * decides whether the float actually bites. A five-second timer ends the fight as a loss unless a
 * tap wins it first, and the circle creeps sideways while no fish is held.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FishingCircle2 : MonoBehaviour {
    private const int MAX_MISS_COUNT = 3;

    [SerializeField] GameObject circleImageBase = null;
    [SerializeField] Transform    circleBox = null;
    [SerializeField] Transform    fishBox = null;
    [SerializeField] GameObject   startCircle = null;
    [SerializeField] GameObject   resultText = null;
    [SerializeField] FishDifficult[] difficults;
    [System.Serializable]
    class FishDifficult
    {
        public float[] Radius = { 0.6f, 1.1f, 1.6f };
    }
    [SerializeField] float radiusAspect = 2.0f;
    float[] radius = {0.6f, 1.1f, 1.6f};
    float startCircleRadius = 1f;
    public Pier pier;
    private GameObject[] circles;
    private int m_MissCounter = 0;
    public GameObject hitPointer = null;
    public GameObject fishingCollider = null;
    public GameObject Ripple,LittleRipple;
    private Character charater;
    public Vector3 m_EndPos= new Vector3(0, 0, 0);
    private bool fightWin = false;


    public void SetStartCircle(Character character)
    {
        // Stopping coroutines here cancels any lose timer or movement left over from the previous
        // cast before the new one starts.
        this.StopAllCoroutines();
        this.charater = character;
        startCircle.SetActive(true);
        startCircle.transform.Find ("uki").gameObject.SetActive (true);
   
        startCircle.GetComponent<StartCircle>().ResetEnterList();

        if (circles != null)
        {
            foreach (var tmp in circles)
            {
                Destroy(tmp);
            }
        }
    }
	
    // 針を垂らす
    public Fish Setup() {
        // Returns null without changing anything when no fish lies inside the start circle.
        Fish ret = this._GetNearestFish();
        if(ret == null) return null;
        
        ret.GetComponent<FishMover2>().enabled = false;
        startCircle.SetActive(false);
        this.fightWin = false;

        this.StartCoroutine(FishingLoseTimer(ret));

        return ret;
    }

    IEnumerator FishingLoseTimer(Fish fish)
    {
        yield return new WaitForSeconds(5f);
        // Counts as a loss only if nothing won in the meantime and the target is still the same
        // fish this timer was started for.
        if(!this.fightWin && FishingController.m_TargetFish != null && FishingController.m_TargetFish == fish)
        {
            FishingController.m_TargetFish.GetComponent<FishFightMover>().FishingLose();
            EndFishing();
        }
    }
    // 釣り糸をパクパクさせる
    public void StartBlinking(float turnTime) {
        foreach(var image in this.circleBox.GetComponentsInChildren<CircleFadeout>()) {
            image.SetBlinking(true, turnTime);
        }
    }

    public void StopBlinking() {
        foreach(var image in this.circleBox.GetComponentsInChildren<CircleFadeout>()) {
            image.SetBlinking(false, 0.5f);
        }
    }

    public bool Hit() {
        // Scans from the outermost ring inward and fades out the first active one; it returns true
        // only when that ring is the innermost (index 0). With three active rings, the first hit
        // fades ring 2 and returns false, and it takes a hit on ring 0 to return true. Returns
        // true when no ring is active.
        for(int i = circles.Length - 1; 0 <= i; --i) {
           var circle = circles[i];
            if(!circle.activeSelf) continue;

            var fadeout = circle.GetComponent<CircleFadeout>();
            if(fadeout) {
                fadeout.Fadeout();
            }

            return i == 0;
        }
        
        return true;
    }

    public bool ResumeCircle() {
        // Brings back the innermost inactive ring first; returns false once every ring is already
        // active.
        for(int i = 0; i < circles.Length; ++i) {
           var circle = circles[i];
            if(circle.activeSelf) continue;

            var fadeout = circle.GetComponent<CircleFadeout>();
            if(fadeout) {
                fadeout.Fadein();
            }
            
            return true;
        }

        return false;
    }

    public int InFish(Vector3 fishPosition) {
        float sqrDist = this._GetSqrDistanceToFish(fishPosition);

        // While the start circle is shown, only its fixed radius of 1 counts, and the result is
        // simply 1 (inside) or 0 (outside).
        if(startCircle.activeSelf) {
            if(startCircleRadius * startCircleRadius >= sqrDist) {
                return 1;
            }
            
            return 0;
        }

        if(circles == null || 0 >= circles.Length) return 0;
        
        // Rings are checked innermost first and inactive ones are skipped, so a fish falls through
        // to the next larger active ring. Example with radii 0.6, 1.1, 1.6 and three rings: a
        // squared distance of 1.0 fails 0.36, passes 1.21, and scores 3 − 1 = 2. The radius array
        // needs an entry for each ring index.
        for(int i = 0; i < circles.Length; ++i) {
            if(circles[i] == null) continue;
            if(!circles[i].activeSelf) continue;

            if(radius[i] * radius[i] >= sqrDist) {
                return circles.Length - i;
            }
        }

        return 0;
    }

    void _SetFishDifficult(int difficult) {
        var difficulty = this.difficults[difficult];
        this.radius = difficulty.Radius;
    }

    Fish _GetNearestFish() {
        Fish ret = null;
        float minDist = 10000;
        foreach(Transform fish in fishBox) {
            // Only fish scoring 1 qualify, which while the start circle is shown means inside it.
            if(InFish(fish.position) == 1) {
                float dist = GetDistanceToFish(fish.position);
                // The null check lets the first qualifying fish win regardless of the 10000
                // starting distance.
                if(ret == null || minDist > dist) {
                    ret = fish.GetComponent<Fish>();
                    minDist = dist;
                }
            }
        }
        return ret;
    }

    public float GetDistanceToFish(Vector3 fishPosition) {
        return Mathf.Sqrt(this._GetSqrDistanceToFish(fishPosition));
    }

    float _GetSqrDistanceToFish(Vector3 fishPosition) {
        Vector2 diff = (Vector2)(fishPosition - transform.position);
        // Vertical offset counts double with the default aspect of 2, so each circle covers an
        // ellipse half as tall as it is wide: an offset of (0.3, 0.4) becomes (0.3, 0.8), a
        // squared distance of 0.73.
        diff.y *= radiusAspect;

        return diff.sqrMagnitude;
    }

    public void HitStart(Fish fish)
    {
        if (fish != null)
        {
            // Publishes the hooked fish globally and resets the miss count and the win flag for
            // the new fight.
            FishingController.m_TargetFish = fish;
            pier.SetTargetFish( FishingController.m_TargetFish.gameObject);
            m_MissCounter = 0;
            fightWin = false;
            transform.Find("StartCircle/uki").gameObject.SetActive(false);
            var particle = (GameObject)Instantiate(LittleRipple);
            particle.transform.parent = transform;
            particle.transform.localPosition = new Vector3(0, 0, -1);
        }
    }

    public void HitFeint()
    {
        // A feint shows the float bobbing and a small ripple but sets no target, so a tap after it
        // finds no fish and lets it escape.
        transform.Find("StartCircle/uki").gameObject.SetActive(true);
        transform.Find("StartCircle/uki").GetComponent<Animation>().Play("UkiFeintAnimation");
        var particle = (GameObject)Instantiate(LittleRipple);
        particle.transform.parent = transform;
        particle.transform.localPosition = new Vector3(0, 0, -1);
    }

    private void TapCircle()
    {
        if (FishingController.m_TargetFish != null) {
            this.FightAction();
        }
        else {
            this.charater.GetStateClass<CharacterState_Fishing>().EscapeFish();
            this.EndFishing();
        }
    }

    void FightAction() {
        // The fightWin flag makes a win happen once, and it also stops the lose timer from firing
        // afterwards.
        if(fightWin) return;

        Fish fish = FishingController.m_TargetFish;
        if(fish == null) return;
        this.fightWin = true;
        this.HitAnimation();
        this.EndFishing();
    }

    void HitAnimation() {
        float animationTime = 1.0f;
        FishingController.m_TargetFish.GetComponent<FishMover>().Stop();

        // Shakes the fish around Z by up to 90 degrees for one second; the win is reported after
        // the same one-second wait.
        iTween.ShakeRotation(FishingController.m_TargetFish.gameObject,
                             iTween.Hash("x", 0f,
                                         "y", 0f,
                                         "z", 90f,
                                         "time", animationTime));

        pier.HitTargetFish(FishingController.m_TargetFish.gameObject);
        StartCoroutine(_FishingWin());
        FishingController.m_TargetFish.GetComponent<FishFightMover>().NotifyCatchFish();
    }

    IEnumerator _FishingWin()
    {
        yield return new WaitForSeconds(1f);
        Debug.Log(FishingController.m_TargetFish);
        FishingController.m_TargetFish.GetComponent<FishFightMover>().FishingWin();
    }

    void EndFishing() {
        fishingCollider.SetActive(false);
        this.startCircle.SetActive(false);
    }
    public void SetFishingPosition(Vector3 firstPos) {
        transform.position = firstPos;
        // The circle drifts toward a point 6 units right of its parent.
        m_EndPos = transform.parent.position + new Vector3(6, 0, 0);
        this.StartCoroutine(MoveCircle(firstPos));
    }

    IEnumerator MoveCircle(Vector3 firstPos)
    {
        yield return new WaitForSeconds(2f);
        float timer = 0;
        // The lerp factor grows by 0.01 per step and each step waits a random 0–1 s, so a full
        // pass takes about 100 steps, roughly 50 s on average. Movement stops once the circle is
        // within 0.1 of the end point or a fish is hooked.
        while (Vector3.Distance(transform.position, m_EndPos) > 0.1f && FishingController.m_TargetFish == null)
        {
            timer += 0.01f;
            transform.position = Vector3.Lerp(firstPos, m_EndPos, timer);
            yield return new WaitForSeconds(1f * UnityEngine.Random.value);
        }
    }
}
