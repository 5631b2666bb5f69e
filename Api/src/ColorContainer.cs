/*
 * A component that gives tweens one property path to a tk2d text mesh or sprite: the whole color,
 * or one channel at a time. Getters read only this object's own component, preferring a text mesh
 * over a sprite, and fall back to white. Setters write that component, then, when ChangeChildren
 * is set, every text mesh and sprite found by GetComponentsInChildren. FloatingObject and
 * MessageDisplay tween Alpha through GoKit by its string name, so renaming it breaks them.
 */
using UnityEngine;

public class ColorContainer : MonoBehaviour {

/// <summary>
/// GetComponentsInChildren also returns this object's own components, so those are written a second
/// time with the same value.
/// </summary>
public bool ChangeChildren = true;

	/// <summary>
	/// Replaces the full color, alpha included, on every target, so distinct child tints are lost.
	/// </summary>
	public Color color 
	{
		set
		{
			tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
			if( textMesh != null )
			{
				textMesh.color = value;
			}
			else
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				if( sprite != null )
				{
					sprite.color = value;
				}
			}
			
			if (ChangeChildren) {
				tk2dTextMesh[] textMeshes = GetComponentsInChildren<tk2dTextMesh>();
				foreach( tk2dTextMesh tm in textMeshes ) 
				{
					tm.color = value;
				}
				
				tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
				foreach( tk2dSprite s in sprites ) 
				{
					s.color = value;
				}
			}
		}
		
		get 
		{
			tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
			if( textMesh != null )
			{
				return textMesh.color;
			}
			
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			if( sprite != null )
			{
				return sprite.color;
			}
			
			// White means the channel getters return 1 when neither component exists.
			return Color.white;
		}
	}
	
	/// <summary>
	/// Replaces only red on each target and keeps that target's other channels. Example: a child at
	/// (0.2, 0.5, 1, 1) with Red = 0.8 becomes (0.8, 0.5, 1, 1).
	/// </summary>
	public float Red 
	{
		set
		{
			tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
			if( textMesh != null )
			{
				textMesh.color = GetR( textMesh.color, value );
			}
			else
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				if( sprite != null ) 
				{
					sprite.color = GetR( sprite.color, value );
				}
			}
			
			if (ChangeChildren) {
				tk2dTextMesh[] textMeshes = GetComponentsInChildren<tk2dTextMesh>();
				foreach( tk2dTextMesh tm in textMeshes ) 
				{
					tm.color = GetR( tm.color, value );
				}
				
				tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
				foreach( tk2dSprite s in sprites ) 
				{
					s.color = GetR( s.color, value );
				}
			}
		}
		
		get 
		{
			// Goes through color, so it reads this object's own component only, never a child's.
			return this.color.r;
		}
	}
	
	/// <summary>
	/// Returns a copy of c with only red replaced; GetG, GetB and GetA do the same for their
	/// channels.
	/// </summary>
	private Color GetR(Color c, float val)
	{
		return new Color(val, c.g, c.b, c.a);
	}
	
	public float Green 
	{
		set
		{
			tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
			if( textMesh != null )
			{
				textMesh.color = GetG( textMesh.color, value );
			}
			else
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				if( sprite != null ) 
				{
					sprite.color = GetG( sprite.color, value );
				}
			}
			
			if (ChangeChildren) {
				tk2dTextMesh[] textMeshes = GetComponentsInChildren<tk2dTextMesh>();
				foreach( tk2dTextMesh tm in textMeshes ) 
				{
					tm.color = GetG( tm.color, value );
				}
				
				tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
				foreach( tk2dSprite s in sprites ) 
				{
					s.color = GetG( s.color, value );
				}
			}
		}
		
		get 
		{
			return this.color.g;
		}
	}
	
	private Color GetG(Color c, float val)
	{
		return new Color(c.r, val, c.b, c.a);
	}
	
	public float Blue 
	{
		set
		{
			tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
			if( textMesh != null )
			{
				textMesh.color = GetB( textMesh.color, value );
			}
			else
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				if( sprite != null ) 
				{
					sprite.color = GetB( sprite.color, value );
				}
			}
			
			if (ChangeChildren) {
				tk2dTextMesh[] textMeshes = GetComponentsInChildren<tk2dTextMesh>();
				foreach( tk2dTextMesh tm in textMeshes ) 
				{
					tm.color = GetB( tm.color, value );
				}
				
				tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
				foreach( tk2dSprite s in sprites ) 
				{
					s.color = GetB( s.color, value );
				}
			}
		}
		
		get 
		{
			return this.color.b;
		}
	}
	
	private Color GetB(Color c, float val)
	{
		return new Color(c.r, c.g, val, c.a);
	}

	/// <summary>
	/// Alpha is the channel tweened by name ("Alpha") elsewhere. A fade reaches children only while
	/// ChangeChildren is true.
	/// </summary>
	public float Alpha 
	{
		set
		{
			tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
			if( textMesh != null )
			{
				textMesh.color = GetA( textMesh.color, value );
			}
			else
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				if( sprite != null ) 
				{
					sprite.color = GetA( sprite.color, value );
				}
			}
			
			if (ChangeChildren) {
				tk2dTextMesh[] textMeshes = GetComponentsInChildren<tk2dTextMesh>();
				foreach( tk2dTextMesh tm in textMeshes ) 
				{
					tm.color = GetA( tm.color, value );
				}
				
				tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
				foreach( tk2dSprite s in sprites ) 
				{
					s.color = GetA( s.color, value );
				}
			}
		}
		
		get 
		{
			return this.color.a;
		}
	}
	
	private Color GetA(Color c, float val) 
	{
		return new Color (c.r, c.g, c.b, val);
	}
}
