/*
 * Checks pausing, the sound toggle, hints with rewarded ads, instructions and languages. Output
 * accumulates over every start within one test, so some checks read only what was printed after a
 * recorded length.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseSoundHintsLanguageTests : GameTest {
    [Fact]
    public void PauseShowsTheOverlayStopsTimeAndIsNotCounted() {
        Start("--scene", "4");
        Run("frames 2", "click Pause");
        Assert.True(Game.Find("Overlay").activeSelf);
        Assert.Equal("1-1", Get<Text>("LevelName").text);
        Assert.True(Get<Image>("HalfFade").raycastTarget);
        Assert.Equal(0, Time.timeScale);
        Run("frames 300", "click Resume");
        Assert.False(Game.Find("Overlay").activeSelf);
        Assert.False(Get<Image>("HalfFade").raycastTarget);
        Assert.Equal(2, Time.timeScale);
        Assert.Equal(0, PlayController.instance.levelSolveTime);
        Run("key Escape");
        Assert.True(PauseMenu.isPaused());
        Run("key Escape", "frames 10");
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void ALevelPlaysAtTheSameSpeedBeforeAndAfterAPause() {
        Start("--scene", "4");
        Run("frames 2");
        Play();
        Run("frames 15");
        float before = Get<Rigidbody2D>("Ball").velocity.y;
        Assert.Equal(-9.81f * 32 / 60, before, 3);
        Play();
        Run("click Pause", "click Resume");
        Play();
        Run("frames 15");
        Assert.Equal(before, Get<Rigidbody2D>("Ball").velocity.y, 3);
    }

    [Fact]
    public void GoingToTheBackgroundPausesButNotDuringAnAd() {
        Start("--scene", "8");
        Run("frames 2", "app pause");
        Assert.True(Game.Find("Overlay").activeSelf);
        Run("click Resume", "click Hint", "app pause");
        Assert.False(Game.Find("Overlay").activeSelf);
    }

    [Fact]
    public void TheSoundToggleMutesAndIsRememberedAtTheNextStart() {
        Start("--scene", "5");
        Run("frames 2", "click Sound");
        Play();
        Run("frames 50");
        Assert.Contains("sound collect volume 0 pitch", Output);
        Assert.True(PlayerData.getBooleanSetting(PlayerData.SETTING_SOUNDS_MUTED));

        Start("--scene", "5");
        // Marks where the second start's output begins.
        int before = Output.Length;
        Run("frames 2");
        Assert.True(Get<Toggle>("Sound").isOn);
        Assert.DoesNotContain("music", Output.Substring(before));
        Run("click Sound");
        Play();
        Run("frames 50");
        Assert.False(PlayerData.getBooleanSetting(PlayerData.SETTING_SOUNDS_MUTED));
        Assert.Contains("sound collect volume 1 pitch", Output.Substring(before));
    }

    [Fact]
    public void TheHintButtonRestartsShowsAnAdThenTheNextHint() {
        Start("--scene", "8");
        Run("frames 2");
        Play();
        Run("frames 20", "click Hint", "frames 1");
        Assert.True(PlayController.instance.isStopped());
        Assert.True(Get<Image>("FullFade").raycastTarget);
        Run("frames 15");
        Assert.DoesNotContain("ad rewardedVideo", Output);
        Run("frames 5");
        Assert.Contains("ad rewardedVideo Finished", Output);
        Assert.Equal(2, Time.timeScale);
        Assert.Contains("sound hint", Output);
        Assert.Equal(0, Get<SpriteRenderer>("1").color.a);
        Run("frames 200");
        Assert.True(Get<SpriteRenderer>("1").color.a >= 1);
        Assert.Null(Game.Find("HintParticles(Clone)"));
        Assert.False(Game.Find("2").activeSelf);
        Run("click Hint", "frames 40");
        Assert.True(Game.Find("2").activeSelf);
        Assert.False(Get<Button>("Hint").interactable);
        Assert.Equal(2, PauseMenu.instance.hintsWatched);
    }

    [Fact]
    public void ASkippedAdOpensThePauseMenu() {
        Start("--scene", "8", "--ads", "skipped");
        Run("frames 2", "click Hint", "frames 40");
        Assert.True(Game.Find("Overlay").activeSelf);
        Assert.False(Game.Find("1").activeSelf);
    }

    [Fact]
    public void OnlyLevelsWithHintsOrInstructionsHaveAHintButtonAndHintsNeedAReadyAd() {
        Start("--scene", "4");
        Run("frames 2", "click Hint");
        Assert.Contains("cannot click Hint", Output);
        Start("--scene", "8", "--ads", "none");
        Run("frames 2");
        Assert.True(Game.Find("Hint").activeInHierarchy);
        Assert.False(Get<Button>("Hint").interactable);
    }

    [Fact]
    public void AfterAMinuteTheHintButtonIsHighlightedUntilRestarted() {
        Start("--scene", "8");
        Run("frames 3605");
        Assert.True(Get<DG.Tweening.DOTweenAnimation>("HintButtonContainer").isPlaying);
        Start("--scene", "8");
        Run("frames 2", "click Hint", "frames 3605");
        Assert.False(Get<DG.Tweening.DOTweenAnimation>("HintButtonContainer").isPlaying);
    }

    [Fact]
    public void InstructionsFadeOnATouchAndTheHintButtonReplaysThemWithoutAnAd() {
        Start("--scene", "9");
        Run("frames 2", "touch -3 -3", "frames 25");
        Assert.False(Get<InstructionsVideo>("Instructions").enabled);
        Assert.True(Get<SpriteRenderer>("Arrow").color.a <= 0);
        Run("release", "click Hint");
        Assert.Equal(0.5f, Get<SpriteRenderer>("Arrow").color.a);
        Assert.Equal("Tutorial", Get<Animator>("Instructions").state);
        Assert.DoesNotContain("ad rewardedVideo", Output);
    }

    [Theory]
    [InlineData("German", "Fang die Kumpel!", "level complete de")]
    [InlineData("Finnish", "Catch the buddies!", "level complete")]
    public void TextsAndTheLevelCompleteSpriteFollowTheLanguage(string language, string title, string sprite) {
        Start("--lang", language);
        Run("frames 2");
        Assert.Equal(title, Get<Text>("Title").text);
        Start("--scene", "4", "--lang", language);
        Run("frames 2");
        Assert.Equal(sprite, Get<SpriteRenderer>("LevelCompleteText").sprite.name);
    }

    [Fact]
    public void TheDebugLanguageDropdownSwitchesEveryTextAtOnce() {
        Start("--debug");
        Run("frames 2", "select DebugLanguage 1");
        Assert.Equal("Fang die Kumpel!", Get<Text>("Title").text);
        Assert.Equal("Spielen", Get<Text>("PlayLabel").text);
        Start();
        Run("frames 2");
        Assert.Null(Game.Find("DebugLanguage"));
    }
}
