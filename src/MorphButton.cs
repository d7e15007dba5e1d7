/*
 * A shape button that shows selection by swapping its colours: selected fills the panel with
 * m_Color and turns the shape white, and unselected does the reverse. Blink alternates the two
 * schemes through a looping iTween value, and a press raises OnClick with the button's shape type.
 */
using UnityEngine;
using System.Collections;
using System;

public class MorphButton : MonoBehaviour
{
    [SerializeField]
    private ShapeType m_ShapeType;
    [SerializeField]
    private UIWidget m_Panel;
    [SerializeField]
    private UIWidget m_Shape;
    [SerializeField]
    private Color m_Color;

    private bool m_Selected;

    public ShapeType ShapeType
    {
        get
        {
            return m_ShapeType;
        }
    }

    void Awake()
    {
        m_Selected = false;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void Select()
    {
        m_Selected = true;
        ColorSelect();
    }

    public void Unselect()
    {
        m_Selected = false;
        ColorUnselect();
    }

    private void ColorSelect()
    {
        m_Panel.color = m_Color;
        m_Shape.color = Color.white;
    }

    private void ColorUnselect()
    {
        m_Panel.color = Color.white;
        m_Shape.color = m_Color;
    }

    public void Blink()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", 0);
        hash.Add("to", 1);
        hash.Add("time", 0.5f);
        hash.Add("looptype", iTween.LoopType.pingPong);
        // The value ping-pongs between 0 and 1 over 0.5 s each way, so the colours swap at the
        // midpoint of every half-cycle; m_Selected is not changed while blinking.
        hash.Add("onupdate", (Action<float>)((value) =>
        {
            if (value > 0.5)
            {
                ColorUnselect();
            }
            else
            {
                ColorSelect();
            }
        }));
        
        iTween.ValueTo(m_Panel.gameObject, hash);
    }

    public void ClearBlink()
    {
        // Stops the iTweens on the panel's object, which ends the Blink loop; the colours stay as
        // the last update left them.
        iTween.Stop(m_Panel.gameObject);
    }

    public void OnPress(bool isDown)
    {
        // Only the press-down fires OnClick; the release is ignored.
        if (!isDown)
            return;

        if (OnClick != null)
        {
            OnClick(m_ShapeType);
        }
    }

    public event Action<ShapeType> OnClick;
}
