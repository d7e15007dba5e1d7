using UnityEngine;

/// <summary>
/// Attach this script to a clickable object and it will enable or disable the target object on click.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Target object on which to set the active state.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// The state to set the object to. Once the button is clicked the target object will be set to the following value.
	/// </summary>

	public bool state = true;

	/// <summary>
	/// A missing target does nothing. Each click sets the same state, so it does not toggle.
	/// </summary>
	void OnClick ()
	{
		if (target != null)
			NGUITools.SetActive(target, state);
	}
}
