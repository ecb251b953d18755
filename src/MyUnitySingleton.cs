/*
 * Keeps one instance across scene loads: a later copy destroys its GameObject in Awake, and
 * GetInstance returns the first instance, or null before any Awake.
 */
using UnityEngine;

public class MyUnitySingleton: MonoBehaviour
{
	private static MyUnitySingleton instance;
	public static MyUnitySingleton GetInstance()
	{
		return instance;
	}
	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		
		DontDestroyOnLoad(gameObject);	
	}
}
