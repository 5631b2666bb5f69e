/*
 * Static helpers that measure the combined mesh box of a transform and its descendants in that
 * transform's local space, fade or tint tk2d text and sprites with GoKit tweens, read Unix time,
 * test for an installed Android package and build a scene path. The bounds walk grows a shared
 * two-slot min/max array in place, using the corner table below. The fade-out helpers deactivate
 * their object only when the tween completes, and the fade-in helpers activate it before tweening.
 */
using UnityEngine;
using System;

public class UnityUtils {
	
	/// <summary>
	/// Sign patterns for the eight box corners: center + Scale(extents, entry) gives each corner.
	/// </summary>
	static readonly Vector3[] boxExtents = {
		new Vector3(-1.0f, -1.0f, -1.0f),
		new Vector3(1.0f, -1.0f, -1.0f),
		new Vector3(-1.0f, 1.0f, -1.0f),
		new Vector3(1.0f, 1.0f, -1.0f),
		new Vector3(-1.0f, -1.0f, 1.0f),
		new Vector3(1.0f, -1.0f, 1.0f),
		new Vector3(-1.0f, 1.0f, 1.0f),
		new Vector3(1.0f, 1.0f, 1.0f)
	};

	/// <summary>
	/// Each mesh's box corners go through rootWorldToLocal * localToWorld, so every point lands in
	/// the root's local space. minMax[0] and minMax[1] are widened in place. The node's own mesh is
	/// counted; an inactive child is skipped with its subtree.
	/// </summary>
	private static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, Transform t)
	{
		MeshFilter mf = t.GetComponent<MeshFilter>();

		if (mf != null && mf.sharedMesh != null)
		{
			Bounds bounds = mf.sharedMesh.bounds;
			Matrix4x4 localMat = rootWorldToLocal * t.localToWorldMatrix;
			
			for (int i = 0; i < 8; i++) {
				Vector3 point = bounds.center + Vector3.Scale(bounds.extents, boxExtents[i]);
				Vector3 v = localMat.MultiplyPoint(point);
				minMax[0] = Vector3.Min(minMax[0], v);
				minMax[1] = Vector3.Max(minMax[1], v);
			}
		}
		int nc = t.childCount;
		for (int i=0; i < nc; i++)
		{
			Transform c = t.GetChild(i);

			if (c.gameObject.activeSelf)
				GetRendererBoundsInChildren (rootWorldToLocal, minMax, c);
		}
	}
	
	public static Bounds GetRenderBounds(Transform transform)
	{
		// The sentinels mean the first corner found sets both ends; with no mesh anywhere the
		// result is a zero-size box at the root's origin.
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		
		Vector3[] minMax = new Vector3[] { min, max };
		
		GetRendererBoundsInChildren(transform.worldToLocalMatrix, minMax, transform);
		
		if (minMax[0].x > minMax[1].x)
			return new Bounds(Vector3.zero, Vector3.zero);
		
		// Example: min (-1,0,0) and max (3,2,0) give center (1,1,0) and size (4,2,0).
		return new Bounds((minMax[1] + minMax[0]) / 2, minMax[1] - minMax[0]);
	}
	
	/// <summary>
	/// Keeps RGB and tweens alpha to 0 as an absolute target (false); the object is deactivated
	/// only after the tween completes.
	/// </summary>
	public static void FadeOutText(tk2dTextMesh textMesh, float fadeTime, GoEaseType easeType = GoEaseType.QuadIn)
	{
		Go.to (textMesh, fadeTime, new GoTweenConfig().colorProp("color", new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, 0f), false)
			.setEaseType (easeType).onComplete ( delegate(AbstractGoTween obj) {
			textMesh.gameObject.SetActive (false);
		}) );
	}
	
	public static void FadeInText(tk2dTextMesh textMesh, float delay, float fadeTime, GoEaseType easeType = GoEaseType.QuadOut)
	{
		textMesh.gameObject.SetActive (true);
		// Alpha is zeroed first so the tween starts invisible; the target below is read after
		// this, so its RGB is unchanged.
		textMesh.color = new Color (textMesh.color.r, textMesh.color.g, textMesh.color.b, 0f);
		Go.to (textMesh, fadeTime, new GoTweenConfig().setDelay(delay).colorProp("color", new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, 1f), false)
			.setEaseType (easeType) );
	}
	
	public static void FadeOutSprite(tk2dSprite sprite, float fadeTime)
	{
		// The target is white, so any tint is replaced while fading.
		Go.to (sprite, fadeTime, new GoTweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0f), false)
				.setEaseType (GoEaseType.QuadIn).onComplete ( delegate(AbstractGoTween obj) {
			sprite.gameObject.SetActive (false);
		}) );
	}
	
	/// <summary>
	/// With fromCurrentAlpha false the sprite restarts from transparent white; with true it tweens
	/// from its current color. Either way the RGB ends at white.
	/// </summary>
	public static void FadeInSprite(tk2dSprite sprite, float fadeTime, float toAlpha = 1, bool fromCurrentAlpha = false)
	{
		sprite.gameObject.SetActive (true);
		if( !fromCurrentAlpha)
			sprite.color = new Color (1f, 1f, 1f, 0f);
		Go.to (sprite, fadeTime, new GoTweenConfig ().colorProp ("color", new Color (1f, 1f, 1f, toAlpha), false)
				.setEaseType (GoEaseType.QuadOut));
	}
	
	public static void TweenColor(tk2dSprite sprite, float colorTime, Color c, GoEaseType easeType = GoEaseType.QuadIn)
	{
		Go.to (sprite, colorTime, new GoTweenConfig().colorProp("color", c, false ).setEaseType(easeType));
	}
	
	/// <summary>
	/// Whole seconds since 1970-01-01 UTC, truncated to int.
	/// </summary>
	public static int GetCurrentTime() {
		DateTime epoch = new DateTime(1970, 1, 1);
		return (int)(DateTime.UtcNow - epoch).TotalSeconds;
	}
	
	/// <summary>
	/// Android only: asks the current activity's PackageManager for the package with flags 0. A
	/// missing package surfaces as a thrown exception, which maps to false.
	/// </summary>
	public static bool IsPackageInstalled(string package) {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = context.Call<AndroidJavaObject>("getPackageManager");
		
		try {
			packageManager.Call<AndroidJavaObject>("getPackageInfo", package, 0);
		} catch(Exception ex) {
			return false;
		}
		
		Debug.Log ("Package " + package + " is present" );
		return true;
	}
	
	/// <summary>
	/// Prepends each ancestor's name; a child "B" under root "A" gives "/A/B".
	/// </summary>
	public static string GetGameObjectPath(GameObject obj)
	{
		string path = "/" + obj.name;
		while (obj.transform.parent != null)
		{
			obj = obj.transform.parent.gameObject;
			path = "/" + obj.name + path;
		}
		return path;
	}
	
}
