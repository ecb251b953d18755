/*
 * Holds the inspector's list of level sections and resolves which section is in use. Awake builds
 * a name lookup that the other methods and other scripts read. A section set by name takes
 * priority; otherwise the section whose inclusive build-index range holds the active scene is used
 * and remembered as the selection.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class EpisodeInfo : MonoBehaviour {
	
	public List<Section> sectionsConfiguration;
	public Dictionary<string, Section>  sections;
	private string selectedSectionName;

	public int currentLevel = -1;

	void Awake () {
		sections = new Dictionary<string, Section>();
		// Dictionary.Add throws on a duplicate section name, so each configured name must be
		// unique.
		foreach(Section section in sectionsConfiguration)
			sections.Add(section.name, section);
	}

	public Section getSelectedSection () {
		if(selectedSectionName != null)
			return sections[selectedSectionName];

		Section section = getSectionFromBuildIndex();
		selectedSectionName = section.name;
		return section;
	}

	public void setSelectedSection (string name) {
		selectedSectionName = name;
	}

	public Section getCurrentSection () {
		return getSectionFromBuildIndex(SceneManager.GetActiveScene().buildIndex);
	}

	public Section getSectionFromBuildIndex (int sceneIndex = -1) {
		if(sceneIndex == -1)
			sceneIndex =SceneManager.GetActiveScene().buildIndex;

		foreach(Section section in sectionsConfiguration)
			if(sceneIndex >= section.firstLvlIndex && sceneIndex <= section.lastLvlIndex)
				return section;

		// When no range matches, the first configured section is returned; an empty list makes
		// this index throw.
		return sectionsConfiguration[0];
	}
}
