/*
 * A singleton that survives scene loads, reached through static methods. Show and Hide keep a
 * count of requests, and SetDepth moves the object on z. All three do nothing until Awake sets
 * Instance.
 */
using UnityEngine;

public class ScreenShade : MonoBehaviour
{
	private static ScreenShade Instance;
	public GameObject shade;
	public GameObject uiitem;
	public Camera DialogCamera;

	public static Camera DlgCam{get{return Instance.DialogCamera;}}

	void Awake()
	{
		if(shade == null)
		{
			shade = gameObject;
		}
		Instance = this;
		DontDestroyOnLoad( gameObject );
	}
	
	private int showCount = 0;

	public static void Show()
	{
		if(Instance==null)
		{
			return;
		}
		Instance.showCount++;
	}


	public static void Hide()
	{
		if(Instance==null)
		{
			return;
		}
		Instance.showCount--;
		// Clamping keeps extra Hide calls from driving the count below zero.
		Instance.showCount = Mathf.Max(Instance.showCount, 0);
	}

	public static void SetDepth(float depth)
	{
		if(Instance==null)
		{
			return;
		}
		Instance.transform.SetPosZ(depth);
	}
}
