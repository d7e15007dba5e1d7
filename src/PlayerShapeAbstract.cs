/*
 * Base player-shape behaviour: exposes a serialized shape type, lazily caches its Transform and
 * Renderer, and shows, hides, scales or rotates the object through them.
 */
using UnityEngine;

public abstract class PlayerShapeAbstract : MonoBehaviour {

	[SerializeField] ShapeType m_ShapeType;

	Transform m_CachedTransform;
	Renderer m_CachedRenderer;

	protected PlayerShapeAbstract()
	{
	}

	public ShapeType ShapeType
	{
		get { return m_ShapeType; }
	}

	public Transform CachedTransform
	{
        // Looked up once, then reused on later calls.
        get { return m_CachedTransform ?? (m_CachedTransform = transform); }
	}

	public Renderer CachedRenderer
	{
        get { return m_CachedRenderer ?? (m_CachedRenderer = renderer); }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Reactivates the object and tints it white at 0.9 alpha.
        CachedRenderer.material.color = new Color(1f, 1f, 1f, 0.9f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

	// rate：倍率
	public void ZoomAbsolutely(float rate)
	{
		// Sets all three axes to the same factor, so 2 gives scale (2, 2, 2).
		CachedTransform.localScale = new Vector3(rate, rate, rate);
	}

	// angle：角度
    public void RotateAbsolutely(float angle)
    {
		// Only the x angle varies; y and z stay at -90 and 90 degrees.
		CachedTransform.rotation = Quaternion.Euler(angle, -90f, 90f);
    }
}
