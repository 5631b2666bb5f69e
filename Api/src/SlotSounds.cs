/*
 * Plays sound effects and music in response to the slot machine's static events. OnEnable
 * subscribes one handler per event and OnDisable removes the same set, so a disabled object gets
 * no callbacks; many handlers are empty. Line changes, bet changes and reel landings raise the
 * pitch the further their value is along its range. A spin starts music and its end fades it, and
 * the credit count-up loops a clip between its begin and completed events.
 */
using UnityEngine;

/// <summary>
/// Sound FX connected to the Slot game. Comes with a lot of wrappers for methods
/// in the game that allow for many sounds.
/// </summary>
public class SlotSounds : MonoBehaviour
{
	public AudioClip changeLinesSound;
	public AudioClip changeBetSound;
	public AudioClip spinReelsSound;
	public AudioClip stopReelsSound;
	/// <summary>
	/// Started looping by OnBeginCreditWinCountOff and stopped by OnCompletedCreditCountOff, so
	/// both events must fire for the loop to end.
	/// </summary>
	public AudioClip countupSound;
	public AudioClip jackpotSound;

	void OnEnable()
	{
		Slot.OnSlotUpdate += OnSlotUpdate;
		Slot.OnSlotStateChangeTo += OnSlotStateChangeTo;
		Slot.OnSlotStateChangeFrom += OnSlotStateChangeFrom;
		Slot.OnSlotGUI += OnSlotGUI;
		Slot.OnSpinBegin += OnSpinBegin;
		Slot.OnSpinInsufficentCredits += OnSpinInsufficentCredits;
		Slot.OnSpinSnap += OnSpinSnap;
		Slot.OnSpinDone += OnSpinDone;
		Slot.OnSpinDoneNoWins += OnSpinDoneNoWins;
		Slot.OnLineWinComputed += OnLineWinComputed;
		Slot.OnLineWinDisplayed += OnLineWinDisplayed;
		Slot.OnAllWinsComputed += OnAllWinsComputed;
		Slot.OnScatterSymbolHit += OnScatterSymbolHit;
		Slot.OnAnticipationScatterBegin += OnAnticipationScatterBegin;
		Slot.OnWinDisplayedCycle += OnWinDisplayedCycle;
		Slot.OnBeginCreditWinCountOff += OnBeginCreditWinCountOff;
		Slot.OnCompletedCreditCountOff += OnCompletedCreditCountOff;
		// Increment and decrement events share a single handler each, which reads only the new
		// value and not the direction.
		Slot.OnReelLand += OnReelDoneSpinning;
		Slot.OnIncrementLinesPlayed += OnChangeLinesPlayed;
		Slot.OnDecrementLinesPlayed += OnChangeLinesPlayed;
		Slot.OnIncrementBetPerLine += OnChangeBet;
		Slot.OnDecrementBetPerLine += OnChangeBet;
	}

	void OnDisable()
	{
		// Must mirror OnEnable exactly. A handler left on these static events would keep calling
		// into this component after it is disabled.
		Slot.OnSlotUpdate -= OnSlotUpdate;
		Slot.OnSlotStateChangeTo -= OnSlotStateChangeTo;
		Slot.OnSlotStateChangeFrom -= OnSlotStateChangeFrom;
		Slot.OnSlotGUI -= OnSlotGUI;
		Slot.OnSpinBegin -= OnSpinBegin;
		Slot.OnSpinInsufficentCredits -= OnSpinInsufficentCredits;
		Slot.OnSpinSnap -= OnSpinSnap;
		Slot.OnSpinDone -= OnSpinDone;
		Slot.OnSpinDoneNoWins -= OnSpinDoneNoWins;
		Slot.OnLineWinComputed -= OnLineWinComputed;
		Slot.OnLineWinDisplayed -= OnLineWinDisplayed;
		Slot.OnAllWinsComputed -= OnAllWinsComputed;
		Slot.OnScatterSymbolHit -= OnScatterSymbolHit;
		Slot.OnAnticipationScatterBegin -= OnAnticipationScatterBegin;
		Slot.OnWinDisplayedCycle -= OnWinDisplayedCycle;
		Slot.OnBeginCreditWinCountOff -= OnBeginCreditWinCountOff;
		Slot.OnCompletedCreditCountOff -= OnCompletedCreditCountOff;
		Slot.OnReelLand -= OnReelDoneSpinning;
		Slot.OnIncrementLinesPlayed -= OnChangeLinesPlayed;
		Slot.OnDecrementLinesPlayed -= OnChangeLinesPlayed;
		Slot.OnIncrementBetPerLine -= OnChangeBet;
		Slot.OnDecrementBetPerLine -= OnChangeBet;
	}
	
	void OnSlotUpdate()
	{
	}

	void OnSlotStateChangeFrom(SlotState state)
	{
		switch (state)
		{
		case SlotState.playingwins:
			break;
		case SlotState.ready:
			break;
		case SlotState.snapping:
			break;
		case SlotState.spinning:
			break;
		}
	}
	
	void OnSlotStateChangeTo(SlotState state)
	{
		switch (state)
		{
		case SlotState.playingwins:
			break;
		case SlotState.ready:
			break;
		case SlotState.snapping:
			break;
		case SlotState.spinning:
			break;
		}
	}

	void OnChangeLinesPlayed(int lines)
	{
		// Pitch is 0.5 plus the fraction of lines played: 5 of 20 lines gives 0.75, and all 20
		// give 1.5.
		float pitch = 0.5f + (float) lines / Slot.Instance.lines.Count;
		SFXPlayer.Instance.PlayClip(changeLinesSound, pitch);
	}

	void OnChangeBet(int bet)
	{
		// Divides by the last betsPerLine entry, treated as the top bet. A bet of 5 with a top of
		// 10 gives pitch 1.0.
		float pitch = 0.5f + (float) bet / Slot.Instance.betsPerLine[Slot.Instance.betsPerLine.Count - 1].value;
		SFXPlayer.Instance.PlayClip(changeBetSound, pitch);
	}
	
	void OnSpinBegin(SlotWinData data)
	{
		SFXPlayer.Instance.PlayClip(spinReelsSound);
		MusicPlayer.Instance.PlayMusic();
	}
	
	void OnSpinInsufficentCredits()
	{
	}
	
	void OnSpinSnap()
	{
	}
	
	void OnSpinDone(int totalWon, int totalBet)
	{
		// Music started in OnSpinBegin is faded once the spin finishes, whether or not it won.
		MusicPlayer.Instance.FadeOutMusic(2f, 1f);
	}

	void OnReelDoneSpinning(int reel)
	{
		// Each later reel sounds higher. With 5 reels, reel 0 gives pitch 0.5 and reel 4 gives
		// 1.3.
		float pitch = 0.5f + (float) reel / Slot.Instance.reels.Count;
		SFXPlayer.Instance.PlayClip(stopReelsSound, pitch);
	}
	
	void OnSpinDoneNoWins()
	{
	}
	
	void OnLineWinComputed(SlotWinData win)
	{
	}
	
	void OnLineWinDisplayed(SlotWinData win, bool isFirstLoop)
	{
	}
	
	void OnAllWinsComputed(SlotWinSpin win, int timesBet)
	{
	}
	
	void OnScatterSymbolHit(SlotScatterHitData hit)
	{
		SlotSymbol sSymbol = hit.symbol;
		// The Vector2 converts to a Vector3 with z of 0, so the symbol's rotation is zeroed on
		// every axis.
		sSymbol.transform.eulerAngles = new Vector2(0, 0);
	}
	
	void OnAnticipationScatterBegin(SlotScatterHitData hit)
	{
	}
	
	void OnWinDisplayedCycle(int count)
	{
		
	}
	
	void OnBeginCreditWinCountOff(int credits)
	{
		// Loops until the completed count-off event stops this same clip.
		SFXPlayer.Instance.PlayClipLooping(countupSound);
	}
	
	void OnCompletedCreditCountOff(int credits)
	{
		SFXPlayer.Instance.StopClip(countupSound);
	}
	
	void OnSlotGUI(SlotState state)
	{

	}
}
