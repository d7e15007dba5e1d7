/*
 * Ghost shape that only adds a tint set in the Inspector.
 */
using UnityEngine;

public class PlayerGhost : PlayerShapeAbstract {
	
	[SerializeField]
	private Color m_GhostColor;
	
	public Color GhostColor {
		get { return m_GhostColor; }
	}

}
