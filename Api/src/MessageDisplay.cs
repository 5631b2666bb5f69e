/*
 * Scene singleton that stacks messages under its transform: the newest at the top, older ones
 * pushed down with falling alpha and scale. _addMessage reparents and appends the message, then
 * tweens every message to its new slot. Each finished move sets bDirty, and Update then recycles
 * the oldest messages beyond NumVisibleMessages to ObjectPool. The static AddMessage overloads
 * silently do nothing until Awake has set Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class MessageDisplay : MonoBehaviour {
	
	public static MessageDisplay Instance;
	
	public TextContainer defaultMessagePrefab;
	/// <summary>
	/// Also the divisor for the alpha and scale steps.
	/// </summary>
	public int NumVisibleMessages = 3;
	public float MoveTime = 0.5f;
	public float MinAlpha;
	public float MinScale = 0.5f;
	
	bool bDirty = false;
	
	List<GameObject> Messages = new List<GameObject>();
    
	void Awake() {
		Instance = this;
		ObjectPool.CreatePool<TextContainer>( defaultMessagePrefab, 3 );
	}
	
	public static void AddMessage(GameObject message)
	{
		if (Instance == null)
			return;

		Instance._addMessage (message);
	}
	
	public static void AddMessage(string message)
	{
		if (Instance == null || Instance.defaultMessagePrefab == null)
			return;
		
		// A text message borrows a pooled TextContainer from the prefab pool made in Awake.
		TextContainer tc = ObjectPool.Spawn<TextContainer>(Instance.defaultMessagePrefab);
		tc.SetText (message);
		Instance._addMessage( tc.gameObject );
	}

	void Update()
	{
		if( bDirty )
		{
			// New messages are appended, so the oldest sit at the front. Excess messages are
			// recycled only after a move tween finishes, so they stay visible during the move.
			while( Messages.Count > NumVisibleMessages )
			{
				GameObject go = Messages.PopFront();
				// NOTE: A problem... the object owner could recycle this... and the fact that we keep moving it around!!
				ObjectPool.Recycle( go );
			}
		
			bDirty = false;
		}
	}
	
	void _addMessage(GameObject message)
	{
		message.SetParent( this.transform );
		// offset the new message so that its top is at the corner of the screen
		// GetContentBounds returns the Y-diff over whole bounds, so we need to use Extents.y, not size.y 
		message.transform.SetLocalPosition2D(new Vector3(0, message.transform.GetContentBounds().extents.y, 0));

		Messages.Add( message );
		
		// to start, we don't need to move, just set the alpha/scale of all the messages
		float toPos = 0f;
		
		float toAlpha = 1f;
		// Example: MinAlpha 0 with 3 visible gives a step of 1/3, so alphas are 1, 0.67, 0.33,
		// then 0 for a fourth message. MinScale 0.5 gives scales of 1, 0.83, 0.67 and 0.5.
		float deltaAlpha = (1f - MinAlpha) / NumVisibleMessages;
		
		float toScale = 1f;
		float deltaScale = (1f - MinScale) / NumVisibleMessages;
		
		// Walks from newest to oldest, stacking each message's height downward. Example: heights 2
		// then 1 give centers at -1 and -2.5.
		for( int i=Messages.Count-1; i>= 0; i-- ) 
		{
			GameObject go = Messages[i]; 
			var goBounds = go.transform.GetContentBounds();
			// NOTE: this extents stuff is only needed at the beginning when we have irregularly sized messages
			
			// Need to Provide additional Y - Extents.y so we place the object so that its TOP is at our position, and 
			// we know the bottom will go down at least Y - that is; Its bottom with go from Y - Extents.Y to Y - Extents.Y - Y
			float destY = toPos - goBounds.extents.y; 
			toPos -= goBounds.size.y;

			Go.to(go.transform, MoveTime
				, new GoTweenConfig().localPosition(new Vector3(0, destY, 0), false)
				.setEaseType( GoEaseType.QuadInOut ).onComplete( (t) => { bDirty = true; }));

			ColorContainer cc = go.GetComponent<ColorContainer>();
			if( cc != null ) // like NGUI...
			{
				
				Go.to(cc, MoveTime
				      , new GoTweenConfig().floatProp("Alpha", toAlpha, false)
				      .setEaseType( GoEaseType.QuadInOut ) );
				
			}
			toAlpha -= deltaAlpha;
			
			// A uniform scale tween, absolute as well.
			Go.to (go.transform, MoveTime,
				new GoTweenConfig().scale( toScale, false )
					.setEaseType( GoEaseType.QuadInOut ) );
			toScale -= deltaScale;
		}
	}
}
