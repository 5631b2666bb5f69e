/*
 * Hides the dialog interface on this object and shows the one in to, which must be assigned on the
 * component. Swap is the button hook.
 */
using UnityEngine;

[RequireComponent(typeof(DialogInterface))]
/// <summary>
/// An ad-hoc class to move from one dialog to the next.
/// </summary>
public class SwitchDialog : MonoBehaviour
{
	/// <summary>
	/// The next dialog
	/// </summary>
	public DialogInterface to;
	
	/// <summary>
	/// Called whenever the button that has this script is picked.
	/// </summary>
	public void Swap()
	{
		// RequireComponent guarantees this lookup finds a DialogInterface on the same object.
		DialogInterface from = (DialogInterface) GetComponent(typeof(DialogInterface));
		from.Hide();
		to.Show();
	}
}
