/*
 * A track obstacle that raises events when it is placed directly under a Road or taken out of one,
 * and when a PlayerShape touches its trigger. Listeners call DecideGimmickResult, which passes the
 * player through when any configured answer accepts the shape and scale. Break turns off the
 * collider, fades the object out and plays an effect, and Activate brings back both visibility and
 * collision.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Gimmick : MonoBehaviour
{
    [SerializeField]
    private GimmickType m_GimmickType;
    [SerializeField]
    private List<ShapeAnswer> m_ShapeAnswers;
    [SerializeField]
    private bool m_FlipHorizonal;
    [SerializeField]
    private bool m_FlipVertical;
    [SerializeField]
    private bool m_Rotate;

    private Transform m_CachedTransform;
    private Material m_CachedMaterial;
    private BoxCollider m_CachedBoxCollider;

    /// <summary>
    /// Remembers whether the last parent was a Road, so the attach and detach events fire only when
    /// that state flips, not on every reparent.
    /// </summary>
    private bool m_Attached;

    public event Action<Gimmick, PlayerShape> OnPlayerEnter;
    public event Action<Gimmick, Road> OnAttached;
    public event Action<Gimmick> OnDetached;

    public GimmickType GimmickType { get { return m_GimmickType; } }
    public List<ShapeAnswer> ShapeAnswers { get { return m_ShapeAnswers; } }
    public bool FlipHorizonal { get { return m_FlipHorizonal; } }
    public bool FlipVertical { get { return m_FlipVertical; } }
    public bool Rotate { get { return m_Rotate; } }

    public Transform CachedTransform { get { return m_CachedTransform ?? (m_CachedTransform = transform); } }
    public Material CachedMaterial { get { return m_CachedMaterial ?? (m_CachedMaterial = GetComponent<Renderer>().sharedMaterial); } }
    public BoxCollider CachedBoxCollider { get { return m_CachedBoxCollider ?? (m_CachedBoxCollider = GetComponent<BoxCollider>()); } }

    /// <summary> ワールド距離の指定で、現在地から移動を行います </summary>
    public void Move(Vector3 distance)
    {
        CachedTransform.position = CachedTransform.position + distance;
    }

    void OnTransformParentChanged()
    {
        // 親が変更された時に attach もしくは detach を発生させる

        if (OnAttached == null && OnDetached == null) { return; }

        var parent = transform.parent;
        // Only the direct parent is checked; a Road further up the hierarchy does not count as
        // attached.
        var road = parent != null ? parent.gameObject.GetComponent<Road>() : null;
        if (road != null)
        {
            // road 配下にいる
            if (!m_Attached) {
                // Because the flag is already true, moving straight from one Road to another fires
                // neither event.
                m_Attached = true;
                if (OnAttached != null) { OnAttached.Invoke(this, road); }
            }
        }
        else
        {
            // road 配下にいない
            if (!m_Attached) { return; }

            // The flag is cleared even when there is no detach listener, so a later attach still
            // fires.
            m_Attached = false;
            if (OnDetached == null) { return; }

            OnDetached.Invoke(this);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (OnPlayerEnter == null) { return; }

        var playerShape = other.gameObject.GetComponent<PlayerShape>();
        if (playerShape == null) { return; }

        OnPlayerEnter.Invoke(this, playerShape);
    }

    public void Strong()
    {
        iTween.FadeTo(gameObject, iTween.Hash(
            "alpha", 1,
            "time", 0.2f
        ));
    }

    void Hide()
    {
        // Flashes opaque white for 0.1 s, holds 0.1 s, then fades to transparent over 0.1 s; the
        // object stays active afterwards.
        iTweenUtil.Begin(this)
            .ColorTo(gameObject, new Color(1f, 1f, 1f, 1f), 0.1f)
            .Wait(0.1f)
            .ColorTo(gameObject, new Color(1f, 1f, 1f, 0f), 0.1f)
            .Play();
    }

    public void Break()
    {
        // The collider goes off first so no further trigger entries reach listeners while the
        // gimmick fades.
        DisableCollider();
        Hide();
        Singleton<GimmickEffectManager>.I.PlayFor(this);
    }

    /// <summary> 表示と一緒にコリジョンを起動する </summary>
    public void Activate()
    {
        gameObject.SetActive(true);
        // Deactivate leaves the collider state untouched, so a broken gimmick regains collision
        // only here.
        EnableCollider();
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    void EnableCollider()
    {
        CachedBoxCollider.enabled = true;
    }

    public void DisableCollider()
    {
        CachedBoxCollider.enabled = false;
    }

    public GimmickResult DecideGimmickResult(ShapeType shapeType, float scale)
    {
        // The first matching answer decides; an empty list always yields Collide.
        foreach (ShapeAnswer shapeAnswer in ShapeAnswers)
        {
            if (shapeAnswer.IsCorrect(shapeType, scale))
            {
                return GimmickResult.Through;
            }
        }
        return GimmickResult.Collide;
    }

    public void ApplyTheme(Theme theme)
    {
        // A time of zero applies the theme colour at once instead of animating it.
        iTween.ColorTo(gameObject, theme.GimmickColor, 0);
    }
}
