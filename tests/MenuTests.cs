/*
 * Checks the menus: fades, scene changes and Escape, episode progress and locking, and the paged
 * level selector. Level scenes start at index 4, so saved level keys 4 to 20 are episode 1's 17
 * levels, and 20 is its last.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class MenuTests : GameTest {
    [Fact]
    public void MenusFadeInAndOutBeforeLoadingAndEscapeGoesBack() {
        Start();
        Run("frames 1");
        Assert.True(GUI.color.a > 0.9f);
        Run("frames 22");
        Assert.True(GUI.color.a > 0);
        Run("frames 1");
        Assert.Equal(0, GUI.color.a, 3);
        Assert.Equal("Catch the buddies!", Get<Text>("Title").text);
        Assert.Contains("sound Episode 1 music", Output);
        Run("click Play", "frames 7");
        Assert.Equal(1, Scene);
        Run("frames 5");
        Assert.Equal(2, Scene);
        Run("key Escape", "frames 20");
        Assert.Equal(1, Scene);
        Run("key Escape");
        Assert.Contains("quit", Output);
    }

    [Fact]
    public void TheStartSkipsABadFlagValueAndTapsInAMenuDoNothing() {
        Start("--lang", "Klingon");
        Run("frames 2", "tap -3 -3", "tap -3 -3", "key Space");
        Assert.Contains("bad flag: --lang Klingon", Output);
        Assert.Equal("Catch the buddies!", Get<Text>("Title").text);
        Assert.DoesNotContain("Exception", Output);
    }

    [Fact]
    public void EpisodesShowProgressAndEpisode2WaitsForLevel20() {
        Start("--scene", "2");
        Run("frames 2");
        Assert.Equal("0%", Child("Episode1", "ProgressPercent").GetComponent<Text>().text);
        Assert.Equal("0/17", Child("Episode1", "CagedCount").GetComponent<Text>().text);
        Assert.Equal(0, Child("Episode1", "ProgressBar").GetComponent<RectTransform>().sizeDelta.x);
        GameObject episode2 = Game.Find("Episode2");
        Assert.False(episode2.GetComponent<Button>().interactable);
        Assert.Null(episode2.GetComponent<Animator>());
        Assert.All(episode2.GetComponentsInChildren<Image>(), image => Assert.Equal(0.7f, image.color.a));
        Assert.Equal(0.7f, Child("Episode2", "CagedCount").GetComponent<Text>().color.a);

        Complete(4, 5);
        Start("--scene", "2");
        Run("frames 2");
        Assert.Equal("11%", Child("Episode1", "ProgressPercent").GetComponent<Text>().text);
        Assert.Equal("2/17", Child("Episode1", "CagedCount").GetComponent<Text>().text);
        Assert.Equal(400f * 2 / 17, Child("Episode1", "ProgressBar").GetComponent<RectTransform>().sizeDelta.x, 3);
        Assert.False(Get<Button>("Episode2").interactable);
        Run("click Episode1", "frames 20");
        Assert.Equal(3, Scene);
        Assert.Equal(17, LevelButtons().Length);
    }

    [Fact]
    public void PassingLevel20OpensEpisode2WithItsTwoLevels() {
        Complete(20);
        Start("--scene", "2");
        Run("frames 2", "click Episode2", "frames 30");
        Assert.Equal(3, Scene);
        Assert.Equal(2, LevelButtons().Length);
        Assert.Equal("1", LevelButtons()[0].GetComponentInChildren<Text>().text);
        Assert.False(LevelButtons()[1].interactable);
    }

    /// <summary>
    /// All level buttons on every page of the selector, in child order.
    /// </summary>
    static Button[] LevelButtons() =>
        Get<HorizontalScrollSnap>("LevelMenu").GetComponentsInChildren<Button>();

    [Fact]
    public void LevelSelectorOpensLevelsInTurnOnTwoPages() {
        Complete(4, 5, 6);
        Start("--scene", "3");
        Run("frames 10");
        Transform[] pages = Game.Find("LevelMenu").transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] { 16, 1 }, pages.Select(p => p.GetComponentsInChildren<Button>().Length));
        Button[] buttons = LevelButtons();
        Assert.Equal("4", buttons[3].GetComponentInChildren<Text>().text);
        Assert.Equal("golden level button", buttons[2].GetComponent<Image>().sprite.name);
        Assert.True(buttons[3].interactable);
        Assert.Equal("level button", buttons[3].GetComponent<Image>().sprite.name);
        Assert.False(buttons[4].interactable);
        Assert.True(buttons[4].transform.Find("Lock").gameObject.activeSelf);
        Assert.False(buttons[4].transform.Find("LevelNumber").gameObject.activeSelf);

        Assert.False(Get<Button>("PreviousPage").interactable);
        Assert.True(Get<Button>("NextPage").interactable);
        Run("click NextPage");
        Assert.True(Get<Button>("PreviousPage").interactable);
        Assert.False(Get<Button>("NextPage").interactable);
        Run("click 4", "click 3", "frames 20");
        Assert.Contains("cannot click 4", Output);
        Assert.Equal(7, Scene);
    }

    [Fact]
    public void LevelSelectorOpensOnThePageOfTheLastCompletedLevel() {
        Complete(20);
        Start("--scene", "3");
        Run("frames 10");
        Assert.Equal(1, Get<HorizontalScrollSnap>("LevelMenu").CurrentPage);
        Assert.False(Get<Button>("NextPage").interactable);
        Assert.Equal("17", Game.Find("16").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void BackFromALevelTheSelectorHasNoPauseMenuUntilTheNextLevel() {
        Start("--scene", "4");
        Run("frames 2", "click Pause", "click Menu", "frames 20");
        Assert.Equal(3, Scene);
        Assert.Null(Game.Find("PauseMenu(Clone)"));
        Run("key Escape", "frames 20");
        Assert.Equal(1, Scene);

        Start("--scene", "4");
        Run("frames 2", "key Escape", "key Escape", "frames 20");
        Assert.Equal(3, Scene);
        Run("frames 10", "click 0", "frames 20", "key Escape");
        Assert.Equal(4, Scene);
        Assert.True(PauseMenu.isPaused());

        Run("click Resume", "frames 2");
        Play();
        Run("frames 200", "click Selector", "frames 20");
        Assert.Equal(3, Scene);
        Assert.Null(Game.Find("PauseMenu(Clone)"));
        Assert.False(Get<Animator>("LevelCompleteMenu(Clone)").GetBool("levelComplete"));
    }
}
