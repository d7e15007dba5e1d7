/*
 * Holds a figure's type and sets its shared material from a theme, falling back to a default
 * material set in the Inspector.
 */
using UnityEngine;

public class Figure : MonoBehaviour
{
	#region variables
    private FigureType m_FigureType;

	[SerializeField]
	private Material m_DefaultMaterial;

    private Renderer m_CachedRenderer;
	#endregion

    #region properties
    public FigureType FigureType
    {
        get { return m_FigureType; }
        set { m_FigureType = value; }
    }

	public Renderer CachedRenderer
	{
		get
		{
			// Fetched on first access, then reused.
			return m_CachedRenderer ?? (m_CachedRenderer = GetComponent<Renderer>());
		}
	}
	#endregion

	public void ApplyTheme(Theme theme)
	{
		if (theme.FigureMaterialList.Count >= 1)
		{
			// Random.Range with int bounds excludes the maximum, so every list entry can be
			// picked.
			CachedRenderer.sharedMaterial = theme.FigureMaterialList[Random.Range(0, theme.FigureMaterialList.Count)];
		}
		else
		{
			CachedRenderer.sharedMaterial = m_DefaultMaterial;
		}
	}
}
