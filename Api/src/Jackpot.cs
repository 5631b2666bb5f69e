using UnityEngine;

public class Jackpot : MonoBehaviour {
	
	private static Jackpot instance = null;
	public static Jackpot Instance
	{
		get { return instance; }
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public void PlayJackpot()
	{
		GameObject go = transform.gameObject;
		go.SetActive(true);
	}
	
	public void StopJackpot()
	{
		GameObject go = transform.gameObject;
		go.SetActive(false);
	}
}
