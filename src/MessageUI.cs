/*
 * Animates a center banner in two stages: a container that fades in while stretching vertically
 * from zero height, then a sprite label that fades and slides in from the left. ShowCenter runs
 * the container and then the label, and HideCenter runs them in reverse order. Each stage passes
 * its callback to SetTimeout with the tween's own duration, so the next stage starts after that
 * time rather than on an iTween completion event. The label's sprite is picked from the message
 * type's name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class MessageUI : MonoBehaviour
{
    public enum MessageType
    {
        Introduction,
        Pinch,
        Morph,
        Combo,
        Collide,
        Start,
        UnlockHard,
        UnlockExtreme
    }

    [SerializeField] private UIWidget m_CenterMessageContainer;
    [SerializeField] private UIWidget m_CenterMessageBackground;
    [SerializeField] private UISprite m_CenterMessage;

    /// <summary>
    /// The label tween starts only after the container's 0.3 s stage, so the label never animates
    /// over a collapsed background.
    /// </summary>
    public void ShowCenter(Color backgroundColor, MessageType messageType, Action callback)
    {
        ShowCenterContainer(backgroundColor, () =>
        {
            ShowCenterLabel(messageType, callback);
        });
    }

    /// <summary>
    /// The label leaves before the container shrinks, which is the reverse of ShowCenter.
    /// </summary>
    public void HideCenter(Action callback)
    {
        HideCenterLabel(() =>
        {
            HideCenterContainer(callback);
        });
    }

    public void ShowCenterContainer(Color backgroundColor, Action callback)
    {
        // The whole UI and the container are activated here, so ShowCenter works even when the
        // object starts inactive.
        gameObject.SetActive(true);
        m_CenterMessageContainer.gameObject.SetActive(true);

        var DURATION = 0.3f;
        var containerTransform = m_CenterMessageContainer.transform;

        m_CenterMessageBackground.color = backgroundColor;
        // The label is cleared to transparent so it stays hidden while the container grows, until
        // ShowCenterLabel fades it in.
        m_CenterMessage.alpha = 0.0f;

        // iTween passes the onupdate lambda values from 0 to 1 over DURATION. The Y scale follows
        // the same value, so the container opens vertically from a flat line while it fades in.
        iTween.ValueTo(m_CenterMessageContainer.gameObject, new Hashtable
        {
            { "from", 0 },
            { "to", 1 },
            { "time", DURATION },
            { "onupdate", (Action<float>) ((value) =>
                {
                    m_CenterMessageContainer.alpha = value;
                    containerTransform.localScale = new Vector3(1.0f, value, 1.0f);
                })
            },
        });

        // The callback is tied to the same 0.3 s as the tween, so changing one duration without
        // the other puts them out of step.
        this.SetTimeout(callback, DURATION);
    }

    public void HideCenterContainer(Action callback)
    {
        var DURATION = 0.2f;
        var containerTransform = m_CenterMessageContainer.transform;

        iTween.ValueTo(m_CenterMessageContainer.gameObject, new Hashtable
        {
            { "from", 1 },
            { "to", 0 },
            { "time", DURATION },
            { "onupdate", (Action<float>) ((value) =>
                {
                    m_CenterMessageContainer.alpha = value;
                    containerTransform.localScale = new Vector3(1.0f, value, 1.0f);
                })
            },
        });

        this.SetTimeout(callback, DURATION);
    }

    public void ShowCenterLabel(MessageType messageType, Action callback)
    {
        var DURATION = 0.2f;
        var width = m_CenterMessage.width;
        // The label starts one full width to the left of center and fully transparent.
        m_CenterMessage.transform.localPosition = new Vector3(-width, 0.0f, 0.0f);
        m_CenterMessage.alpha = 0.0f;
        // The sprite name is built from the enum name, for example MessageType.Pinch gives
        // "Message_Pinch", so the atlas needs a sprite for each enum value.
        m_CenterMessage.spriteName = "Message_" + messageType.ToString();

        iTween.ValueTo(m_CenterMessage.gameObject, new Hashtable
        {
            { "from", 0 },
            { "to", 1 },
            { "time", DURATION },
            { "onupdate", (Action<float>) ((value) =>
                {
                    m_CenterMessage.alpha = value;
                    // X is -width × (1 − value). With width 200, value 0.5 gives x = -100 and
                    // value 1 gives x = 0, which is centered.
                    m_CenterMessage.transform.localPosition = new Vector3(-width * (1.0f - value), 0.0f, 0.0f);
                })
            },
        });

        this.SetTimeout(callback, DURATION);
    }

    public void HideCenterLabel(Action callback)
    {
        var DURATION = 0.2f;
        var width = m_CenterMessage.width;

        iTween.ValueTo(m_CenterMessage.gameObject, new Hashtable
        {
            { "from", 1 },
            { "to", 0 },
            { "time", DURATION },
            { "onupdate", (Action<float>) ((value) =>
                {
                    m_CenterMessage.alpha = value;
                    // X is width × (1 − value) while value falls from 1 to 0, so the label moves
                    // from 0 out to +width and exits to the right, not back to the left.
                    m_CenterMessage.transform.localPosition = new Vector3(width * (1.0f - value), 0.0f, 0.0f);
                })
            },
        });

        this.SetTimeout(callback, DURATION);
    }
}
