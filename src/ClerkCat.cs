/*
 * Plays each part's clip name plus m_TapActionName on every animation part, then returns all parts
 * to their own clips once the check target's tap clip stops.
 */
using UnityEngine;

public class ClerkCat : MonoBehaviour {
    public Animation[]  m_AnimationParts;
    public Animation    m_TapFinishCheckTarget;

    private bool        m_TapActionFlag = false;

    void Update() {
        // The flag makes the reset run once per tap. The tap clip name is rebuilt the same way as
        // in TapAction, for example "Idle" plus "Tap" gives "IdleTap".
        if( m_TapActionFlag && !m_TapFinishCheckTarget.IsPlaying( m_TapFinishCheckTarget.clip.name + m_TapActionName ) ) {
            m_TapActionFlag = false;
            for( int i = 0; i < m_AnimationParts.Length; ++i ) {
                m_AnimationParts[i].Play( m_AnimationParts[i].clip.name );
            }
        }
    }

    public void TapAction() {
        m_TapActionFlag = true;
        for( int i = 0; i < m_AnimationParts.Length; ++i ) {
            m_AnimationParts[i].Play( m_AnimationParts[i].clip.name + m_TapActionName );
        }
    }

    public string m_TapActionName = "Tap";
}
