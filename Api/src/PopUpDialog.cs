/*
 * Tracks open dialogs in a static stack shared by all instances; a dialog opens on enable and
 * closes on disable. Open hooks the accept and cancel buttons to raise OnAccept and OnCancel. When
 * dimming, it also raises the ScreenShade count and puts the shade just behind the dialog on z.
 * Close undoes this and moves the shade behind the topmost remaining dimming dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class PopUpDialog : MonoBehaviour 
{
	public tk2dUIItem btnAccept;
	public tk2dUIItem btnCancel;

	public event System.Action OnAccept;
	public event System.Action OnCancel;

	public bool BlockInputBehindMe = true;
	public bool DimScreenBehindMe = true;

	private bool opened = false;

	static private List<PopUpDialog> sDialogStack = new List<PopUpDialog>();

	private void BecomeTop()
	{
	}

	void OnEnable()
	{
		Open();
	}

	void OnDisable()
	{
		Close();
	}

	public void Open()
	{
		// The opened flag means repeated Open calls don't subscribe the handlers twice or push the
		// dialog again.
		if(opened) return;
		opened = true;
		sDialogStack.Add(this);

		if(btnAccept != null)
		{
			btnAccept.OnClick += Accept;
		}
		if(btnCancel != null)
		{
			btnCancel.OnClick += Cancel;
		}

		if(DimScreenBehindMe)
		{
			ScreenShade.Show();

			ScreenShade.SetDepth(transform.position.z+1);
		}
	}


	public void Close()
	{
		if(!opened) return;

		opened = false;
		sDialogStack.Remove(this);


		if(btnAccept!=null)
		{
			btnAccept.OnClick -= Accept;
		}
		if(btnCancel!=null)
		{
			btnCancel.OnClick -= Cancel;
		}

		if(DimScreenBehindMe)
		{
			ScreenShade.Hide();
		}
		if(!sDialogStack.Empty() && sDialogStack.Last().DimScreenBehindMe)
			ScreenShade.SetDepth(sDialogStack.Last().transform.position.z+1);
	}

	private void Accept()
	{
		if(OnAccept!=null)
		{
			OnAccept();
		}
	}
	private void Cancel()
	{
		if(OnCancel!=null)
		{
			OnCancel();
		}
	}
}
