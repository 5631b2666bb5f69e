/*
 * Extension methods on GameObject, Transform and MonoBehaviour. They reparent while keeping local
 * values, search upward for a component, set single position or scale axes, copy a camera's layer
 * into a subtree, measure mesh bounds, and call a public method by name after a delay. The bounds
 * walk matches the one in UnityUtils, except that children are optional and the corners end in
 * world space.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System;
using System.Linq;

public static class GameObjectExtensions {
	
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
	/// Assigning transform.parent keeps the world pose and rewrites the locals. Writing the saved
	/// locals back makes the object keep its old local offset, rotation and scale under the new
	/// parent.
	/// </summary>
	public static void SetParent (this GameObject go, Transform newParent)
	{
		Vector3 sPos = go.transform.localPosition;
		Quaternion sRot = go.transform.localRotation;
		Vector3 sScale = go.transform.localScale;
		
		go.transform.parent = newParent;
		
		go.transform.localPosition = sPos;
		go.transform.localRotation = sRot;
		go.transform.localScale = sScale;
	}

	/// <summary>
	/// The search starts at the transform itself, so a component on it wins over any ancestor's. It
	/// returns null when no ancestor has one.
	/// </summary>
	public static T GetOuterOfType<T>(this Transform transform) where T : Component
	{
		T c;
		for (Transform t = transform; t != null; t = t.parent) {
			c = t.GetComponent<T>();
			if( c != null ) return c;
		}
		
		return null;
	}
	
	public static void SetPosition2D(this Transform t, Vector2 pos2d)
	{
		// Z is kept so the object's depth does not change.
		t.position = new Vector3 (pos2d.x, pos2d.y, t.position.z);
	}
	
	public static void SetLocalPosition2D(this Transform t, Vector2 pos2d)
	{
		t.localPosition = new Vector3 (pos2d.x, pos2d.y, t.localPosition.z);
	}
	
	/// <summary>
	/// Transform.position returns a copy, so the vector is edited and assigned back; the other
	/// single-axis setters work the same way.
	/// </summary>
	public static void SetPosX(this Transform t, float val)
	{
		Vector3 p = t.position;
		p.x = val;
		t.position = p;
	}
	
	public static void SetPosY(this Transform t, float val)
	{
		Vector3 p = t.position;
		p.y = val;
		t.position = p;
	}
	
	public static void SetPosZ(this Transform t, float val)
	{
		Vector3 p = t.position;
		p.z = val;
		t.position = p;
	}
	
	public static void SetLocalPosX(this Transform t, float val)
	{
		Vector3 p = t.localPosition;
		p.x = val;
		t.localPosition = p;
	}
	
	public static void SetLocalPosY(this Transform t, float val)
	{
		Vector3 p = t.localPosition;
		p.y = val;
		t.localPosition = p;
	}
	
	public static void SetLocalScaleX(this Transform t, float val)
	{
		Vector3 ls = t.localScale;
		ls.x = val;
		t.localScale = ls;
	}
	
	public static void SetLocalScaleY(this Transform t, float val)
	{
		Vector3 ls = t.localScale;
		ls.y = val;
		t.localScale = ls;
	}
	
	/// <summary>
	/// Only the GameObject's layer changes; with recursive true every descendant gets the camera's
	/// layer too.
	/// </summary>
	public static void MoveToCameraLayer(this GameObject g, Camera c, bool recursive)
	{
		g.layer = c.gameObject.layer;
		
		if (recursive) 
		{
			for (int i = 0; i < g.transform.childCount; i++) 
			{
				MoveToCameraLayer (g.transform.GetChild (i).gameObject, c, recursive);
			}
		}
	}
	
	/// <summary>
	/// With bIncludeChildren false only this transform's own mesh is measured.
	/// </summary>
	private static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, Transform t, bool bIncludeChildren)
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
		
		
		if(bIncludeChildren)
		{
			int nc = t.childCount;
			for (int i=0; i < nc; i++)
			{
				Transform c = t.GetChild(i);
				
				if (c.gameObject.activeSelf)
					GetRendererBoundsInChildren (rootWorldToLocal, minMax, c, true);
			}
		}
	}
	
	/// <summary>
	/// With no renderer and children excluded, or no mesh in the tree, the result is a zero-size box at
	/// the world position.
	/// Otherwise the identity matrix leaves the corners in world space.
	/// </summary>
	public static Bounds GetContentBounds(this Transform transform, bool bIncludeChildrenInBounds = true)
	{
		if(transform.renderer == null && ! bIncludeChildrenInBounds)
			return new Bounds(transform.position, Vector3.zero);
		
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		
		Vector3[] minMax = new Vector3[] { min, max };
		
		GetRendererBoundsInChildren(Matrix4x4.identity, minMax, transform, bIncludeChildrenInBounds);
		
		if (minMax[0].x > minMax[1].x)
			return new Bounds(transform.position, Vector3.zero);
		
		return new Bounds((minMax[1] + minMax[0]) / 2, minMax[1] - minMax[0]);
	}
	
	/// <summary>
	/// The coroutine runs on this behaviour, so it stops if the GameObject is deactivated or
	/// destroyed before the delay ends.
	/// </summary>
	public static void Invoke(this MonoBehaviour behaviour, string method, object options, float delay) 
	{
	behaviour.StartCoroutine(_invoke(behaviour, method, delay, options));
	}
	
	/// <summary>
	/// With delay &lt;= 0 the method is invoked inside StartCoroutine on the same frame. GetMethod
	/// finds only public methods by name. The target must take exactly one parameter, which
	/// receives options. An unknown or non-public name leaves mthd null and the call throws.
	/// </summary>
	static IEnumerator _invoke(this MonoBehaviour behaviour, string method, float delay, object options) 
	{
		if (delay > 0f) 
		{
			yield return new WaitForSeconds(delay);
		}
	
		Type type = behaviour.GetType();
		MethodInfo mthd = type.GetMethod(method);
	
		mthd.Invoke(behaviour, new object[] {options});
	
		yield return null;
	}
}
