/*
 * Drives a clock-tower decoration. Every fifth frame, Update reads the local time and turns the
 * hour and minute hands of each configured clock. When the minute rolls from 59 to 0, it chimes
 * once per hour, twelve times at 0 and 12, and then fades the lights in and out. A tap replays
 * every tap animation and starts the same fade-in and fade-out of the illumination sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ClockTower : DecopartsManager
{
    [SerializeField]
    private SoundManager.SE timeSignalSE;

    [SerializeField]
    private float timeSignalInterval;

    [SerializeField]
    private Animation[] tapAnimations;

    [SerializeField]
    private exSprite[] illuminameLightLists;

    [SerializeField]
    private Clock [] clocks;

    [SerializeField]
    private float fadeTimer = 4.0f;

    [Serializable]
    private class Clock
    {
        public exSprite minuteHand;
        public exSprite hourHand;
    }

    Quaternion eyeRotateLeft, eyeRotateRight;
    int beforeMinute = -1;

    private void Start()
    {
        // Both faces are tilted 30 degrees about X and turned 45 degrees left or right about Y;
        // the hands spin about their local Z inside this frame.
        eyeRotateLeft = Quaternion.Euler(30f, 0f, 0f) * Quaternion.Euler(0f, -45f, 0f);
        eyeRotateRight = Quaternion.Euler(30f, 0f, 0f) * Quaternion.Euler(0f, 45f, 0f);
    }

    public override void TapAction()
    {
        base.TapAction();

        if ( tapAnimations != null && tapAnimations.Length > 0 )
        {
            for( int i = 0; i < tapAnimations.Length; i++ ){
                if( tapAnimations[i].isPlaying ){
                    tapAnimations[i].Stop ();
                }
                tapAnimations[i].Play ();
            }
        }

        if ( illuminameLightLists != null && illuminameLightLists.Length > 0 )
        {
            StartCoroutine( _LightsUp( true, fadeTimer ) );
        }
    }

    IEnumerator _LightsUp( bool lightUp, float time )
    {
        // t stays at the starting duration while _t counts elapsed seconds, so alpha runs from 0
        // to 1, or 1 to 0, over time seconds.
        for ( float t = time, _t = 0; _t < t; _t += Time.deltaTime )
        {
            for ( int i = 0; i < illuminameLightLists.Length; i++)
            {
                if (lightUp)
                {
                    illuminameLightLists[i].color = Color.Lerp(new Color(1.0f, 1.0f, 1.0f, 0.0f), Color.white, _t / t);
                    illuminameLightLists[i].enabled = lightUp;
                }
                else
                {
                    illuminameLightLists[i].color = Color.Lerp( Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f), _t / t);
                    // Sprites switch off once past time / 1.2, about 83 percent of the way through
                    // the fade.
                    if ( _t > ( time / 1.2f ) ){
                        illuminameLightLists[i].enabled = lightUp;
                    }
                }
            }
            yield return null;
        }

        if ( lightUp )
        {
            // A fade-in always chains into a fade-out lasting fadeTimer.
            yield return StartCoroutine( _LightsUp( false, fadeTimer ) );
        }
        else
        {
            yield return null;
        }
    }

    Quaternion _CalculateHandRotate( float angle, bool left)
    {
        return ( ( left ) ? eyeRotateLeft : eyeRotateRight ) * Quaternion.AngleAxis( angle, new Vector3( 0f, 0f, 1f ) );
    }

    void _UpdateClock( float hAngle, float mAngle, Clock clock )
    {
        // A parent placed left of centre selects the left-facing rotation.
        var left = clock.hourHand.transform.parent.localPosition.x < 0f;
        clock.hourHand.transform.localPosition = Vector3.zero;
        clock.hourHand.transform.localRotation = _CalculateHandRotate( -hAngle, left);
        clock.minuteHand.transform.localPosition = Vector3.zero;
        clock.minuteHand.transform.localRotation = _CalculateHandRotate( -mAngle, left );
    }

    IEnumerator _PlaySE( int count )
    {
        // hour % 12 is 0 at midnight and noon, so those hours chime twelve times.
        if ( count == 0 )
        {
            count = 12;
        }

        for ( int i = 0; i < count; i++ )
        {
            EL_Singleton<SoundManager>.GetInstance().Play( timeSignalSE, 0.8f, Time.frameCount );
            yield return new WaitForSeconds( timeSignalInterval );
        }

        if (illuminameLightLists != null && illuminameLightLists.Length > 0)
        {
            StartCoroutine(_LightsUp(true, timeSignalInterval));
        }
    }

    void _UpdateClock()
    {
        var date = DateTimeOffset.Now;
        int hour = date.Hour;
        int min = date.Minute;
        int sec = date.Second;

        // Half a degree per minute of the day, truncated by integer division: 3:30 gives (180 +
        // 30) / 2 = 105. Afternoon hours add a full turn, so 15:30 gives 465.
        float hAngle = (hour * 60 + min) / 2;
        // Six degrees per minute plus a tenth of a degree per second, so 30 min 15 s gives 181.5.
        float mAngle = min * 6 + sec / 10.0f;

        // beforeMinute starts at -1, so the first sample never chimes; because sampling runs every
        // fifth frame, the rollover is caught on the first sample after it.
        if( beforeMinute == 59 && min == 0 ){
            StartCoroutine(_PlaySE( hour % 12 ));
        }
        beforeMinute = min;

       foreach( Clock clock in clocks )
        {
            _UpdateClock( hAngle, mAngle, clock );
        }
    }

    protected override void Update()
    {
        base.Update();
        if( Time.frameCount % 5 == 0 )
        {
            _UpdateClock();
        }
    }
}
