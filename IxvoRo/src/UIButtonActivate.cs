using UnityEngine;

/// <summary>
/// Very simple script that activates or deactivates an object on click.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	/// <summary>
	/// Sets target to state on every click rather than toggling it. A missing target does nothing.
	/// </summary>
	void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
}
