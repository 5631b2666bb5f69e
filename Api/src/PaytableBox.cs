// Box script for the Paytable. This allows us to set a symbol
using UnityEngine;
using System.Collections.Generic;




/// <summary>
/// Paytable box displays each set of symbols and their pays.  Dynamically changes when the bet per line
/// is changed
/// </summary>
public class PaytableBox : MonoBehaviour {
	
	/// <summary>
	/// The index into Slots.SymbolSet that this paytable is designed to represent
	/// this will be 1:1
	/// </summary>
	public int setIndex;
	
	void Start() 
	{
		// First setup the symbol
		GameObject symbol = Instantiate(Slot.Instance.symbolPrefabs[ Slot.Instance.symbolSets[setIndex].symbols[0] ]) as GameObject;
		symbol.transform.parent = transform.Find("Symbol");
		symbol.transform.localPosition = new Vector3(0,0,0);
		symbol.transform.localScale = symbol.transform.parent.localScale;

	}
	
	void OnEnable() {

		SetsType setType = Slot.Instance.symbolSets[setIndex].typeofSet;
		
		List<int> pays = Slot.Instance.setPays [setIndex].pays;
		int betPerLine = Slot.Instance.refs.credits.betPerLine;
		
		//do for each pay, avail betPerLine
		for (int i = pays.Count; i > 0; i--) {
			
			Transform xText = transform.Find(i.ToString() + "xText");
			GameObject xTextObj = null;
			if (xText != null){
				xTextObj = xText.gameObject;
			}

			TextMesh text = null;
			if (xTextObj!=null){
				text = xTextObj.GetComponent<TextMesh>();
			}
			
			if (xTextObj!=null && text!=null){
				if (pays[i-1] > 0) {			
					int totalpay = pays[i-1] * betPerLine;
					if (setType == SetsType.normal){
						text.text = i.ToString() + "X " + totalpay.ToString("N0");
					} else if (setType == SetsType.scatter) {
						text.text = i.ToString() + "X Scattered " + totalpay.ToString("N0");	
					}
					xTextObj.SetActive(true);
				}
				else {
					xTextObj.SetActive(false);
				}
			} else if (pays[i-1] > 0) {
				Debug.LogError("PaytableBox: Set " + setIndex + " missing text field for x" + i);
			}
		}
	}		
	

}
