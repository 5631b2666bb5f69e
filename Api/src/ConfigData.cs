/*
 * Holds one lazily created, process-wide StructuredData instance, which SetData fills from a JSON
 * string through Deserialize. The constructor is private, so Instance is the only way to reach it.
 */
using UnityEngine;
using Utils;

public class ConfigData : StructuredData
{
    private static ConfigData sInstance = null;
    private ConfigData()
    {
        sInstance = this;
        Initialize();
    }
    
    public static ConfigData Instance 
    { 
        get 
        {
            if (sInstance == null)
            {
                sInstance = new ConfigData();
            }
            return sInstance; 
        }
    }

	public static void SetData(string json)
	{
		Instance.Deserialize(json);
	}
    
    private void Initialize()
    {
    }

}
