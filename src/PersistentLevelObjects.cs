/*
 * Ensures that one level-complete menu, pause menu, audio manager and dialog manager exist across
 * scenes, creating each from its prefab the first time and keeping it with DontDestroyOnLoad. The
 * static references survive scene loads, so copies of this component in later scenes reuse them.
 * Unity's null check treats a destroyed object as missing, so such an object is recreated.
 */
using UnityEngine;

public class PersistentLevelObjects : MonoBehaviour
{
    [SerializeField]
    private GameObject levelCompleteMenuPrefab;

	[SerializeField]
	private GameObject pauseMenuPrefab;

	[SerializeField]
	private GameObject AudioManagerPrefab;

	[SerializeField]
	private GameObject dialogManagerPrefab;

    public static LevelCompleteMenu levelCompleteMenu; // Local reference (will be instantiated)

	public static PauseMenu pauseMenu;

	public static AudioManager audioManager ;

	public static DialogManager dialogManager;

    private void Start()
    {
        if (!levelCompleteMenu)
        {
            GameObject gameObject = Instantiate(levelCompleteMenuPrefab);
            DontDestroyOnLoad(gameObject);
            levelCompleteMenu = gameObject.GetComponent<LevelCompleteMenu>();
        }
        // The menu's scale is matched to this object on every Start.
        levelCompleteMenu.transform.localScale = transform.localScale;

        if (!pauseMenu)
        {
            GameObject gameObject = Instantiate(pauseMenuPrefab);
            DontDestroyOnLoad(gameObject);
            pauseMenu = gameObject.GetComponent<PauseMenu>();
        }

		if (!pauseMenu.gameObject.activeSelf)
		{
			pauseMenu.gameObject.SetActive (true);
		}
		// Resets the shared paused flag each time a scene with this component starts.
		PauseMenu.setPaused(false);
		
		if (!audioManager)
		{
			GameObject gameObject = Instantiate (AudioManagerPrefab);
			DontDestroyOnLoad (gameObject);
			audioManager = gameObject.GetComponent<AudioManager> ();
		}

		if (!dialogManager)
		{
			GameObject gameObject = Instantiate (dialogManagerPrefab);
			DontDestroyOnLoad (gameObject);
			dialogManager = gameObject.GetComponent<DialogManager> ();
		}
    }
}
