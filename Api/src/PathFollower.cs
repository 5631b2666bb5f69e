/*
 * Moves the transform along a GoSpline built from Path over MoveTime seconds after Delay, and
 * restarts itself on completion when Loop is set.
 */
using UnityEngine;

public class PathFollower : MonoBehaviour
{
	public float MoveTime = 3f;
	public bool UsesStraightLines = true;
	public bool Loop = false;
	public float Delay = 0;
	public bool PlayOnStart = false;

	public System.Collections.Generic.List<Vector3> Path;

	private GoTween _tween;


	// Use this for initialization
	void Start () 
	{
		if(PlayOnStart)
			Play();
	}

	public void Play()
	{
		// Stopping first destroys any running tween, so two tweens never drive the transform at
		// once.
		Stop();
		
		GoSpline spline = new GoSpline(Path,UsesStraightLines);

		GoTweenConfig config = new GoTweenConfig().positionPath(spline).setDelay(Delay);

		_tween = Go.to(transform,MoveTime,config.onComplete(
				(AbstractGoTween t) => {
					if(Loop)
					{
						Play();
					}
					else Stop();
				}));
	}

	public void Stop()
	{
		if(_tween!=null)
		{
			_tween.destroy();
			_tween = null;
		}
	}

}
