/*
 * Plays a burst at a gimmick's position. It moves this object there and runs a tween chain that
 * fades the wave in while it grows from zero, then later fades it out. A closing action hides both
 * the wave and the particle object, and Init hides both up front.
 */
using UnityEngine;
using System;

public class GimmickEffectManager : Singleton<GimmickEffectManager>
{
    [SerializeField]
    ParticleSystem m_Particle;

    [SerializeField]
    GameObject m_Wave;

    Transform m_CachedTransform;

    public Transform CachedTransform { get { return m_CachedTransform ?? (m_CachedTransform = transform); } }

    protected override void Init()
    {
        base.Init();
        m_Particle.gameObject.SetActive(false);
        m_Wave.SetActive(false);
    }

    public void PlayFor(Gimmick gimmick)
    {
        CachedTransform.position = gimmick.CachedTransform.position;

        iTweenUtil
            .Begin(this)
            .Activate(m_Wave)
            .FadeTo(m_Wave, 0, 0)
            .FadeTo(m_Wave, 1, 0.2f)
            .ScaleFrom(m_Wave, Vector3.zero, 1, iTween.EaseType.easeOutExpo)
            .Wait(0.8f)
            .FadeTo(m_Wave, 0, 0.5f)
            .Wait(0.55f)
            .Action(() =>
                {
                    m_Wave.SetActive(false);
                    m_Particle.gameObject.SetActive(false);
                })
            .Play();
        
        // Particles start at once, and only the chain's closing action turns them off.
        m_Particle.gameObject.SetActive(true);
        m_Particle.Play();
    }
}
