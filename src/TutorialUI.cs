/*
 * Drives the tutorial overlay: a two-arrow pinch hint, a top banner and a centre banner, whose
 * containers and messages fade, scale or slide in and out. The pinch hints reuse one set of
 * tweens, flipping the arrow sprites and swapping tween endpoints to switch between pinching in
 * and pinching out. Each banner method runs one iTween value animation and schedules the caller's
 * callback for the same duration. A caller chains container-in, message-in, message-out and
 * container-out through those callbacks. Showing a container resets its message to transparent, so
 * the message must be shown after its container.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class TutorialUI : MonoBehaviour
{
    [SerializeField]
    private TweenAlpha m_PinchTweenAlpha;
    [SerializeField]
    private TweenPosition m_PinchLeftTweenPosition;
    [SerializeField]
    private TweenAlpha m_PinchLeftTweenAlpha;
    [SerializeField]
    private UISprite m_PinchLeftArrow;
    [SerializeField]
    private TweenPosition m_PinchRightTweenPosition;
    [SerializeField]
    private TweenAlpha m_PinchRightTweenAlpha;
    [SerializeField]
    private UISprite m_PinchRightArrow;

    [SerializeField]
    private GameObject m_MorphGuide;
    
    [SerializeField]
    private List<ShapeGuide> m_ShapeGuides;
    
    [SerializeField]
    private UIWidget m_TopMessageContainer;
    [SerializeField]
    private UIWidget m_TopMessageBackground;
    [SerializeField]
    private UISprite m_TopMessage;
    [SerializeField]
    private UIWidget m_CenterMessageContainer;
    [SerializeField]
    private UIWidget m_CenterMessageBackground;
    [SerializeField]
    private UISprite m_CenterMessage;

    /// <summary>
    /// Replaced in Awake by a map built from m_ShapeGuides.
    /// </summary>
    private Dictionary<ShapeType, GameObject> m_ShapeGuideMap = new Dictionary<ShapeType, GameObject>();

    private void Awake()
    {
        // A ShapeType listed twice in m_ShapeGuides makes ToDictionary throw, which ends Awake
        // before the panels below are hidden.
        m_ShapeGuideMap = m_ShapeGuides.ToDictionary(p => p.ShapeType, p => p.GuideSprite);
        m_PinchTweenAlpha.gameObject.SetActive(false);
        m_TopMessageContainer.gameObject.SetActive(false);
        m_CenterMessageContainer.gameObject.SetActive(false);
    }

    public void ShowPinchIn()
    {
        // UpdatePinchTween runs first so the endpoints face the right way before any tween is
        // restarted.
        UpdatePinchTween(true);
        // Each tween is played forward and then reset to its start, so a repeat hint begins from
        // the beginning rather than from where the last run stopped.
        m_PinchLeftTweenPosition.PlayForward();
        m_PinchLeftTweenPosition.ResetToBeginning();
        m_PinchLeftTweenAlpha.PlayForward();
        m_PinchLeftTweenAlpha.ResetToBeginning();
        m_PinchRightTweenPosition.PlayForward();
        m_PinchRightTweenPosition.ResetToBeginning();
        m_PinchRightTweenAlpha.PlayForward();
        m_PinchRightTweenAlpha.ResetToBeginning();
        m_PinchTweenAlpha.gameObject.SetActive(true);
        m_PinchTweenAlpha.enabled = true;
        m_PinchTweenAlpha.PlayForward();
        m_PinchTweenAlpha.ResetToBeginning();
    }

    public void ShowPinchOut()
    {
        UpdatePinchTween(false);
        m_PinchLeftTweenPosition.PlayForward();
        m_PinchLeftTweenPosition.ResetToBeginning();
        m_PinchLeftTweenAlpha.PlayForward();
        m_PinchLeftTweenAlpha.ResetToBeginning();
        m_PinchRightTweenPosition.PlayForward();
        m_PinchRightTweenPosition.ResetToBeginning();
        m_PinchRightTweenAlpha.PlayForward();
        m_PinchRightTweenAlpha.ResetToBeginning();
        m_PinchTweenAlpha.gameObject.SetActive(true);
        m_PinchTweenAlpha.enabled = true;
        m_PinchTweenAlpha.PlayForward();
        m_PinchTweenAlpha.ResetToBeginning();
    }

    /// <summary>
    /// Fades the hint out by reversing the alpha tween; the object stays active.
    /// </summary>
    public void HidePinch()
    {
        m_PinchTweenAlpha.enabled = true;
        m_PinchTweenAlpha.PlayReverse();
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void ShowTopMessageContainer(Color backgroundColor, Action callback)
    {
        m_TopMessageContainer.gameObject.SetActive(true);
        var alpha = m_TopMessageContainer.alpha;
        // Scaled by the alpha still missing, so a partly shown container finishes faster: alpha
        // 0.4 gives 0.3 × 0.6 = 0.18 s, and an already opaque container gives 0 s.
        var time = 0.3f * (1f - alpha);
        m_TopMessageBackground.color = backgroundColor;
        m_TopMessage.alpha = 0f;
        var hash = new Hashtable();
        hash.Add("from", alpha);
        hash.Add("to", 1);
        hash.Add("time", time);
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            m_TopMessageContainer.alpha = value;
        }));
        iTween.ValueTo(m_TopMessageContainer.gameObject, hash);
        // The callback is scheduled for the tween's own duration.
        this.SetTimeout(callback, time);
    }

    public void ShowTopMessage(MessageType messageType, Action callback)
    {
        var time = 0.5f;
        m_TopMessage.alpha = 0f;
        // The sprite name comes from the enum name, so MessageType.Combo needs a sprite called
        // "Message_Combo".
        m_TopMessage.spriteName = "Message_" + messageType.ToString();
        var hash = new Hashtable();
        hash.Add("from", 0);
        hash.Add("to", 1);
        hash.Add("time", time);
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            m_TopMessage.alpha = value;
        }));
        iTween.ValueTo(m_TopMessage.gameObject, hash);
        this.SetTimeout(callback, time);
    }

    public void HideTopMessage(Action callback)
    {
        var time = 0.5f;
        var hash = new Hashtable();
        hash.Add("from", 1);
        hash.Add("to", 0);
        hash.Add("time", time);
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            m_TopMessage.alpha = value;
        }));
        iTween.ValueTo(m_TopMessage.gameObject, hash);
        this.SetTimeout(callback, time);
    }

    public void HideTopMessageContainer(Action callback)
    {
        var alpha = m_TopMessageContainer.alpha;
        // Proportional to the current alpha: 1 gives 0.3 s and 0.5 gives 0.15 s. The container is
        // left active at alpha 0.
        var time = 0.3f * (alpha);
        var hash = new Hashtable();
        hash.Add("from", alpha);
        hash.Add("to", 0);
        hash.Add("time", time);
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            m_TopMessageContainer.alpha = value;
        }));
        iTween.ValueTo(m_TopMessageContainer.gameObject, hash);
        this.SetTimeout(callback, time);
    }

    /// <summary>
    /// The container opens vertically: its alpha and its y scale both run from 0 to 1 together.
    /// </summary>
    public void ShowCenterMessageContainer(Color backgroundColor, Action callback)
    {
        m_CenterMessageContainer.gameObject.SetActive(true);
        var time = 0.3f;
        var containerTransform = m_CenterMessageContainer.transform;
        m_CenterMessageBackground.color = backgroundColor;
        m_CenterMessage.alpha = 0f;
        var hash = new Hashtable();
        hash.Add("from", 0);
        hash.Add("to", 1);
        hash.Add("time", time);
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            m_CenterMessageContainer.alpha = value;
            containerTransform.localScale = new Vector3(1f, value, 1f);
        }));
        iTween.ValueTo(m_CenterMessageContainer.gameObject, hash);
        this.SetTimeout(callback, time);
    }

    public void ShowCenterMessage(MessageType messageType, Action callback)
    {
        var time = 0.3f;
        var width = m_CenterMessage.width;
        // The message starts one width to the left, so its slide ends at x = 0.
        m_CenterMessage.transform.localPosition = new Vector3(-width, 0, 0);
        m_CenterMessage.alpha = 0f;
        m_CenterMessage.spriteName = "Message_" + messageType.ToString();
        var hash = new Hashtable();
        hash.Add("from", 0);
        hash.Add("to", 1);
        hash.Add("time", time);
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            m_CenterMessage.alpha = value;
            // Alpha and position share one value: with width 200 and value 0.5, x is -100 and
            // alpha is 0.5.
            m_CenterMessage.transform.localPosition = new Vector3(-width * (1f - value), 0f, 0f);
        }));
        
        iTween.ValueTo(m_CenterMessage.gameObject, hash);
        this.SetTimeout(callback, time);
    }

    public void HideCenterMessage(Action callback)
    {
        var time = 0.2f;
        var width = m_CenterMessage.width;
        var hash = new Hashtable();
        hash.Add("from", 1);
        hash.Add("to", 0);
        hash.Add("time", time);
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            m_CenterMessage.alpha = value;
            // The message leaves to the right, running from x = 0 to +width, the opposite side
            // from where it entered.
            m_CenterMessage.transform.localPosition = new Vector3(width * (1f - value), 0f, 0f);
        }));
        iTween.ValueTo(m_CenterMessage.gameObject, hash);
        this.SetTimeout(callback, time);        
    }

    /// <summary>
    /// Always starts from full alpha and scale, whatever state the container is in.
    /// </summary>
    public void HideCenterMessageContainer(Action callback)
    {
        var time = 0.2f;
        var containerTransform = m_CenterMessageContainer.transform;
        var hash = new Hashtable();
        hash.Add("from", 1);
        hash.Add("to", 0);
        hash.Add("time", time);
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            m_CenterMessageContainer.alpha = value;
            containerTransform.localScale = new Vector3(1f, value, 1f);
        }));
        iTween.ValueTo(m_CenterMessageContainer.gameObject, hash);
        this.SetTimeout(callback, time);
    }

    private void DeactiveChildren()
    {
        m_MorphGuide.SetActive(false);
    }

    private void UpdatePinchTween(bool forward)
    {
        // Pinching in needs the left tween to move toward larger x. For example, with from.x -100
        // and to.x -20, a pinch out swaps the endpoints. The right tween is swapped with the left
        // one and is not checked on its own, so the two must start in opposite directions.
        if (m_PinchLeftTweenPosition.from.x < m_PinchLeftTweenPosition.to.x && !forward ||
            m_PinchLeftTweenPosition.from.x > m_PinchLeftTweenPosition.to.x && forward)
        {
            ReversePinchTween();
        }

        // The left and right arrows always get opposite flips, and both change when the direction
        // changes.
        m_PinchLeftArrow.flip = forward ? UISprite.Flip.Horizontally : UISprite.Flip.Nothing;
        m_PinchRightArrow.flip = forward ? UISprite.Flip.Nothing : UISprite.Flip.Horizontally;
    }

    private void ReversePinchTween()
    {
        var tempPos = m_PinchLeftTweenPosition.from;
        var nextPos = m_PinchLeftTweenPosition.to;
        m_PinchLeftTweenPosition.from = nextPos;
        m_PinchLeftTweenPosition.to = tempPos;

        tempPos = m_PinchRightTweenPosition.from;
        nextPos = m_PinchRightTweenPosition.to;
        m_PinchRightTweenPosition.from = nextPos;
        m_PinchRightTweenPosition.to = tempPos;
    }

    [Serializable]
    public class ShapeGuide
    {
        public ShapeType ShapeType;
        public GameObject GuideSprite;
    }

    /// <summary>
    /// Each name is also the suffix of a message sprite name.
    /// </summary>
    public enum MessageType
    {
        Introduction,
        Pinch,
        Morph,
        Combo,
        Collide,
        Start
    }
}
