/*
 * Exposes public Show and Hide that present or dismiss the dialog and log once each slide
 * finishes.
 */
using UnityEngine;


public class DialogInterface : Dialog
{
    public virtual void Hide()
    {
        Dismiss(() =>
        {
            Debug.Log("NOW HIDDEN");
        });
    }

    public virtual void Show()
    {
        Present(() =>
        {
            Debug.Log("NOW SHOWING");
        });
    }
}
