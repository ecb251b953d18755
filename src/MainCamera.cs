using UnityEngine;

// Makes sure that there is only one main camera in the scenes.
[ExecuteInEditMode]
[SelectionBase]
public class MainCamera : MonoBehaviour
{
	[SerializeField]
	private GameObject MainCameraPrefab;
	/// <summary>
	/// Static so every scene shares one camera.
	/// </summary>
	private static GameObject mainCamera; // Local reference (will be instantiated)
	
	private void Start()
	{
		addCamera ();
	}
		
	public void addCamera()
	{
		if (!mainCamera)
		{
			mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
			if (!mainCamera) 
			{
				mainCamera = Instantiate(MainCameraPrefab);
			}
		}
			

		// In play mode the camera survives scene loads.
		if(Application.isPlaying)
		{
			DontDestroyOnLoad(mainCamera);
		}		
		else if (mainCamera.name == "Main Camera(Clone)")
		{
			// if the current element was instantiated.
			mainCamera.hideFlags = HideFlags.DontSave; // Don't save to scene.
		}
		else
		{
			Debug.LogWarning(">>> REMOVE MAIN CAMERA FROM SCENE AFTER YOU FINISHED WITH YOUR CHANGES! <<<");
		}  
	}
		
	void OnDisable ()
	{
		// A camera named exactly Main Camera belongs to the scene and is kept.
		if(!Application.isPlaying && (!mainCamera || mainCamera.name != "Main Camera"))
		{
			// Destroy the prefab instance so there are no instances left when you want to save or export your project.
			DestroyImmediate(mainCamera);
		}
	}
}
