/*
 * Keeps a stack of inactive Figure copies for reuse. Start fills it, GetFigure pops one or
 * instantiates a new one when the stack is empty, and ReturnFigure hides a figure and pushes it
 * back, so the stack can grow beyond its first size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FigureManager : Singleton<FigureManager>
{
	#region variables
    [SerializeField]
    private Figure m_Figure;

    private GameObject m_FigurePoolParent;

    private Stack<Figure> m_FigurePool = new Stack<Figure>();
	#endregion
	
    private void Start()
    {
        m_FigurePoolParent = new GameObject("FigurePool");

        // Sixty copies are made up front, hidden, typed None and parked under one parent object.
        int figurePoolSize = 60;
        for (int i = 0; i < figurePoolSize; i++)
        {
            Figure figure = Instantiate (m_Figure, Vector3.down * 10f, Quaternion.identity) as Figure;
            figure.name = "Figure";
            figure.transform.parent = m_FigurePoolParent.transform;
            figure.gameObject.SetActive (false);
            figure.FigureType = FigureType.None;

            m_FigurePool.Push(figure);
        }
    }

    public Figure GetFigure (FigureType figureType)
    {
        // プールにあるものを優先
        Figure figure = null;
        if(m_FigurePool.Count >= 1)
        {
            // Popped figures keep the pool object as their transform parent; only activation and
            // type change here.
            figure = m_FigurePool.Pop();
            figure.gameObject.SetActive(true);
            figure.FigureType = figureType;
        }
        // プールがなければ新規生成
        else
        {
            figure = Instantiate (m_Figure, Vector3.down * 10f, Quaternion.identity) as Figure;
            figure.name = "Figure";
            figure.FigureType = figureType;
        }

        return figure;
    }

    public void ReturnFigure (GameObject gameObject)
    {
        // The object must carry a Figure component, and a figure returned twice is pushed twice.
        Figure figure = gameObject.GetComponent<Figure>();
        figure.gameObject.SetActive (false);
        figure.FigureType = FigureType.None;
        figure.transform.parent = m_FigurePoolParent.transform;

        m_FigurePool.Push(figure);
    }
}
