/*
 * Writes a string into the tk2d text mesh on this object and commits it. Objects without a text
 * mesh ignore the call.
 */
using UnityEngine;

public class TextContainer : MonoBehaviour {
	
	public void SetText(string text){
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		if (textMesh != null){
			textMesh.text = text;
			textMesh.Commit();
		}
	}
}
