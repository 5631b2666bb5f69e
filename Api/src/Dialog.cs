/*
 * Base for dialogs that slide a frame Transform between an offscreen edge and an onscreen spot
 * over an optional BackShade. Present activates the object and measures the frame's render bounds.
 * From those bounds and the main orthographic camera it computes both positions, snaps the frame
 * offscreen, and tweens it in while the shade fades to shadeAlpha. Dismiss tweens the frame back
 * to the stored offscreen position and fades the shade out, deactivating the object when done.
 * Either slide can run an optional callback when it finishes.
 */
using System;
using UnityEngine;
using Vectrosity;

public class Dialog : MonoBehaviour
{
    private const float SLIDE_TIME = 0.5f;

    protected bool bIn = false;									// set to true after dlg has transitioned in fully
    public BackShade shade;										// used to add a shaded background to dialogs
    public float shadeAlpha = 0.2f;

    public Transform frame;										// the main element

    public Location location;									// this dialog's location [bottom, center, etc...]
    public OffscreenLocation offscreenLoc;						// where to hide the dialog [bottom, top, left, right]
    public float verticalPad;									// for when we want to add a bit of padding at top or bottom

    /// <summary>
    /// Set only by Present and read by Dismiss, so a Dismiss before any Present slides the frame to
    /// the world origin.
    /// </summary>
    private Vector3 offscreenPos = Vector3.zero;

    public enum Location
    {
        BOTTOM,
        CENTER
    }

    public enum OffscreenLocation
    {
        BOTTOM,
        TOP,
        LEFT,
        RIGHT
    }

    /** 
	 * When the interface is disposed of, this function should be called
	 */
    protected void Dismiss(Action dismissedAction = null)
    {

        bIn = false;
        if (shade != null)
            shade.FadeOut(SLIDE_TIME, GoEaseType.BackIn);

        Go.to(frame, SLIDE_TIME, new GoTweenConfig()
                .position(offscreenPos, false)
                .setEaseType(GoEaseType.BackIn)
                .onComplete(delegate(AbstractGoTween t)
                {
                    gameObject.SetActive(false);
                    if (dismissedAction != null)
                        dismissedAction();
                }));
    }

    /// <summary>
    /// Initializes the interface
    /// </summary>
    protected void Present(Action showAction = null)
    {
        // now bring up the interface

        gameObject.SetActive(true);

        // place shade in front of the camera
        if (shade != null)
            shade.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, shade.transform.position.z);

        Bounds frameBounds = UnityUtils.GetRenderBounds(frame);
        Vector3 targetPos = Vector3.zero;

        // default onscreen
        switch (location)
        {
            case Location.BOTTOM:
                // Example: orthographicSize 5, extents.y 1 and verticalPad 0.2 give y = -3.8,
                // leaving the frame's bottom edge 0.2 above the screen's bottom at -5.
                targetPos = new Vector3(Camera.main.transform.position.x, -Camera.main.orthographicSize + frameBounds.extents.y + verticalPad, frame.position.z);
                break;

            case Location.CENTER:
                targetPos = new Vector3(Camera.main.transform.position.x, 0, frame.position.z);
                break;
        }

        // initial offscreen pos
        switch (offscreenLoc)
        {
            case OffscreenLocation.BOTTOM:
                // With the same numbers y = -6.2, so the frame's top edge at -5.2 sits just below
                // the view.
                offscreenPos = new Vector3(Camera.main.transform.position.x, -Camera.main.orthographicSize - (frameBounds.extents.y + verticalPad), frame.position.z);
                break;

            case OffscreenLocation.TOP:
                offscreenPos = new Vector3(Camera.main.transform.position.x, Camera.main.orthographicSize + frameBounds.extents.y + verticalPad, frame.position.z);
                break;

            case OffscreenLocation.RIGHT:
                // Half the view width is orthographicSize times aspect, measured from the camera's x.
                offscreenPos = new Vector3(Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect + frameBounds.extents.x, Camera.main.transform.position.y, frame.position.z);
                break;

            case OffscreenLocation.LEFT:
                offscreenPos = new Vector3(Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect - frameBounds.extents.x, Camera.main.transform.position.y, frame.position.z);
                break;

        }

        frame.position = offscreenPos;

        // place onscreen

        if (shade != null)
        {
            // Set before FadeIn because FadeIn reads fadeInAlpha when it builds its tween.
            shade.fadeInAlpha = shadeAlpha;
            shade.FadeIn(SLIDE_TIME, GoEaseType.BackOut);
        }

        Go.to(frame, SLIDE_TIME, new GoTweenConfig()
                .position(targetPos, false)
                .setEaseType(GoEaseType.BackOut)
                .onComplete(delegate(AbstractGoTween t)
                {
                    bIn = true;
                    if (showAction != null)
                        showAction();
                }));
    }
}
