/*
 * Every frame, in the editor as well, places the object so that point (MyX, MyY) of its content
 * bounds lands on viewport point (ScreenX, ScreenY). This treats the bounds as centred on the
 * transform.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenAnchor : MonoBehaviour
{
	public Camera MyCamera;
	public float MyX = 0.5f;
	public float MyY = 0.5f;
	public float ScreenX = 0.5f;
	public float ScreenY = 0.5f;

	void Update()
	{
		if(MyCamera==null) MyCamera = Camera.main;
		Bounds localBounds = transform.GetContentBounds(true);
		
		Vector3 screenBL = MyCamera.ViewportToWorldPoint(new Vector2(0,0));
		Vector3 screenTR = MyCamera.ViewportToWorldPoint(new Vector2(1,1));
		
		// The offset is size*(0.5-MyX). With MyX 0 it shifts right by half the width, so the left
		// edge sits on the anchor; with MyX 1 it shifts left by half.
		Vector2 camOffset = new Vector2(localBounds.size.x*-(MyX-1+.5f),localBounds.size.y*-(MyY-1+.5f));
		
		Vector2 camPosReal = new Vector2(screenBL.x+(screenTR.x-screenBL.x)*ScreenX,screenBL.y+(screenTR.y-screenBL.y)*ScreenY);
		transform.SetPosition2D(camPosReal+camOffset);
	}
}
