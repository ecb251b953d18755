/*
 * Builds a paged grid of level buttons for the selected section, sixteen per page, then scrolls to
 * the page holding the last completed level. Start hides the page and button templates, and
 * renderLevels fills pages by cloning them under this transform. A coroutine then waits briefly
 * before it sets the page arrows and tells the parent HorizontalScrollSnap to go to that page.
 * lastCompletedLevel is written by renderLevels and may be overwritten by waitAndChange; pageCount
 * is counted in renderLevels and read by pageChanged.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

public class LevelMenu : MonoBehaviour
{
	public UnityEngine.UI.Button buttonTemplate;
	public GameObject pageTemplate;
	public Sprite goldenSprite;
	public Button nextPageButton, prevPageButton;
	private int pageCount = 0;
	private int lastCompletedLevel = 0;

	void Start()
    {
		pageTemplate.SetActive (false);
		// Detaching the template leaves this container's children as only the cloned pages.
		pageTemplate.transform.parent = null;

		buttonTemplate.gameObject.SetActive (false);
		foreach (Transform child in buttonTemplate.transform) 
		{
			child.gameObject.SetActive (false);
		}
			
		// Arrows stay disabled until the coroutine enables them after its wait.
		prevPageButton.enabled = false;
		nextPageButton.enabled = false;

		this.renderLevels ();
		ScrollToCurrentPage ();
    }

	public void ScrollToCurrentPage()
	{
		StartCoroutine (waitAndChange());
	}

	IEnumerator waitAndChange()
	{
		int page = 0;
		if (PlayController.episodeInfo.currentLevel > 0) {
			// Converts to a section-relative index, e.g. currentLevel 37 with firstLvlIndex 20
			// gives 17, so page 17 / 16 = 1. When currentLevel is 0 the value found by
			// renderLevels is kept.
			lastCompletedLevel = PlayController.episodeInfo.currentLevel - PlayController.episodeInfo.getSelectedSection().firstLvlIndex;
		}
		page = lastCompletedLevel / 16;

		yield return new WaitForSeconds (0.1f);
		pageChanged(page);
		prevPageButton.enabled = true;
		nextPageButton.enabled = true;
		HorizontalScrollSnap scrollPanel = this.GetComponentInParent<HorizontalScrollSnap>();
		scrollPanel.GoToScreen (page);
		yield return null;
	}

	private void renderLevels()
	{
		SerializableDictionary<sbyte, SerializableDictionary<string, object>> levelData = PlayerData.loadLevelData ();
		Section currentSection = PlayController.episodeInfo.getSelectedSection ();

		// The range is inclusive: first 20 and last 35 gives 16 levels, which is one page.
		int numberOfLevels = currentSection.lastLvlIndex + 1 - currentSection.firstLvlIndex;

		bool needsToBeCompletedLevel = false;
		GameObject page = null;

		for (int i = 0; i != numberOfLevels; i++)
		{
			// Opens a new page every 16 buttons, so i = 16 starts the second page.
			if (i % 16 == 0) // page
			{
				page = Instantiate (pageTemplate);
				page.SetActive (true);
				page.transform.SetParent (this.transform);
				page.transform.localScale = new Vector3 (1, 1, 1);
				this.pageCount++;
			}
			// instantiate the button
			Button buttonInstance = Instantiate (buttonTemplate);
			buttonInstance.gameObject.transform.SetParent (page.transform);
			RectTransform rectTransform = buttonInstance.gameObject.GetComponent<RectTransform> ();
			rectTransform.localScale = new Vector3 (1, 1, 1);

			int lvlIndex = currentSection.firstLvlIndex + i;
			buttonInstance.gameObject.SetActive (true);

			//locking logic
			bool completed = levelData.ContainsKey ((sbyte)lvlIndex) && levelData [(sbyte)lvlIndex].ContainsKey ("completed");

			// A level is unlocked if it is the first level, a completed level, or the one right
			// after a completed level; needsToBeCompletedLevel carries whether the previous level
			// was completed. With levels 0 and 1 completed, levels 0–2 are open and 3 is locked.
			if (completed || needsToBeCompletedLevel || i == 0)
			{
				buttonInstance.transform.FindChild ("LevelNumber").gameObject.SetActive (true);
				// get the text and set the text accordingly
				UnityEngine.UI.Text buttonText = buttonInstance.gameObject.GetComponentInChildren<UnityEngine.UI.Text> ();
				buttonText.text = string.Empty + (i + 1);
				if (completed) 
				{
					UnityEngine.UI.Image buttonImage = buttonInstance.gameObject.GetComponent<UnityEngine.UI.Image>();
					buttonImage.sprite = goldenSprite;
					// The loop runs in ascending order, so this ends as the highest completed
					// index in the section.
					lastCompletedLevel = i;
				}
				needsToBeCompletedLevel = completed;
			}
			else
			{
				buttonInstance.interactable = false;
				buttonInstance.transform.FindChild ("Lock").gameObject.SetActive (true);
				needsToBeCompletedLevel = false;
			}

			// The name is the section-relative index, while the listener gets the absolute
			// lvlIndex. That variable is declared inside the loop, so each closure keeps its own
			// value.
			buttonInstance.gameObject.name = string.Empty + i;
			// register buttons to handle clicks
			buttonInstance.onClick.AddListener (() => clickHandler(lvlIndex));
		}
	}

    private void clickHandler(int sceneIndex)
    {
        var changeScene = FindObjectOfType<ChangeScene>();
        changeScene.ChangeToScene(sceneIndex);
    }

	public void pageChanged(int pageIndex)
	{
		prevPageButton.interactable = pageIndex > 0;
		// With pageCount 2 and pageIndex 1, next is disabled and prev is enabled.
		nextPageButton.interactable = pageIndex + 1 < pageCount;
	}
}
