/*
 * Sets up one episode button from saved progress. The episode is locked when its unlocking level
 * has no saved entry or is not marked completed. Both cases raise KeyNotFoundException, and the
 * catch block disables and dims the button. Otherwise the completed levels in the section's range
 * are counted. OnClick stores the section name in the shared EpisodeInfo and loads the level
 * selector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeSelector : MonoBehaviour
{
    public string episodeName;

    private Section section;

	// Use this for initialization
	void Start ()
    {
        SerializableDictionary<sbyte, SerializableDictionary<string, object>> playerLevelData = PlayerData.loadLevelData();

        GameObject progressBar  = transform.FindChild("ProgressBar").gameObject;
        GameObject progressPercent  = transform.FindChild("ProgressPercent").gameObject;
        GameObject cagedCount  = transform.FindChild("CagedCount").gameObject;

        Text percentText = progressPercent.GetComponent<Text>();
        Text cagedCountText = cagedCount.GetComponent<Text>();
        RectTransform progressRect = progressBar.GetComponent<RectTransform>();
        // This is read before sizeDelta changes below, so the bar's authored width acts as the
        // full 100% width.
        Rect maxRect = progressRect.rect;

        EpisodeInfo episodeInfo = PlayController.episodeInfo;

		section = episodeInfo.sections[episodeName];

        int idxToBeat = section.lvlIndexToPassToOpen;

        // The range is inclusive: first 5 and last 14 give 10 levels.
        int totalLvlsInEpisode = section.lastLvlIndex + 1  -  section.firstLvlIndex;
        int beatedInEpisode = 0;

        try
        {
            if(idxToBeat != -1) {		//sometimes we won't need to beat one level to unlock episode X
                // A level with no saved entry makes this indexer throw, which leads to the same
                // locked branch as the explicit throw. The count loop is then skipped, so a locked
                // episode shows 0.
                SerializableDictionary<string, object> levelData = playerLevelData[(sbyte)idxToBeat];
                if(!levelData.ContainsKey("completed") || !((bool)levelData["completed"]))
                    throw new KeyNotFoundException();
            }

            for (int lvlIdx = section.firstLvlIndex; lvlIdx <= section.lastLvlIndex; lvlIdx++)
                if (playerLevelData.ContainsKey((sbyte)lvlIdx))
                {
                    SerializableDictionary<string, object> levelData = playerLevelData[(sbyte)lvlIdx];
                    if(levelData.ContainsKey("completed") && ((bool)levelData["completed"]))
                        beatedInEpisode++;
                }
        }
        catch (KeyNotFoundException)
        {
            Button thisEpisodeSelector = GetComponent<Button>();
            thisEpisodeSelector.interactable = false;
            thisEpisodeSelector.transition = Selectable.Transition.None;
            Destroy(GetComponent<Animator>());

            Color semitransparent = new Color(1, 1, 1, 0.7f);
            Image[] images = GetComponentsInChildren<Image>();

            foreach (Image currentImage in images)
                currentImage.color = semitransparent;

            percentText.color = semitransparent;
            cagedCountText.color = semitransparent;
        }

        // Integer division rounds down: 2 of 3 levels shows 66%.
        percentText.text = (100 * beatedInEpisode / totalLvlsInEpisode) + "%";
        cagedCountText.text = (beatedInEpisode+"/"+totalLvlsInEpisode);

        // Float division here, so 3 of 10 levels on a 200-wide bar gives width 60.
        float newWidth = ((float)beatedInEpisode/totalLvlsInEpisode)*maxRect.width;

        progressRect.sizeDelta = new Vector2(newWidth, maxRect.height);
    }

    public void OnClick()
    {
		// This relies on Start having already set section.
		PlayController.episodeInfo.setSelectedSection (section.name);
		FindObjectOfType<ChangeScene>().ChangeToScene(Constants.SCENE_LEVEL_SELECTOR);
    }
}
