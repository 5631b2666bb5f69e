/*
 * Scales the attached sprite uniformly so it covers the whole main-camera view. It runs once at
 * start, and also in the editor.
 */
using UnityEngine;

/// <summary>
/// An ad-hoc class to scale a 2D sprite to fit the screen. 
/// Used in the background for the game.
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
[ExecuteInEditMode]
public class ScaleAnchor : MonoBehaviour
{
	void Start()
	{
		UpdateTransform();
	}

	void UpdateTransform()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		Bounds b = sprite.GetBounds();

		float screenHeightWorld = Mathf.Abs(Camera.main.ViewportToWorldPoint(new Vector3(0, 0)).y
			- Camera.main.ViewportToWorldPoint(new Vector3(1, 1)).y);
		// Dividing the bounds by the current scale gives the sprite's unscaled height, so aH is
		// the scale at which the sprite is exactly screen height.
		float aH = Mathf.Abs(screenHeightWorld / (b.size.y / sprite.scale.y));

		float screenWidthWorld = Mathf.Abs(Camera.main.ViewportToWorldPoint(new Vector3(0, 0)).x
			- Camera.main.ViewportToWorldPoint(new Vector3(1, 1)).x);
		float aW = Mathf.Abs(screenWidthWorld / (b.size.x / sprite.scale.x));

		float val;
		// Taking the larger factor fills both axes and crops the other. For example, aW 1.5 and aH
		// 1.2 gives scale 1.5, which overflows vertically.
		if (aW > aH)
		{
			val = aW;
		}
		else
		{
			val = aH;
		}

		sprite.scale = new Vector3(val, val, 1);
	}
}
