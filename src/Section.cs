/*
 * Describes one serializable range of level scenes in an episode, with its music and a name
 * builder for the active level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Section {
    public string name;
    public int firstLvlIndex;
    public int lastLvlIndex;
    public int episodeNumber;
    public AudioClip music;
    public int lvlIndexToPassToOpen = -1;

    public string getCurrentLevelName() {
        // Episode 2 with firstLvlIndex 10 and active build index 12 gives "2-3".
        return episodeNumber + "-" + (SceneManager.GetActiveScene().buildIndex - firstLvlIndex + 1);
    }
}
