/*
 * Each frame, shifts the object by the smallest amount that brings its content bounds back inside
 * the camera view. Right is checked before left, and top before bottom.
 */
using UnityEngine;

public class ScreenClamp : MonoBehaviour
{
	public Camera MyCamera;
	


	void Update()
	{
		if(MyCamera==null) MyCamera = Camera.main;
		Bounds localBounds = transform.GetContentBounds(true);
		
		Vector3 screenBL = MyCamera.ViewportToWorldPoint(new Vector2(0,0));
		Vector3 screenTR = MyCamera.ViewportToWorldPoint(new Vector2(1,1));
		
		float offsetX = 0;
		float left = localBounds.min.x;
		float right = localBounds.max.x;
		// If the bounds are wider than the view, only the right edge is aligned; for example,
		// right 12 against an edge at 10 moves the object by -2.
		if(right>screenTR.x)
		{
			offsetX = screenTR.x-right;
		}
		else if(left<screenBL.x)
		{
			offsetX = screenBL.x-left;
		}
		
		
		float offsetY = 0;
		float top = localBounds.max.y;
		float bottom = localBounds.min.y;
		if(top>screenTR.y)
		{
			offsetY = screenTR.y-top;
		}
		else if(bottom<screenBL.y)
		{
			offsetY = screenBL.y-bottom;
		}
		transform.Translate(new Vector3(offsetX,offsetY,0));
	}
}
