/*
 * Manages one recycled road segment: four side objects themed by ApplyTheme, plus content placed
 * at its low-z end or behind it. AddGimmick, AddRing and AddFigures place a pooled gimmick, a new
 * ring and line, and pooled figure pairs. All of them are parented to the road so they move with
 * it. RemoveGameObject hands everything back before the road is reused. ApplyTheme should run
 * before AddGimmick or AddFigures, which read the theme it stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Road : MonoBehaviour
{
    /// <summary>
    /// Spacing along z between successive figure pairs.
    /// </summary>
    const int ROAD_FIGURE_SET_DISTANCE = 30;

    [SerializeField]
    GameObject m_WallUp;

    [SerializeField]
    GameObject m_Floor;

    [SerializeField]
    GameObject m_WallLeft;

    [SerializeField]
    GameObject m_WallRight;

    [SerializeField]
    Ring m_RingPrefab;

    [SerializeField]
    GameObject m_LinePrefab;

    /// <summary>
    /// Content held so RemoveGameObject can return or destroy it; each is null when absent.
    /// </summary>
    Gimmick m_Gimmick;

    Ring m_Ring;

    GameObject m_Line;

    List<Figure> m_FigureList = new List<Figure>();

    Theme m_Theme;

    Renderer m_CachedUpRenderer;
    public Renderer CachedUpRenderer { get { return m_CachedUpRenderer ?? (m_CachedUpRenderer = m_WallUp.GetComponent<Renderer>()); } }

    Renderer m_CachedDownRenderer;
    public Renderer CachedDownRenderer { get { return m_CachedDownRenderer ?? (m_CachedDownRenderer = m_Floor.GetComponent<Renderer>()); } }

    Renderer m_CachedLeftRenderer;
    public Renderer CachedLeftRenderer { get { return m_CachedLeftRenderer ?? (m_CachedLeftRenderer = m_WallLeft.GetComponent<Renderer>()); } }

    Renderer m_CachedRightRenderer;
    public Renderer CachedRightRenderer { get { return m_CachedRightRenderer ?? (m_CachedRightRenderer = m_WallRight.GetComponent<Renderer>()); } }

    public void AddGimmick(GimmickType gimmickType)
    {
        var gimmick = GimmickManager.I.GetGimmick(gimmickType);

        var sx = Mathf.Abs(gimmick.transform.localScale.x);
        var sz = Mathf.Abs(gimmick.transform.localScale.z);
        // Scales are reset to their absolute values first, since a pooled gimmick may still carry
        // a flip from its last use. Each allowed axis then flips with chance 1/2.
        if (gimmick.FlipHorizonal && Random.Range(0, 100) < 50)
        {
            sx *= -1;
        }
        if (gimmick.FlipVertical && Random.Range(0, 100) < 50)
        {
            sz *= -1;
        }
        gimmick.transform.localScale = new Vector3(sx, gimmick.transform.localScale.y, sz);

        // Rotation is set on every call, so no orientation survives from pooling. With chance 1/2,
        // when allowed, the gimmick takes one of two sideways turns; otherwise it gets the default
        // (90, 180, 0).
        if (gimmick.Rotate && Random.Range(0, 100) < 50)
        {
            if (Random.Range(0, 100) < 50)
            {
                gimmick.transform.rotation = Quaternion.Euler(0, 90, -90);
            }
            else
            {
                gimmick.transform.rotation = Quaternion.Euler(0, -90, 90);
            }
        }
        else
        {
            gimmick.transform.rotation = Quaternion.Euler(90, 180, 0);
        }

        // Puts the gimmick at the road's top-face height and low-z end, treating scale times 10 as
        // size. A road at (0, -5, 0) with scale (1, 1, 20) gives (0, 0, -100).
        gimmick.transform.position = transform.position + Vector3.up * transform.localScale.y * 10 / 2
            - Vector3.forward * transform.localScale.z * 10 / 2;

        gimmick.transform.parent = transform;

        gimmick.ApplyTheme(m_Theme);

        m_Gimmick = gimmick;
    }


    /// <summary>
    /// Ring and line are made new each time and destroyed in RemoveGameObject, unlike the pooled
    /// gimmicks and figures.
    /// </summary>
    public void AddRing()
    {
        var ring = Instantiate(m_RingPrefab, transform.position + Vector3.up * transform.localScale.y * 10 / 2 -
                                             Vector3.forward * transform.localScale.z * 10 / 2, Quaternion.identity) as Ring;
        ring.transform.rotation = Quaternion.Euler(90, 180, 0);
        ring.transform.parent = transform;
        m_Ring = ring;

        // The line sits at the low-z end at the road's centre height, without the upward offset
        // the ring gets.
        var line = Instantiate(m_LinePrefab, transform.position - Vector3.forward * transform.localScale.z * 10 / 2,
                               Quaternion.identity) as GameObject;
        line.transform.parent = transform;
        m_Line = line;
    }

    public void AddFigures(float lastDistance)
    {
        if (m_Theme.FigureType == FigureType.None)
        {
            return;
        }
        // Pairs are placed for i = 1 to loopCnt - 1. Example: lastDistance 200 gives loopCnt 6 and
        // five pairs at 30, 60, 90, 120 and 150 units toward -z from this road's low-z end, so
        // they cover the road lying behind this one.
        var loopCnt = Mathf.FloorToInt(lastDistance / ROAD_FIGURE_SET_DISTANCE);

        for (var i = 1; i < loopCnt; i++)
        {
            var figure = FigureManager.I.GetFigure(m_Theme.FigureType);
            // Forces the left figure's x scale positive and the right one's negative, mirroring
            // the pair whatever state the pooled figures were in.
            figure.transform.localScale = new Vector3(Mathf.Abs(figure.transform.localScale.x),
                figure.transform.localScale.y, figure.transform.localScale.z);
            // The Random figure type picks, per figure, one of two side offsets. Other types use a
            // fixed offset of 10 at height 2.5.
            if (m_Theme.FigureType == FigureType.Random)
            {
                if (Random.Range(0, 2) == 1)
                {
                    figure.transform.position = transform.position - Vector3.forward * transform.localScale.z * 10 / 2 +
                                                new Vector3(-15, 5, -ROAD_FIGURE_SET_DISTANCE * i);
                }
                else
                {
                    figure.transform.position = transform.position - Vector3.forward * transform.localScale.z * 10 / 2 +
                                                new Vector3(-12.5f, 10, -ROAD_FIGURE_SET_DISTANCE * i);
                }
            }
            else
            {
                figure.transform.position = transform.position - Vector3.forward * transform.localScale.z * 10 / 2 +
                                            new Vector3(-10, 2.5f, -ROAD_FIGURE_SET_DISTANCE * i);
            }
            figure.transform.rotation = Quaternion.Euler(90, 180, 0);

            // Parented to the road, so the figures move when the road is repositioned, and tracked
            // for return.
            figure.transform.parent = transform;

            figure.ApplyTheme(m_Theme);
            m_FigureList.Add(figure);

            var figure2 = FigureManager.I.GetFigure(m_Theme.FigureType);
            figure2.transform.localScale = new Vector3(-Mathf.Abs(figure2.transform.localScale.x), figure2.transform.localScale.y, figure2.transform.localScale.z);
            if (m_Theme.FigureType == FigureType.Random)
            {
                if (Random.Range(0, 2) == 1)
                {
                    figure2.transform.position = transform.position - Vector3.forward * transform.localScale.z * 10 / 2 +
                                                new Vector3(15, 5, -ROAD_FIGURE_SET_DISTANCE * i);
                }
                else
                {
                    figure2.transform.position = transform.position - Vector3.forward * transform.localScale.z * 10 / 2 +
                                                new Vector3(12.5f, 10, -ROAD_FIGURE_SET_DISTANCE * i);
                }
            }
            else
            {
                figure2.transform.position = transform.position - Vector3.forward * transform.localScale.z * 10 / 2 +
                                            new Vector3(10, 2.5f, -ROAD_FIGURE_SET_DISTANCE * i);
            }
            
            figure2.transform.rotation = Quaternion.Euler(90, 180, 0);

            figure2.transform.parent = transform;

            figure2.ApplyTheme(m_Theme);
            m_FigureList.Add(figure2);
        }
    }

    public void RemoveGameObject()
    {
        // The null checks and resets let this run more than once without returning anything twice.
        if (m_Gimmick != null)
        {
            GimmickManager.I.ReturnGimmick(m_Gimmick.gameObject);
            m_Gimmick = null;
        }

        if (m_Ring != null)
        {
            Destroy(m_Ring.gameObject);
            m_Ring = null;
        }

        if (m_Line != null)
        {
            Destroy(m_Line.gameObject);
            m_Line = null;
        }

        // Every figure goes back to FigureManager and the list is replaced, so the next AddFigures
        // starts empty.
        foreach (var figure in m_FigureList)
	    {
            FigureManager.I.ReturnFigure(figure.gameObject);
	    }
        m_FigureList = new List<Figure>();
    }

    /// <summary>
    /// sharedMaterial assigns the theme's material without creating per-renderer copies; each side
    /// is then shown or hidden by its theme flag.
    /// </summary>
    public void ApplyTheme(Theme theme)
    {
        m_Theme = theme;

        CachedDownRenderer.sharedMaterial = theme.FloorMaterial;
        CachedUpRenderer.sharedMaterial = theme.WallMaterial;
        CachedLeftRenderer.sharedMaterial = theme.WallMaterial;
        CachedRightRenderer.sharedMaterial = theme.WallMaterial;

        m_Floor.SetActive(theme.Floor);
        m_WallUp.SetActive(theme.WallUp);
        m_WallLeft.SetActive(theme.WallLeft);
        m_WallRight.SetActive(theme.WallRight);
    }
}
