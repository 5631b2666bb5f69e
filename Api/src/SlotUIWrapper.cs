/*
 * Mirrors the slot's credit state into text fields and exposes parameterless methods that forward
 * button presses to the slot and its credits object. Lines, bet per line, total bet and balance
 * are rewritten every frame from Slot.Instance. The win field is event driven instead: reset to 0
 * when a spin begins and set to the total won when it ends.
 */
using UnityEngine;


/// <summary>
/// Communicates with the Slot script to update the UI as it finishes spinning.
/// </summary>
public class SlotUIWrapper : MonoBehaviour
{
	// Text containers for updated fields
	public TextContainer linesText;
	public TextContainer betPerLineText;
	public TextContainer betText;
	public TextContainer winText;
	public TextContainer balanceText;

	/// <summary>
	/// Set by the most recent Awake, and null before any has run.
	/// </summary>
	static SlotUIWrapper instance = null;
	public static SlotUIWrapper Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		winText.SetText("0");
	}

	void OnEnable()
	{
        Slot.OnSpinDone += SetWinText;
        Slot.OnSpinBegin += ClearWinText;
	}
	
	void OnDisable()
	{
        Slot.OnSpinDone -= SetWinText;
        Slot.OnSpinBegin -= ClearWinText;
	}

	private void ClearWinText(SlotWinData data)
	{
		winText.SetText("0");
	}

	private void SetWinText(int win, int totalBet)
	{
		// "N0" formats with group separators and no decimals, so 12500 becomes "12,500" under an
		// English culture. The second argument is ignored.
		winText.SetText(win.ToString("N0"));
	}

	void Update()
	{
		// Polling every frame keeps these fields current without subscribing to each credit
		// change.
		linesText.SetText(Slot.Instance.refs.credits.linesPlayed.ToString());
		betPerLineText.SetText(Slot.Instance.refs.credits.betPerLine.ToString("N0"));
		betText.SetText(Slot.Instance.refs.credits.totalBet().ToString("N0"));
		balanceText.SetText(Slot.Instance.refs.credits.totalCreditsReadout().ToString("N0"));
	}

	void spinReels()
	{
		Slot.Instance.spin(false);
	}
	
	void getCredits()
	{
	}
	
	void maxBet()
	{
		Slot.Instance.refs.credits.betMax();
	}
	
	void increaseBet()
	{
		Slot.Instance.refs.credits.incBetPerLine();
	}
	
	void decreaseBet()
	{
		Slot.Instance.refs.credits.decBetPerLine();
	}
	
	void increaseLines()
	{
		Slot.Instance.refs.credits.incLinesPlayed();
	}
	
	void decreaseLines()
	{
		Slot.Instance.refs.credits.decLinesPlayed();
	}
}
