/*
 * Hands out the clips one at a time. When bLoop is set and the end is passed, it wraps to
 * LoopIndex; otherwise it returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicPlayList : MonoBehaviour
{
	public List<AudioClip> Clips;
	public int LoopIndex = 0;

	private int iCur = -1;
	public bool bLoop = true;

	public AudioClip NextClip()
	{
		iCur++;

		if (bLoop && iCur >= Clips.Count)
		{
			iCur = LoopIndex;
		}

		if (iCur < Clips.Count)
		{
			return Clips[iCur];
		}
		else
		{
			return null;
		}
	}

}
