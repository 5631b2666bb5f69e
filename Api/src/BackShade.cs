/*
 * Fades a tk2d sprite backdrop between transparent and a partial alpha using GoKit tweens, so
 * dialogs can dim what lies behind them. A four-value state ignores repeated calls. Reversing a
 * fade mid-way destroys the running tween and starts a new one from the sprite's current colour.
 * The object is activated when a fade-in starts and deactivated only when a fade-out tween
 * completes. Awake sets the starting state to faded out.
 */
using UnityEngine;

public class BackShade : MonoBehaviour
{
    private const float FADE_TIME = 0.2f;		// default fade time
    private enum State
    {
        FADING_IN,
        FADING_OUT,
        FADED_IN,
        FADED_OUT
    }
    /// <summary>
    /// Target alpha of a fade-in; Dialog.Present overwrites it with its own shadeAlpha before each
    /// fade.
    /// </summary>
    public float fadeInAlpha = 0.5f;
    /// <summary>
    /// When true only alpha is tweened and the sprite keeps its own RGB; otherwise both fades use
    /// black.
    /// </summary>
    public bool UseMyColor;

    private State state;						// the current state
    private GoTween tween;						// what's currently tweening (if anything)

    public void FadeIn(float fadeTime = FADE_TIME, GoEaseType easeType = GoEaseType.BackOut)
    {
        // Keeps the shade at the camera's x but forces y to 0, so any y set earlier, as
        // Dialog.Present does, is replaced.
        transform.position = new Vector3(Camera.main.transform.position.x, 0, transform.position.z);

        tk2dSprite spr = GetComponent<tk2dSprite>();

        switch (state)
        {
            case State.FADED_IN:		// don't do anything if it's already or in the process of fading in
            case State.FADING_IN:
                break;

            case State.FADED_OUT:			// if it's already out, we can just fade it in
            case State.FADING_OUT:			// if it's already fading out, we need to stop that tween and reset its alpha
                // Reversing a fade-out kills its tween and continues from the current partial
                // alpha; from fully out the alpha is first set to 0.
                if (state == State.FADING_OUT)
                    tween.destroy();
                else
                    spr.color = UseMyColor ? new Color(spr.color.r, spr.color.g, spr.color.b, 0.0f) : new Color(0, 0, 0, 0);

                gameObject.SetActive(true);

                state = State.FADING_IN;
                tween = Go.to(spr, fadeTime, new GoTweenConfig()
                .colorProp("color", 
                            UseMyColor ? 
                            new Color(spr.color.r, spr.color.g, spr.color.b, fadeInAlpha):
                            new Color(0, 0, 0, fadeInAlpha),
                            false)
                .setEaseType(easeType)
                .onComplete(delegate(AbstractGoTween t)
                {
                    state = State.FADED_IN;
                }));
                break;
        }
    }

    public void FadeOut(float fadeTime = FADE_TIME, GoEaseType easeType = GoEaseType.BackIn)
    {
        tk2dSprite spr = GetComponent<tk2dSprite>();

        switch (state)
        {
            case State.FADED_OUT:		// don't do anything if it's already or in the process of fading out
            case State.FADING_OUT:
                break;

            case State.FADED_IN:			// if we're already faded in, we need to stop that tween and make sure the alpha is fully in
            case State.FADING_IN:			// if it's already fading in, we need to stop that tween and make sure the alpha is fully in
                if (state == State.FADING_IN)
                    tween.destroy();
                else
                    spr.color = UseMyColor ? new Color(spr.color.r, spr.color.g, spr.color.b, fadeInAlpha) : new Color(0, 0, 0, fadeInAlpha);

                state = State.FADING_OUT;
                tween = Go.to(spr, fadeTime, new GoTweenConfig()
                .colorProp("color", 
                            UseMyColor ?
                            new Color(spr.color.r, spr.color.g, spr.color.b, 0):
                            new Color(0, 0, 0, 0),
                            false)
                .setEaseType(easeType)
                .onComplete(delegate(AbstractGoTween t)
                {
                    state = State.FADED_OUT;
                    // Deactivation waits for the tween to end, so the shade stays visible while
                    // fading.
                    gameObject.SetActive(false);
                }));

                break;
        }
    }

    void Awake()
    {
        state = State.FADED_OUT;
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
