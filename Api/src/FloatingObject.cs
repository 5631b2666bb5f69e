/*
 * Pop-up effect that starts up to three GoKit tweens on every enable: a relative move by Offset, a
 * fade of ColorContainer.Alpha to FinalAlpha, and a scale to FinalScale. Each completion clears
 * its handle and calls TestFinished. Once all three handles are null, TestFinished restores the
 * starting alpha and returns the object to ObjectPool. OnDisable destroys unfinished tweens, so a
 * pooled object restarts cleanly on its next enable.
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour {

	public bool DestroyOnFinish = true; // destroy the whole object on finish?
	
	public float MoveTime = 0.5f;
	public float MoveDelay = 0f;
	public GoEaseType MoveEaseType = GoEaseType.Linear;
	/// <summary>
	/// Applied relatively, so the move starts from wherever the object was spawned; a zero offset
	/// skips the move.
	/// </summary>
	public Vector2 Offset = new Vector2(0, 3);
	GoTween tMove;
	
	public float FadeTime = 0.5f;
	public float FadeDelay = 0f;
	public float FinalAlpha = 0f;
	public GoEaseType AlphaEaseType = GoEaseType.Linear;
	GoTween tFade;
	
	public bool bScale = true;
	public float ScaleTime = 0.5f;
	public float ScaleDelay = 0f;
	public Vector3 FinalScale = new Vector3(1f, 1f, 1f);
	public GoEaseType ScaleEaseType = GoEaseType.Linear;
	GoTween tScale;

	/// <summary>
	/// Read on enable and written back before recycling, so the next use starts from the same
	/// alpha.
	/// </summary>
	float startAlpha = 1f;

	void OnEnable() {
		if( Offset != Vector2.zero )
			tMove = Go.to(this.transform, MoveTime, new GoTweenConfig().localPosition(new Vector3(Offset.x, Offset.y, 0), true)
				.setEaseType(MoveEaseType).setDelay(MoveDelay).onComplete( (t) => { tMove = null; TestFinished(); } ) );
		
		ColorContainer clr = this.GetComponent<ColorContainer>();
		if( clr != null )
		{
			startAlpha = clr.Alpha;
			// No fade tween starts when the alpha is already final; tFade stays null, so
			// TestFinished does not wait for it.
			if( clr.Alpha != FinalAlpha ) 
			{
				tFade = Go.to(clr, FadeTime, new GoTweenConfig().floatProp("Alpha", FinalAlpha, false)
					.setEaseType(AlphaEaseType).setDelay(FadeDelay).onComplete( (t) => { tFade = null; TestFinished(); } ) );
			}
		}
		
		if( bScale )
		{
			tScale = Go.to(this.transform, ScaleTime, new GoTweenConfig().scale(FinalScale, false)
					.setEaseType(ScaleEaseType).setDelay(ScaleDelay).onComplete( (t) => { tScale = null; TestFinished(); } ) );
		}
	}

	void OnDisable()
	{
		if( tMove != null )
			tMove.destroy();
		
		if (tFade != null)
			tFade.destroy ();
		
		if( tScale != null )
			tScale.destroy();
		
		tMove = tFade = tScale = null;
	}
	
	void TestFinished()
	{
		// If no tween started at all (zero Offset, no fade needed, bScale false), this is never
		// called and the object is not recycled.
		if( DestroyOnFinish && tMove == null && tFade == null && tScale == null )
		{
			Reset();
			ObjectPool.Recycle(gameObject);
		}
	}
	
	void Reset()
	{
		ColorContainer clr = this.GetComponent<ColorContainer>();
		if( clr != null )
		{
			clr.Alpha = startAlpha;
		}
	}

}
