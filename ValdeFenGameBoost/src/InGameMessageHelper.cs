/*
 * Shows in-game messages through Unity callbacks. NotifyEventOccurred asks GameBoostPlugin for the
 * images registered for an event and builds an optional backdrop texture. Update then loads the
 * image files from disk one after another through WWW, fades the message in over one second, and
 * turns touches or mouse releases into image-relative clicks reported back to the plugin. OnGUI
 * picks the image that best fits the screen and draws the backdrop and image with alpha tied to
 * the fade timer. CloseMessage, also called from the plugin's closing event, fades out;
 * InternalClose then destroys textures, resets the state and notifies the plugin and subscribers.
 */
using UnityEngine;

namespace ValdeFen.GameBoost
{
    /**
     * Helper class that takes care of displaying and animating In-Game Messages.
     * When your game detects an in-game event, call NotifyEventOccurred() so that you can
     * display any active In-Game Messages that might have been registered for that event.
     * 
     * Messages are drawn using OnGUI. This class does not use any game-specific classes.
     * 
     * Instructions:
     * 
     * 1. In your game's scene, make a GameObject of your choice. 
     *      For convenience, you can name it "ValdeFen".
     * 
     * 2. Add a component to the GameObject: component "Scripts/Valdefen/GameBoost/GameBoostPlugin"
     * 
     * 3. Add a component to the GameObject: component "Scripts/Valdefen/GameBoost/InGameMessageHelper"
     * 
     * 4. Add a component to the GameObject: component "Scripts/Valdefen/GameBoost/GameBoostDebugInputOverride"
     * 
     * 5. In your main Update() code, call: 
     * 
     *      GameBoostPlugin.Instance.Update();
     *      
     * 6. In your in-game code, when you want to let ValdeFen know that the player did something event worthy, call:
     * 
     * MyInGameMessageHelperInstance.NotifyEventOccurred(eventKey);
     */

    public class InGameMessageHelper : MonoBehaviour
    {
        /** This event is triggered when the player accepts (clicks) one of the actions in an in-game message. */
        public event System.Action<string, string> ActionSelected
        {
            // Forwards to a private delegate so internalClick can check for subscribers before
            // passing on the action and data the plugin returned.
            add { ActionSelectedDelegate += value; }
            remove { ActionSelectedDelegate -= value; }
        }

        /** This event is triggered if the player closes (ignores) or fails to accept (click yet) a message */
        public event System.Action MessageClosed
        {
            // MessageClosedDelegate starts null, so InternalClose checks it before invoking.
            add { MessageClosedDelegate += value; }
            remove { MessageClosedDelegate -= value; }
        }

        /** This event is triggered when a message starts to be displayed. */
        public event System.Action MessageDisplayed
        {
            // MessageDisplayedDelegate starts as an empty delegate, so added handlers are appended
            // to it.
            add { MessageDisplayedDelegate += value; }
            remove { MessageDisplayedDelegate -= value; }
        }

        /// <summary>
        /// OnGUI divides the fade timer by this to get alpha, so 0.5 s into a fade-in draws at
        /// alpha 0.5.
        /// </summary>
        private const float messageFadeMaxTimeSeconds = 1f;

        /// <summary>
        /// BeginFadingIn moves NotInUse to LoadingTextures, the last loaded texture moves it to
        /// Loaded, and InternalClose returns it to NotInUse.
        /// </summary>
        private enum EState
        {
            KStateNotInUse = 0,
            KStateLoadingTextures = 1,
            KStateLoaded = 2,
        }

        private EState state;
        /// <summary>
        /// Index of the file being loaded, which is also the number of textures already loaded.
        /// </summary>
        private int textureToLoad;
        /// <summary>
        /// Pending load; null between files so checkLoadingTextures knows to start the next one.
        /// </summary>
        private WWW www;
        private GameBoostPlugin.InGameMessagingMessageImage[] messageImages;
        private Texture2D[] messageTextures;
        private Texture2D messageBackdropTexture;
        /// <summary>
        /// Rises from 0 to messageFadeMaxTimeSeconds while fading in and falls back to 0 while
        /// fading out.
        /// </summary>
        private float messageFadeTimeSeconds;
        private bool messageFadingOut;
        /// <summary>
        /// Stays -1 until chooseImageAndScale runs in OnGUI; checkInput ignores input until then.
        /// </summary>
        private int messageImageIndex = -1;
        /// <summary>
        /// Set in drawImage; checkInput subtracts its origin to turn screen positions into image
        /// coordinates.
        /// </summary>
        private Rect messageRect = new Rect(0f, 0f, 0f, 0f);
        private Rect messageBackdropRect = new Rect(0f, 0f, 0f, 0f);
        /// <summary>
        /// 1 unless no image fits the screen unscaled.
        /// </summary>
        private float messageScale = 1f;

        private System.Action MessageDisplayedDelegate = delegate { };
        private System.Action MessageClosedDelegate;
        private System.Action<string, string> ActionSelectedDelegate;

        /** Returns true while a message is being loaded or displayed. */
        public bool IsShowingMessage()
        {
            return state != EState.KStateNotInUse;
        }

        private void OnEnable()
        {
            // The plugin can close the shown message while this component is enabled; OnDisable
            // removes the handler, which works with a new delegate instance because delegates
            // compare by target and method.
            GameBoostPlugin.Instance.CallbackHandler.InGameMessagingMessageClosingEvent += new GameBoostCallbackHandler.InGameMessagingMessageClosingHandler(CloseMessage);
        }

        private void OnDisable()
        {
            GameBoostPlugin.Instance.CallbackHandler.InGameMessagingMessageClosingEvent -= new GameBoostCallbackHandler.InGameMessagingMessageClosingHandler(CloseMessage);
        }

        /// <summary>
        /// Masking after each shift discards sign extension: 0x80FF0000 gives alpha 128, red 255,
        /// green 0, blue 0. Alpha 0 returns null, which drawBackdrop treats as no backdrop.
        /// </summary>
        private static Texture2D createBackdropTexture(int backdropColorARGB)
        {
            int alpha = (backdropColorARGB >> 24) & 0xFF;
            if (alpha == 0)
                return null;

            int red = (backdropColorARGB >> 16) & 0xFF;
            int green = (backdropColorARGB >> 8) & 0xFF;
            int blue = backdropColorARGB & 0xFF;

            // A 2x2 texture of one colour is stretched over the whole screen; Apply(false, true)
            // uploads it without mipmaps and makes it non-readable.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            Color color = new Color(red / 255f, green / 255f, blue / 255f, alpha / 255f);
            texture.SetPixel(0, 0, color);
            texture.SetPixel(1, 0, color);
            texture.SetPixel(0, 1, color);
            texture.SetPixel(1, 1, color);
            texture.Apply(false, true);
            return texture;
        }

        /** Call when an in-game event occurs; displays a message registered for that event, if any. */
        public void NotifyEventOccurred(string _event)
        {
            // Only one message at a time; events arriving while one is loading or shown are
            // dropped.
            if (state != EState.KStateNotInUse)
                return;

            // Null means no message is registered for this event.
            GameBoostPlugin.InGameMessagingMessageImage[] images = GameBoostPlugin.Instance.InGameMessaging_GetMessageForEvent(_event);
            if (images == null)
                return;

            // An empty array still goes through InternalClose so the plugin is told the message
            // closed.
            if (images.Length == 0)
            {
                Debug.LogError("Expected non-empty array of images");
                InternalClose();
                return;
            }

            messageImages = images;
            // The backdrop colour is taken from the first image only.
            messageBackdropTexture = createBackdropTexture(messageImages[0].backdropColorARGB);
            BeginFadingIn();
        }

        private void BeginFadingIn()
        {
            messageFadeTimeSeconds = 0f;
            messageFadingOut = false;
            // One slot per image, filled in order by checkLoadingTextures.
            messageTextures = new Texture2D[messageImages.Length];
            textureToLoad = 0;
            state = EState.KStateLoadingTextures;

            // Fires when loading starts, before anything is drawn.
            if (MessageDisplayedDelegate != null)
                MessageDisplayedDelegate();
        }

        private void BeginFadingOut()
        {
            // updateMessageFade acts on this only once state is Loaded; if set during loading, the
            // timer is still 0 when loading ends, so the message closes at once.
            messageFadingOut = true;
        }

        /** Fades out and closes the message currently displayed. */
        public void CloseMessage()
        {
            BeginFadingOut();
        }

        private void InternalClose()
        {
            // Makes checkInput ignore input until a new image is chosen.
            messageImageIndex = -1;
            if (messageTextures != null)
                foreach (Texture2D texture in messageTextures)
                    Destroy(texture);
            messageTextures = null;
            Destroy(messageBackdropTexture);
            messageBackdropTexture = null;
            messageImages = null;
            state = EState.KStateNotInUse;

            // The plugin is notified before MessageClosed subscribers run.
            GameBoostPlugin.Instance.InGameMessaging_NotifyMessageClosed();

            if (MessageClosedDelegate != null)
                MessageClosedDelegate();
        }

        /// <summary>
        /// Per frame, loading may switch to Loaded, then the fade advances, then input is read.
        /// </summary>
        private void Update()
        {
            checkLoadingTextures();
            updateMessageFade();
            checkInput();
        }

        private void checkLoadingTextures()
        {
            if (state != EState.KStateLoadingTextures)
                return;

            // Backslashes become forward slashes to form a file URL.
            if (www == null)
                www = new WWW("file://" + messageImages[textureToLoad].filename.Replace("\\", "/"));

            // Polled once per frame, one file at a time.
            if (www.isDone)
            {
                if (www.error != null)
                {
                    Debug.LogError("UnityEngine.WWW reported error: " + www.error);
                    Debug.LogError("Could not load In-Game Messaging image file from disk using UnityEngine.WWW. Possible causes:");
                    Debug.LogError("file:// may not work for Windows EXEs placed on network drives.");
                    Debug.LogError("Also, \"The security sandbox present in web-player builds prevents you from accessing content not hosted");
                    Debug.LogError("the server where the webplayer is hosted.\" - http://docs.unity3d.com/Documentation/ScriptReference/WWW.html");
                    // Clearing www lets a later message start a fresh request; one failed image
                    // cancels the whole message.
                    www = null;
                    InternalClose();
                    return;
                }

                messageTextures[textureToLoad] = www.textureNonReadable;
                www = null;

                // After the last file the message becomes Loaded and its fade-in starts.
                if (++textureToLoad >= messageTextures.Length)
                    state = EState.KStateLoaded;
            }
        }

        private void updateMessageFade()
        {
            if (state != EState.KStateLoaded)
                return;

            if (messageFadingOut)
            {
                // Counts down from wherever the fade-in reached, so closing halfway through a
                // fade-in takes about half a second.
                if (messageFadeTimeSeconds > 0f)
                {
                    messageFadeTimeSeconds -= Time.deltaTime;
                    if (messageFadeTimeSeconds < 0f)
                        messageFadeTimeSeconds = 0f;
                }

                // The clamp above lets this exact comparison with zero become true.
                if (messageFadeTimeSeconds == 0f)
                {
                    InternalClose();
                    return;
                }
            }
            else if (messageFadeTimeSeconds < messageFadeMaxTimeSeconds)
            {
                messageFadeTimeSeconds += Time.deltaTime;
                if (messageFadeTimeSeconds > messageFadeMaxTimeSeconds)
                    messageFadeTimeSeconds = messageFadeMaxTimeSeconds;
            }
        }

        private void internalClick(int imageIndex, int x, int y)
        {
            // Coordinates are in the chosen image's unscaled pixels; positions outside the image
            // are passed on as they are.
            GameBoostPlugin.InGameMessagingClickResult result = GameBoostPlugin.Instance.InGameMessaging_NotifyImageClicked(imageIndex, x, y);
            if (result.resultCode == (int)GameBoostPlugin.ResultCode.Success && ActionSelectedDelegate != null)
                ActionSelectedDelegate(result.action, result.data);
        }

        private void checkInput()
        {
            // Clicks are ignored while loading or fading out.
            if (state != EState.KStateLoaded || messageFadingOut)
                return;

            if (messageImageIndex >= 0)
            {
                // Each touch that ended this frame counts as one click.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.touches[i].phase != TouchPhase.Ended)
                        continue;

                    Vector2 position = Input.touches[i].position;
                    // Touch y counts up from the screen bottom; Screen.height - 1 - y flips it to
                    // GUI's top-down space before the rect origin is removed and the scale undone.
                    // With scale 0.5 and rect x 100, a touch at x 300 gives image x 400.
                    internalClick(messageImageIndex,
                        (int)((position.x - messageRect.x) / messageScale),
                        (int)((Screen.height - 1 - position.y - messageRect.y) / messageScale));
                }

                // A lifted touch also reads as the mouse button going up; it was clicked above.
                if (Input.touchCount == 0 && Input.GetMouseButtonUp(0))
                {
                    internalClick(messageImageIndex,
                        (int)((Input.mousePosition.x - messageRect.x) / messageScale),
                        (int)((Screen.height - 1 - Input.mousePosition.y - messageRect.y) / messageScale));
                }
            }
        }

        private void OnGUI()
        {
            if (state != EState.KStateLoaded)
                return;

            // Chosen on every OnGUI pass, so a change of screen size can pick another image.
            chooseImageAndScale();

            // The same fade alpha tints both backdrop and image.
            GUI.color = new Color(1f, 1f, 1f, messageFadeTimeSeconds / messageFadeMaxTimeSeconds);
            GUI.depth = -1000;
            // The backdrop is drawn first so the image appears over it.
            drawBackdrop();
            GUI.depth = -1100;
            drawImage();
        }

        private void chooseImageAndScale()
        {
            // bestArea starts at 0, so any image with positive area can win.
            int bestIndex = -1;
            int bestArea = 0;
            float bestScale = 1f;

            // Prefer the largest image that fits the screen unscaled
            for (int i = 0; i < messageImages.Length; i++)
            {
                // On 1280x720 with images 1024x576 and 1920x1080, only the first fits, so it wins
                // at scale 1.
                if (messageImages[i].width <= Screen.width && messageImages[i].height <= Screen.height)
                {
                    int area = messageImages[i].width * messageImages[i].height;
                    if (bestArea < area)
                    {
                        bestIndex = i;
                        bestArea = area;
                    }
                }
            }

            // Otherwise take the image that is largest once scaled down to fit
            if (bestIndex == -1)
            {
                for (int i = 0; i < messageImages.Length; i++)
                {
                    // Taking the smaller ratio makes the image fit both dimensions: 1920x1080 on
                    // 800x600 gives about 0.4167, drawn about 800x450.
                    float scale = System.Math.Min((float)Screen.width / messageImages[i].width, (float)Screen.height / messageImages[i].height);
                    int area = (int)(scale * messageImages[i].width) * (int)(scale * messageImages[i].height);
                    if (bestArea < area)
                    {
                        bestIndex = i;
                        bestArea = area;
                        bestScale = scale;
                    }
                }
            }

            messageImageIndex = bestIndex;
            messageScale = bestScale;
        }

        private void drawImage()
        {
            int width = (int)(messageScale * messageImages[messageImageIndex].width);
            int height = (int)(messageScale * messageImages[messageImageIndex].height);
            // Centres the image; integer division can leave one pixel more on one side.
            messageRect.Set((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
            GUI.DrawTexture(messageRect, messageTextures[messageImageIndex]);
        }

        private void drawBackdrop()
        {
            if (messageBackdropTexture != null)
            {
                // The backdrop always covers the whole screen.
                messageBackdropRect.Set(0f, 0f, Screen.width, Screen.height);
                GUI.DrawTexture(messageBackdropRect, messageBackdropTexture);
            }
        }
    }
}
