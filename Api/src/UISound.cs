/*
 * Plays a chosen clip for each of a tk2d UI item's four press events; any event whose clip is left
 * null stays silent. Handlers are attached on enable and detached on disable, so a disabled object
 * makes no sound.
 */
using UnityEngine;

/// <summary>
/// Simple bindings to Unity button listeners
/// to trigger sound effects on different presses of a button.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class UISound : MonoBehaviour
{
	/// <summary>
	/// These fields share names with the item's events but are AudioClips, each checked for null
	/// before playing.
	/// </summary>
	public AudioClip OnDown = null;
	public AudioClip OnUp = null;
	public AudioClip OnClick = null;
	public AudioClip OnRelease = null;

	void OnEnable()
	{
		// RequireComponent ensures the item exists for both subscribing here and unsubscribing in
		// OnDisable.
		tk2dUIItem item = GetComponent<tk2dUIItem>();
		item.OnUp += HandleUp;
		item.OnDown += HandleDown;
		item.OnClick += HandleClick;
		item.OnRelease += HandleRelease;
	}

	void OnDisable()
	{
		tk2dUIItem item = GetComponent<tk2dUIItem>();
		item.OnUp -= HandleUp;
		item.OnDown -= HandleDown;
		item.OnClick -= HandleClick;
		item.OnRelease -= HandleRelease;
	}

	void HandleUp()
	{
		if (OnUp != null)
			SFXPlayer.Instance.PlayClip(OnUp);
	}

	void HandleDown()
	{
		if (OnDown != null)
			SFXPlayer.Instance.PlayClip(OnDown);
	}

	void HandleClick()
	{
		if (OnClick != null)
			SFXPlayer.Instance.PlayClip(OnClick);
	}

	void HandleRelease()
	{
		if (OnRelease != null)
			SFXPlayer.Instance.PlayClip(OnRelease);
	}
}
