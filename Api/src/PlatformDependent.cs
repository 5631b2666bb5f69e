/*
 * On enable, keeps the object active only if an entry in ActivePlatforms matches a flag set here
 * and no entry in DeActivePlatforms does. An object left inactive is also destroyed when bDestroy
 * is set.
 */
using UnityEngine;

public class PlatformDependent : MonoBehaviour
{
	public enum EPlatform
	{
		GameCircle,
		GooglePlay,
		Android,
		iOS,


	}
	public EPlatform[] ActivePlatforms;
	public EPlatform[] DeActivePlatforms;
	
	public bool bDestroy;
	
	void OnEnable()
	{
		// These flags are fixed, so only GooglePlay entries ever match.
		bool bGameCircle = false;
		bool bGooglePlay = true;
		bool bAndroid = false;
		bool bIOS = false;


		bool bActive = false;

		foreach(EPlatform plat in ActivePlatforms)
		{
			if((plat==EPlatform.GameCircle && bGameCircle) || plat==EPlatform.GooglePlay && bGooglePlay || (plat==EPlatform.Android && bAndroid) || (plat==EPlatform.iOS && bIOS))
			{
				bActive = true;
				break;
			}
		}

		// The deactivate list is checked second, so a match here overrides a match above.
		foreach(EPlatform plat in DeActivePlatforms)
		{
			if((plat==EPlatform.GameCircle && bGameCircle) || plat==EPlatform.GooglePlay && bGooglePlay || (plat==EPlatform.Android && bAndroid) || (plat==EPlatform.iOS && bIOS))
			{
				bActive = false;
				break;
			}
		}


		gameObject.SetActive(bActive);
		if(bDestroy && !bActive)
			Destroy(gameObject);
	}
					
}
