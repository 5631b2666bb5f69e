/*
 * Dialog that awards free chips. Show writes Amount into AmountContainer and slides the dialog in;
 * Collect, the button's click message, deposits Amount into the slot's credits, slides the dialog
 * out and raises OnHide once it is gone.
 */
using UnityEngine;

public class AwardDialog : DialogInterface {
	
	public event System.Action OnHide;
	
	public TextContainer AmountContainer;
	public int Amount;
	public bool showing = false;
	
	override public void Show(){
		showing = true;
		if (AmountContainer != null){
			AmountContainer.SetText(Amount.ToString("N0"));
		}
		Present();
	}
	
	void Collect(){
		if (!showing){
			return;
		}
		Slot.Instance.refs.credits.depositCredits(Amount);
		Hide();
	}
	
	override public void Hide(){
		showing = false;
		Dismiss(delegate(){
			if (OnHide != null){
				OnHide();
			}
		});
	}
}
