/*
 * Drives the player object: Awake turns the serialized shape and ghost pair lists into lookups and
 * subscribes to each shape's trigger events, then callers steer it through Move, Morph, Zoom and
 * Rotate. Move advances the stage and position, drags a gimmick just passed through, calls Strong
 * on the nearest gimmick within 12 units and rolls the camera by the level's RotateType, which
 * UpdateLevel refreshes. Each gimmick contact is judged from the current shape type and scale;
 * Through breaks it and flashes, Collide pins the player in front of it and later shows a ghost of
 * the expected answer. Reset needs Awake's maps, and m_CurrentShape stays null until the first
 * Morph.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Player : MonoBehaviour {

	[Serializable]
	public class PlayerShapePair {
		public ShapeType   ShapeType;
		public PlayerShape PlayerShape;
	}
	[SerializeField]
	private List<PlayerShapePair> m_PlayerShapePairs;
	/// <summary>
	/// Rebuilt in Awake; ToDictionary throws on a repeated ShapeType, so each type may appear once
	/// in m_PlayerShapePairs.
	/// </summary>
	private Dictionary<ShapeType, PlayerShape> m_PlayerShapeMap = new Dictionary<ShapeType, PlayerShape>();
	
	[Serializable]
	public class PlayerGhostPair {
		public ShapeType   ShapeType;
		public PlayerGhost PlayerGhost;
	}
	[SerializeField]
	private List<PlayerGhostPair> m_PlayerGhostPairs;
	/// <summary>
	/// Built the same way as m_PlayerShapeMap, but no events are subscribed on ghosts.
	/// </summary>
	private Dictionary<ShapeType, PlayerGhost> m_PlayerGhostMap = new Dictionary<ShapeType, PlayerGhost>();
	
	[SerializeField]
	private float m_DefaultScale;
	[SerializeField]
	private float m_MinScale;
	[SerializeField]
	private float m_MaxScale;
	[SerializeField]
	private float m_DefaultAngle;
	
	[SerializeField]
	private GameObject m_FieldLight;
	[SerializeField]
	private GameObject m_Camera;
	[SerializeField]
	private GameObject m_Guide;
	[SerializeField]
	private ParticleSystem m_CollideParticle;
	[SerializeField]
	private ParticleSystem m_LevelUpParticle;
	
	public event Action<Gimmick, GimmickResult> OnGimmickEnter;
	
	public event Action<Ring> OnRingEnter;
	
	public event Action<ShapeType> OnMorph;
		
	/// <summary>
	/// Both ghost colors are set only by ApplyTheme and read by UpdateGhostResult.
	/// </summary>
	private Color             m_GhostThroughColor;
	private Color             m_GhostCollideColor;
	
	private ShapeType         m_CurrentShapeType;
	private float             m_CurrentScale;
	private float             m_CurrentAngle;
	private RotateType        m_RotateType;
	/// <summary>
	/// True while a 90-degree camera tween runs, so RotateCamera starts no second one; cleared by
	/// that tween's oncomplete or by UpdateLevel.
	/// </summary>
	private bool              m_RotateTweenActive;
	private Transform         m_CachedTransform;
	private Transform         m_CameraTransform;
	/// <summary>
	/// Gimmick passed through; Move shifts it along with the player for 0.7 s after a Through
	/// result.
	/// </summary>
	private Gimmick           m_CurrentGimmick;
	private PlayerShape       m_CurrentShape;
	private PlayerGhost       m_CurrentGhost;
	/// <summary>
	/// Held true for 0.3 s by LockZoom after a zoom snaps to an answer, making Zoom ignore input.
	/// </summary>
	private bool              m_ZoomLocked;
	
	public ShapeType CurrentShapeType {
		get { return m_CurrentShapeType; }
	}
	
	public float CurrentScale {
		get { return m_CurrentScale; }
	}
	
	public float CurrentAngle {
		get { return m_CurrentAngle; }
	}
	
	public Transform CachedTransform {
		get { return m_CachedTransform ?? (m_CachedTransform = transform); }
	}
	
	private Transform CameraTransform {
		get { return m_CameraTransform ?? (m_CameraTransform = m_Camera.transform); }
	}
	
	private void Awake() {
		m_PlayerShapeMap = m_PlayerShapePairs.ToDictionary(p => p.ShapeType, p => p.PlayerShape);
		foreach (var pair in m_PlayerShapeMap) {
			var playerShape   = pair.Value;
			playerShape.OnGimmickEnter += HandleGimmickEnter;
			playerShape.OnRingEnter    += HandleRingEnter;
		}

		m_PlayerGhostMap = m_PlayerGhostPairs.ToDictionary(p => p.ShapeType, p => p.PlayerGhost);
	}

	/// <summary>
	/// Morph calls UpdateScale with whatever scale was left from the last run, so the default scale
	/// is applied again afterwards, and the angle is applied separately because Morph never
	/// rotates.
	/// </summary>
	public void Reset() {
		foreach (var pair in m_PlayerShapeMap) {
			pair.Value.Hide();
		}
		
		foreach (var pair in m_PlayerGhostMap) {
			pair.Value.Hide();
		}
		
		iTween.Stop(gameObject);
		CachedTransform.position = Vector3.zero;
		
		iTween.Stop(m_Camera);
		CameraTransform.position      = new Vector3(0, 0, -30);
		CameraTransform.localRotation = Quaternion.Euler(0, 0, 0);
		
		m_CurrentGimmick = null;
		
		m_Guide.gameObject.SetActive(true);
		
		m_CurrentShapeType = ShapeType.Circle;
		Morph(ShapeType.Circle);
		m_CurrentScale     = m_DefaultScale;
		UpdateScale();
		m_CurrentAngle     = m_DefaultAngle;
		UpdateRotate();
		
		m_CollideParticle.gameObject. SetActive(false);
		m_LevelUpParticle.gameObject. SetActive(false);
	}

	public void Hide() {
		m_CurrentShape.Hide();
	}
	
	public void ShowAppearEffect(Action hitCallback, Action callback) {
		m_CurrentShape.ShowAppearEffect(hitCallback, callback);
	}
	
	/// <summary>
	/// Stage progress is updated from the z step before the position changes.
	/// </summary>
	public void Move(Vector3 distance) {
		Singleton<StageManager>.I.UpdateGameStage(distance.z);
		
		CachedTransform.position += distance;
		
		if (m_CurrentGimmick != null) {
			m_CurrentGimmick.Move(distance);
		}
		Gimmick firstGimmick = Singleton<GimmickManager>.I.FirstInGameGimmick;
		// With no gimmick queued this returns before RotateCamera, so the camera does not roll
		// then.
		if (firstGimmick == null) {
			return;
		}
		Vector3 playerPos     = CachedTransform.position;
		float diff = firstGimmick.CachedTransform.position.z - playerPos.z;
		// Checked on every call, e.g. player at z 40 and gimmick at z 50 gives diff 10, so Strong
		// runs each frame while in range, and also once the gimmick is behind (negative diff).
		if (diff <= 12f) {
			firstGimmick.Strong();
		}
		
		RotateCamera(distance);
	}
	
	public void Demo(Vector3 distance) {
		Singleton<StageManager>.I.UpdateDemoStage(distance.z);
		CachedTransform.position += distance;
		m_CurrentShape.Hide();
		m_Guide.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// None and the quad types ease the camera back to zero roll over 0.4 s; Left and Right keep
	/// the current roll and continue it in RotateCamera.
	/// </summary>
	public void UpdateLevel() {
		m_RotateType = GameController.I.GetLevelData().RotateType;
		
		iTween.Stop(m_Camera);
		if (m_RotateType == RotateType.None || m_RotateType == RotateType.LeftQuad || m_RotateType == RotateType.RightQuad) {
			iTween.RotateTo(
				m_Camera,
				new Hashtable{
					{"rotation", new Vector3(0, 0, 0)},
					{"islocal", true},
					{"time", 0.4f},
					{"easetype", iTween.EaseType.easeOutExpo}
				}
			);
			m_RotateTweenActive = false;
		}
	}
	
	/// <summary>
	/// Left variants roll negative, Right variants positive. Continuous types roll by z distance /
	/// 20, e.g. a 2-unit step with Left rolls -0.1 degrees; quad types instead tween one 90-degree
	/// step at a time.
	/// </summary>
	private void RotateCamera(Vector3 moveDistance) {
		if (m_RotateType == RotateType.None) {
			return;
		}
		
		int rotateSign = 1;
		switch (m_RotateType) {
		case RotateType.Left:      rotateSign = -1; break;
		case RotateType.LeftQuad:  rotateSign = -1; break;
		case RotateType.Right:     rotateSign =  1; break;
		case RotateType.RightQuad: rotateSign =  1; break;
		}
		
		if (m_RotateType == RotateType.LeftQuad || m_RotateType == RotateType.RightQuad) {
			if (!m_RotateTweenActive) {
				iTween.RotateTo(
					m_Camera,
					new Hashtable{
						{"rotation", new Vector3(0f, 0f, CameraTransform.localRotation.eulerAngles.z + 90 * rotateSign)},
						{"time", 1f},
						{"delay", 0.5f},
						{"easetype", iTween.EaseType.easeOutExpo},
						{"islocal", true},
						{"oncomplete", new Action(()=>{
							m_RotateTweenActive = false;
						})}
					}
				);
				m_RotateTweenActive = true;
			}
			return;
		}
		
		CameraTransform.Rotate(0, 0, moveDistance.z * rotateSign / 20f);
	}
	
	/// <summary>
	/// Reset places the player at the origin, so this turns true once it has moved forward.
	/// </summary>
	public bool IsMoved() {
		return CachedTransform.position.z > 0;
	}
	
	public void MorphNext() {
		Morph(m_CurrentShapeType.GetNext());
	}
	
	public void MorphPrev() {
		Morph(m_CurrentShapeType.GetPrev());
	}
	
	/// <summary>
	/// Only scale is reapplied to the new shape; a type missing from m_PlayerShapeMap throws
	/// KeyNotFoundException.
	/// </summary>
	public void Morph(ShapeType shapeType) {
		if (m_CurrentShape != null) {
			m_CurrentShape.Hide();
		}
		m_CurrentShapeType = shapeType;
		m_CurrentShape     = m_PlayerShapeMap[shapeType];
		m_CurrentShape.Show();
		UpdateScale();
	}
	
	public void MorphWithEffect(ShapeType shapeType) {
		Morph(shapeType);
		m_CurrentShape.ShowMorphEffect();
	}
	
	public void Zoom(float rate) {
		if (m_ZoomLocked) {
			return;
		}
		// Clamped into [m_MinScale, m_MaxScale], e.g. scale 1.0, rate 0.3 and max 1.2 give 1.2; an
		// unchanged result returns early.
		float newScale = m_CurrentScale + rate;
		newScale = Mathf.Max(newScale, m_MinScale);
		newScale = Mathf.Min(newScale, m_MaxScale);
		if (m_CurrentScale == newScale) {
			return;
		}
		Gimmick firstGimmick = Singleton<GimmickManager>.I.FirstInGameGimmick;
		if (firstGimmick != null) {
			// The first answer that IsLockable accepts for the old and new scale snaps the scale
			// to the middle of its range and blocks zoom for 0.3 s.
			foreach (ShapeAnswer shapeAnswer in firstGimmick.ShapeAnswers) {
				if (shapeAnswer.IsLockable(m_CurrentShapeType, m_CurrentScale, newScale)) {
					newScale = shapeAnswer.scaleRange.Average;
					StartCoroutine(LockZoom());
					break;
				}
			}
		}
		m_CurrentScale = newScale;
		UpdateScale();
	}
	
	/// <summary>
	/// No clamping; a zero angle leaves the state and the shape untouched.
	/// </summary>
	public void Rotate(float angle) {
		float newAngle = m_CurrentAngle + angle;
		if (newAngle == m_CurrentAngle) {
			return;
		}
		m_CurrentAngle = newAngle;
		UpdateRotate();
	}
	
	public void HandleGimmickEnter(Gimmick gimmick) {
		// The result is decided before listeners run, and listeners are told before any effect
		// plays; results other than Through and Collide only raise the event.
		GimmickResult result = gimmick.DecideGimmickResult(m_CurrentShapeType, m_CurrentScale);
		if (OnGimmickEnter != null) {
			OnGimmickEnter(gimmick, result);
		}
		
		switch (result) {
		case GimmickResult.Through:
			gimmick.Break();
			m_CurrentGimmick = gimmick;
			this.SetTimeout(()=>{
				m_CurrentGimmick = null;
			}, 0.7f);
			m_CurrentShape.Flash();
			break;
			
		case GimmickResult.Collide:
			// Pins the player 0.1 in front of the gimmick, keeping x and y.
			CachedTransform.position = new Vector3(
				CachedTransform.position.x,
				CachedTransform.position.y,
				gimmick.gameObject.transform.position.z - .1f
			);
			m_CollideParticle.gameObject. SetActive(true);
			m_CollideParticle.Play();
			m_Guide.gameObject.SetActive(false);
			iTweenUtil.FadeSet(m_CurrentShape.gameObject, 0);
			iTween.MoveTo(
				m_Camera,
				new Hashtable(){
					{"position", new Vector3(0, 0, -25)},
					{"time", 3},
					{"easetype", iTween.EaseType.easeOutExpo},
					{"islocal", true}
				}
			);
			// Waits 0.8 s so the ghost appears after the collision particle and camera pull-back
			// begin.
			this.SetTimeout(()=>{
				UpdateGhostAnswer(gimmick);
			}, 0.8f);
			break;
		}
	}
	
	public void HandleRingEnter(Ring ring) {
		// With no listener the ring's collider stays enabled, so the same ring can trigger again.
		if (OnRingEnter == null) {
			return;
		}
		ring.DisableCollider();
		OnRingEnter(ring);
	}
	
	private void UpdateGhostResult() {
		if (m_CurrentGhost == null) {
			return;
		}
		
		Gimmick firstGimmick = Singleton<GimmickManager>.I.FirstInGameGimmick;
		if (firstGimmick == null) {
			return;
		}
		GimmickResult result = firstGimmick.DecideGimmickResult(m_CurrentShapeType, m_CurrentScale);
		Material ghostMaterial = m_CurrentGhost.GetComponent<Renderer>().material;
		// Any result other than Through uses the collide color.
		switch (result) {
		case GimmickResult.Through: ghostMaterial.color = m_GhostThroughColor; break;
		case GimmickResult.Collide:
		default:                    ghostMaterial.color =  m_GhostCollideColor; break;
		}
	}
	
	private void UpdateGhostAnswer(Gimmick gimmick) {
		foreach (var pair in m_PlayerGhostMap) {
			pair.Value.Hide();
		}

		Material ghostMaterial = null;
		// The loop breaks after its first entry, so only the first ShapeAnswer gets a ghost,
		// placed 0.1 in front of the gimmick at its range's average scale and starting fully
		// transparent.
		foreach (var shapeAnswer in gimmick.ShapeAnswers) {
			var ghost = m_PlayerGhostMap[shapeAnswer.shapeType];
			ghost.ZoomAbsolutely(shapeAnswer.scaleRange.Average);
			var ghostTransform = ghost.CachedTransform;
			var ghostPos       = ghostTransform.position;
			ghostTransform.position = new Vector3(
				ghostPos.x,
				ghostPos.y,
				gimmick.CachedTransform.position.z - 0.1f
			);
			ghost.Show();
			
			ghostMaterial = ghost.GetComponent<Renderer>().material;
			var color = ghost.GhostColor;
			color.a = 0;
			ghostMaterial.color = color;
			
			break;
		}
		
		Material playerMaterial = m_CurrentShape.renderer.material;
		
		// Fades the ghost in over 0.3 s, then after 0.6 s swings a value from -1 to 2 and back
		// each second.
		iTweenUtil.Begin(this)
			.ValueTo(
				gameObject,
				0, 1, 0.3f,
				value => {
					var c = ghostMaterial.color;
					c.a = value;
					ghostMaterial.color = c;
				}
			)
			.ValueTo(
				gameObject,
				new Hashtable{
					{"from", -1},
					{"to", 2},
					{"time", 1f},
					{"delay", 0.6f},
					{"looptype", iTween.LoopType.pingPong},
					{"onupdate", new Action<float>((value) => {
						// Values outside [0, 1] are skipped so alpha holds at its ends for part of
						// each swing; inside, ghost and player cross-fade, e.g. 0.25 gives ghost
						// 0.75 and player 0.25.
						if (value < 0f || 1f < value) {
							return;
						}
						var c2 = ghostMaterial.color;
						c2.a = 1f - value;
						ghostMaterial.color = c2;

						c2 = playerMaterial.color;
						c2.a = value;
						playerMaterial.color = c2;
					})}
				}
			)
			.Play();
	}
	
	private void UpdateScale() {
		m_CurrentShape.ZoomAbsolutely(m_CurrentScale);
	}
	
	private void UpdateRotate() {
		m_CurrentShape.RotateAbsolutely(m_CurrentAngle);
	}

	/// <summary>
	/// The field light tweens to the theme color over 0.3 s; ghost colors take effect on the next
	/// UpdateGhostResult.
	/// </summary>
	public void ApplyTheme(Theme theme) {
		iTween.ColorTo(m_FieldLight, theme.FieldColor, 0.3f);
		m_GhostThroughColor = theme.GhostThroughColor;
		m_GhostCollideColor = theme.GhostCollideColor;
	}
	
	private IEnumerator LockZoom() {
		m_ZoomLocked = true;
		yield return new WaitForSeconds(0.3f);
		m_ZoomLocked = false;
	}
	
	public void LevelUp() {
		m_LevelUpParticle.gameObject. SetActive(true);
		m_LevelUpParticle.Play();
	}
}
