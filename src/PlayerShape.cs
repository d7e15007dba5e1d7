/*
 * The player's visible shape: trigger contacts with gimmicks and rings are forwarded to listeners,
 * which Player subscribes in its Awake. Its mask and wave children start inactive; each effect
 * builds a timed iTweenUtil sequence that activates them, stops their old tweens, animates fade
 * and scale, and deactivates them at the end.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerShape : PlayerShapeAbstract {
	
	[SerializeField]
	private GameObject m_Mask;
	[SerializeField]
	private GameObject m_Wave;
	
	public event Action<Gimmick> OnGimmickEnter;
	
	public event Action<Ring> OnRingEnter;
	
	private void Awake() {
		m_Mask.SetActive(false);
		m_Wave.SetActive(false);
	}
	
	/// <summary>
	/// An object carrying both components raises both events; with no gimmick listener nothing is
	/// forwarded.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		if (OnGimmickEnter == null) {
			return;
		}
		Gimmick gimmick = other.gameObject.GetComponent<Gimmick>();
		if (gimmick != null) {
			OnGimmickEnter(gimmick);
		}
		Ring ring = other.gameObject.GetComponent<Ring>();
		if (ring != null) {
			OnRingEnter(ring);
		}
	}
	
	/// <summary>
	/// Declared with new, so it runs only through a PlayerShape reference, as Player's map holds;
	/// the mask is left as it is.
	/// </summary>
	public new void Hide() {
		iTween.Stop(m_Wave);
		iTween.Stop(m_Mask);
		m_Wave.SetActive(false);
		base.Hide();
	}
	
	/// <summary>
	/// The mask fades in over 0.1 s, then out over 0.5 s after a 0.1 s delay, and is deactivated
	/// after 0.6 s.
	/// </summary>
	public void Flash() {
		iTweenUtil.Begin(this)
			.Activate(m_Mask)
			.Stop(m_Mask)
			.FadeSet(m_Mask, 0)
			.FadeTo( m_Mask, 1, 0.1f)
			.FadeTo( m_Mask,
				new Hashtable{
					{"alpha", 0},
					{"time",  0.5f},
					{"delay", 0.1f}
				}
			)
			.Wait(0.6f)
			.Deactivate(m_Mask)
			.Play();
	}
	
	/// <summary>
	/// hitCallback fires once the wave has shrunk to zero, before the shape grows in; callback
	/// fires near the end, before both children are deactivated.
	/// </summary>
	public void ShowAppearEffect(Action hitCallback, Action callback) {
		Show();
		
		iTweenUtil.Begin(this)
			.Activate(m_Mask)
			.Stop(m_Mask)
			.Activate(m_Wave)
			.Stop(m_Wave)
			.FadeSet( gameObject, 0, false)
			.ScaleSet(gameObject, new Vector3(0.2f, 0.2f, 0.2f))
			.FadeSet( m_Mask,     0)
			.FadeSet( m_Wave,     0)
			.ScaleSet(m_Wave,     new Vector3(2, 2, 2 ))
			.FadeTo(  m_Wave,     1, 0.2f)
			.ScaleTo( m_Wave,     Vector3.zero, 0.5f, iTween.EaseType.easeInExpo)
			.Wait(0.5f)
			.Action(hitCallback)
			.FadeTo(  gameObject, 0.9f, 0.2f)
			.ScaleTo( gameObject, Vector3.one, 0.2f)
			.ScaleTo( m_Wave,     new Vector3(3, 3, 3 ), 0.5f, iTween.EaseType.easeOutExpo)
			.FadeTo(  m_Wave,     0, 0.5f)
			.Action(Singleton<SoundPlayer>.I.PlayReadySE)
			.FadeTo(  m_Mask, 1, 0.1f)
			.Wait(0.1f)
			.FadeTo(  m_Mask, 0, 0.1f)
			.Wait(0.1f)
			.FadeTo(  m_Mask, 1, 0.1f)
			.Wait(0.1f)
			.FadeTo(  m_Mask, 0, 1f)
			.Wait(0.5f)
			.Action(callback)
			.Wait(0.5f)
			.Deactivate(m_Mask)
			.Deactivate(m_Wave)
			.Play();
	}
	
	public void ShowMorphEffect() {
		Show();
		// Wave target is 1 + 1 / current x scale, e.g. 0.5 gives 3 and 2 gives 1.5, so smaller
		// shapes get a wider wave.
		float scale = 1 + 1 / CachedTransform.localScale.x;
		iTweenUtil.Begin(this)
			.Activate(m_Mask)
			.Stop(m_Mask)
			.Activate(m_Wave)
			.Stop(m_Wave)
			.FadeSet( m_Mask,     0)
			.FadeSet( m_Wave,     1)
			.ScaleSet(m_Wave,     new Vector3(1,1,1))
			.FadeTo(  m_Mask,     1, 0.1f)
			.ScaleTo( m_Wave,     new Vector3(scale, scale, scale), 0.3f)
			.Wait(0.1f)
			.FadeTo(  m_Mask,     0, 0.2f)
			.FadeTo(  m_Wave,     0, 0.2f)
			.Wait(0.25f)
			.Deactivate(m_Mask)
			.Deactivate(m_Wave)
			.Play();
	}
	
}
