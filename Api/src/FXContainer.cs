/*
 * Records each particle system's starting size and speed once and multiplies them by UniformScale.
 * Resizing an effect this way never compounds across changes. When AutoDestructTime is positive,
 * Start schedules the effect's own destruction.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class FXContainer : MonoBehaviour {
	
	/// <summary>
	/// Values &lt;= 0, such as the default -1, disable the timed destruction.
	/// </summary>
	public float AutoDestructTime = -1;
	
	private float _uniformScale = 1f;
	public float UniformScale { 
		get { return _uniformScale; } 
		set { _uniformScale = value; UpdateSystems();}
	}
	
	private class PSysStartState
	{
		public ParticleSystem sys;
		public float startingSize;
		public float startingSpeed;
		
		public PSysStartState( ParticleSystem theSys) 
		{
			sys = theSys;
			startingSize = theSys.startSize;
			startingSpeed = theSys.startSpeed;
		}
	}
	
	/// <summary>
	/// The originals are kept so scaling does not compound: setting 2 and then 0.5 yields 0.5 times
	/// the original, not 1.
	/// </summary>
	private List<PSysStartState> psysStartStates = new List<PSysStartState>();
	
	// Use this for initialization
	void Start () {
		if( psysStartStates.Empty() )
			InitSystems();
		UpdateSystems();
		
		if( AutoDestructTime > 0 )
		{
			Invoke ("DestroyMe", AutoDestructTime);
		}
	}
	
	// uses GameObject.Destroy, so beware...
	void DestroyMe()
	{
		gameObject.SetActive(false); // hide the object right off to save renders
		Destroy(this.gameObject);
	}
	
	void InitSystems()
	{
		ParticleSystem system = GetComponent<ParticleSystem>();
		if( system != null )
		{
			psysStartStates.Add(new PSysStartState(system));
		}
		
		// This also returns the root's own system, so it gets a second entry holding the same
		// values.
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
		foreach( ParticleSystem sys in systems )
		{
			psysStartStates.Add(new PSysStartState(sys));
		}
	}
	
	void UpdateSystems()
	{
		// Starting values are captured on demand when no states are held yet.
		if( psysStartStates.Empty() )
			InitSystems();
		
		foreach( PSysStartState psys in psysStartStates )
		{
			psys.sys.startSize = psys.startingSize * _uniformScale;
			psys.sys.startSpeed = psys.startingSpeed * _uniformScale;
		}
	}
	
}
