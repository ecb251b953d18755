/*
 * Checks play: dragging blocks, starting and stopping with taps or Space, catching buddies, the
 * basket, level completion with its analytics, and the menus and rate dialogs that follow. Scene 4
 * holds a block at (3, 2) and a ball starting at (0, 6); scene 5 has the same ball start plus a
 * buddy, an enemy and a magnet.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest {
    [Fact]
    public void ABlockIsDraggedByItsGrabPointInsideTheScreenAndShowsOverlaps() {
        Start("--scene", "4");
        Run("frames 2", "touch 3.5 2", "drag 4.5 3");
        Transform block = Game.Find("Block").transform;
        Assert.Equal(new Vector3(4, 3), block.position);
        Run("drag 9 3");
        Assert.Equal(4.4f, block.position.x, 3);
        // Dropped over other things, the block turns 40% opaque and its glow collider becomes a
        // trigger, so the ball falls through to below y -7. Moved clear after stopping, it turns
        // solid again.
        Run("drag 0.5 -6.5", "frames 1", "release");
        BoxCollider2D glow = Child("Block", "Glow").GetComponent<BoxCollider2D>();
        Assert.Equal(0.4f, Get<SpriteRenderer>("Block").color.a);
        Assert.True(glow.isTrigger);
        Assert.False(glow.GetComponent<SpriteRenderer>().enabled);
        Play();
        Run("frames 60");
        Assert.True(Game.Find("Ball").transform.position.y < -7);
        Play();
        Run("touch 0.5 -6.5", "drag 4.5 3", "frames 1", "release");
        Assert.Equal(1, Get<SpriteRenderer>("Block").color.a);
        Assert.False(glow.isTrigger);
    }

    [Fact]
    public void BlocksStayPutWhilePlayingPausedOrComplete() {
        Start("--scene", "4");
        Transform block = Game.Find("Block").transform;
        Run("frames 2", "touch 3.5 2", "key Space", "drag 4.5 3");
        Assert.False(PlayController.instance.isStopped());
        Assert.Equal(new Vector3(3, 2), block.position);
        Run("release", "touch 3.5 2");
        Assert.True(PlayController.instance.isStopped());
        Run("release", "click Pause", "touch 3.5 2", "drag 4.5 3", "release", "click Resume");
        Assert.Equal(new Vector3(3, 2), block.position);
        Play();
        Run("frames 200", "touch 3.5 2", "drag 4.5 3", "release");
        Assert.True(LevelCompleteScript.instance.isCompleted);
        Assert.Equal(new Vector3(3, 2), block.position);
    }

    [Fact]
    public void ATapPlaysAndTheNextStopsAndResets() {
        Start("--scene", "5");
        Run("frames 2");
        Play();
        Run("frames 50");
        Assert.Equal(RigidbodyType2D.Dynamic, Get<Rigidbody2D>("Ball").bodyType);
        Assert.True(Game.Find("Ball").transform.position.y < 5);
        Assert.Equal(1, PlayController.instance.userAttemptsCount);
        Assert.True(Get<Animator>("Buddy").GetBool("isCollected"));
        Play();
        Run("frames 1");
        Assert.Equal(new Vector3(0, 6), Game.Find("Ball").transform.position);
        Assert.Equal(RigidbodyType2D.Static, Get<Rigidbody2D>("Ball").bodyType);
        Assert.Equal(1, PlayController.instance.userAttemptsCount);
        Assert.False(Get<Animator>("Buddy").GetBool("isCollected"));
        Assert.True(Get<CircleCollider2D>("Buddy").enabled);
        Run("key Space");
        Assert.Equal(2, PlayController.instance.userAttemptsCount);
    }

    [Fact]
    public void TheBallCatchesTheBuddiesAndTheBasketOpensWhenAllAreCaught() {
        Start("--scene", "5");
        Run("frames 2");
        Play();
        Run("frames 1");
        Assert.True(Get<Animator>("Enemy").GetBool("isCollected"));
        Assert.False(Get<DG.Tweening.DOTweenPath>("Enemy").isPlaying);
        Assert.Matches("sound collect volume 1 pitch 0\\.4", Output);
        Assert.False(Get<Animator>("Buddy").GetBool("isCollected"));
        Assert.False(Get<ParticleSystem>("Shine").isPlaying);
        Run("frames 25");
        Assert.True(Get<Animator>("Buddy").GetBool("isCollected"));
        Assert.True(Get<ParticleSystem>("Buddy").isPlaying);
        Assert.False(Get<CircleCollider2D>("Buddy").enabled);
        Assert.Matches("sound collect volume 1 pitch 1\\.[1-9]", Output);
        Assert.True(Get<ParticleSystem>("Shine").isPlaying);
        Run("frames 100");
        Assert.True(LevelCompleteScript.instance.isCompleted);
    }

    [Fact]
    public void UntilEveryBuddyIsCaughtTheBasketStaysClosed() {
        Start("--scene", "5");
        Run("frames 2", "move Enemy 0 -4.5");
        Play();
        Run("frames 300");
        Assert.False(Get<Animator>("Enemy").GetBool("isCollected"));
        Assert.False(Get<Ball>("Ball").completed);
        Assert.False(LevelCompleteScript.instance.isCompleted);
        Assert.DoesNotContain("levelComplete", Output);
    }

    [Fact]
    public void StoppingClosesTheBasketAgain() {
        Start("--scene", "5");
        Run("frames 2");
        Play();
        Run("frames 55");
        Assert.True(Get<Ball>("Ball").completed);
        Assert.True(Get<ParticleSystem>("Shine").isPlaying);
        Run("key Space");
        Assert.False(Get<Ball>("Ball").completed);
        Assert.False(Get<ParticleSystem>("Shine").isPlaying);
        Run("frames 20", "move Enemy 0 -4.5");
        Play();
        Run("frames 300");
        Assert.True(Get<Animator>("Buddy").GetBool("isCollected"));
        Assert.False(LevelCompleteScript.instance.isCompleted);
    }

    [Fact]
    public void TheMagnetPullsABuddyWithoutCatchingItAndBuddiesDoNotCatchEachOther() {
        Start("--scene", "5");
        Run("frames 2", "move Ball 5 6", "move Enemy -1.5 2");
        Play();
        Run("move Magnet 0 2", "frames 10");
        Assert.False(Get<Animator>("Buddy").GetBool("isCollected"));
        Assert.False(Get<Animator>("Enemy").GetBool("isCollected"));
        Assert.Equal(-0.95f, Game.Find("Buddy").transform.position.x, 3);
    }

    [Fact]
    public void TheEnemyDodgesANearBall() {
        Start("--scene", "5");
        Run("frames 2", "move Ball 0.8 8");
        Play();
        Run("frames 1");
        Assert.Equal(4.6f, Game.Find("Enemy").transform.position.y, 3);
        Assert.Equal(0.8f, Game.Find("Enemy").transform.position.x, 3);
    }

    [Fact]
    public void ABallInTheBasketCompletesTheLevelAfterOneAndAHalfSeconds() {
        Start("--scene", "4");
        Run("frames 2");
        Play();
        Run("frames 55");
        Assert.True(Get<Ball>("Ball").completed);
        Assert.False(LevelCompleteScript.instance.isCompleted);
        Run("frames 45");
        Assert.True(LevelCompleteScript.instance.isCompleted);
        Assert.True(Get<Animator>("LevelCompleteMenu(Clone)").GetBool("levelComplete"));
        Assert.True(PauseMenu.isPaused());
        Assert.False(Get<BoxCollider2D>("PlayController").enabled);
        Assert.True((bool)PlayerData.loadLevelData()[4]["completed"]);
        Assert.Matches(@"analytics levelComplete level=1-1 timeInSeconds=\d attempts=1 firstTime=True hintsUsed=0 isDebugBuild=False solution=Block:\(3\.0, 2\.0, 0\.0\);", Output);
    }

    [Fact]
    public void ABallLeavingTheBasketDuringTheWaitCancels() {
        Start("--scene", "4");
        Run("frames 2");
        Play();
        Run("frames 55", "push Ball 0 10", "frames 45");
        Assert.False(LevelCompleteScript.instance.isCompleted);
        Assert.DoesNotContain("levelComplete", Output);
    }

    [Fact]
    public void TheLevelCompleteMenuRestartsWithoutAnotherEventAndGoesOn() {
        Start("--scene", "4");
        Run("frames 2", "click Next", "click Selector", "frames 20");
        Assert.Contains("cannot click Next", Output);
        Assert.Contains("cannot click Selector", Output);
        Assert.Equal(4, Scene);
        Play();
        Run("frames 200", "click Restart", "frames 1");
        Assert.False(LevelCompleteScript.instance.isCompleted);
        Assert.False(Get<Animator>("LevelCompleteMenu(Clone)").GetBool("levelComplete"));
        Assert.Equal(new Vector3(0, 6), Game.Find("Ball").transform.position);
        Play();
        Run("frames 200");
        Assert.True(LevelCompleteScript.instance.isCompleted);
        Assert.Single(Regex.Matches(Output, "analytics levelComplete"));
        PauseMenu pauseMenu = PersistentLevelObjects.pauseMenu;
        Run("click Next", "frames 20");
        Assert.Equal(5, Scene);
        Assert.Same(pauseMenu, PersistentLevelObjects.pauseMenu);
        Assert.False(Get<Animator>("LevelCompleteMenu(Clone)").GetBool("levelComplete"));
        Assert.Equal("No menu", Get<Animator>("LevelCompleteMenu(Clone)").state);
    }

    /// <summary>
    /// Solves the current level by playing it unchanged for 200 frames, then clicks Next.
    /// </summary>
    static void CompleteAndGoOn() {
        Run("frames 2");
        Play();
        Run("frames 200", "click Next", "frames 20");
    }

    [Fact]
    public void FinishingTheEpisodeShowsTheRateDialogBeforeTheNextScene() {
        Start("--scene", "20");
        CompleteAndGoOn();
        Assert.Equal(20, Scene);
        Assert.NotNull(Game.Find("RateAfterEpisode(Clone)"));
        Run("click Close", "frames 1");
        Assert.Null(Game.Find("RateAfterEpisode(Clone)"));
        Assert.Contains("analytics rateDialogShown level=1-17 rated=False", Output);
        Assert.Equal(21, Scene);
        CompleteAndGoOn();
        Assert.Equal(22, Scene);
    }

    [Fact]
    public void RatingOpensTheStoreAndComingBackClosesTheDialog() {
        Start("--scene", "10");
        CompleteAndGoOn();
        Assert.NotNull(Game.Find("RateBetweenLevels(Clone)"));
        Run("click Rate");
        Assert.Contains("url market://details?id=", Output);
        Assert.True(PlayerData.getBooleanSetting(PlayerData.SETTING_APP_RATED));
        Run("app pause", "app resume", "frames 1");
        Assert.Contains("analytics rateDialogShown level=1-7 rated=True", Output);
        Assert.Equal(11, Scene);
    }

    [Fact]
    public void NoDialogOnceRatedButOnEveryCompletionInADebugBuild() {
        PlayerData.setSetting(PlayerData.SETTING_APP_RATED, true);
        Start("--scene", "20");
        CompleteAndGoOn();
        Assert.Equal(21, Scene);
        Start("--scene", "20", "--debug");
        CompleteAndGoOn();
        Assert.NotNull(Game.Find("RateAfterEpisode(Clone)"));
        Run("click Close", "frames 1");
        Assert.Equal(21, Scene);
    }
}
