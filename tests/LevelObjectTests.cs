/*
 * Checks level objects, the camera, the background and the music. Each test starts the game at a
 * scene index, lets frames pass, plays or stops with a tap, and moves or pushes objects by
 * command. It then asserts component state, and most tests also check that stopping play puts
 * things back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelObjectTests : GameTest {
    [Fact]
    public void TheCrateBreaksOnItsSecondHardHitAndComesBackOnStop() {
        Start("--scene", "6");
        Run("frames 2");
        Play();
        Run("frames 90");
        Assert.Equal(0.5f, Get<SpriteRenderer>("Crate").color.a, 3);
        Assert.True(Get<BoxCollider2D>("Crate").enabled);
        Run("push Ball 0 12", "frames 80");
        Assert.False(Get<SpriteRenderer>("Crate").enabled);
        Assert.False(Get<BoxCollider2D>("Crate").enabled);
        Assert.True(Get<ParticleSystem>("Crate").isPlaying);
        Assert.Contains("sound explosion volume 0.5", Output);
        Play();
        Assert.Equal(1, Get<SpriteRenderer>("Crate").color.a);
        Assert.True(Get<SpriteRenderer>("Crate").enabled);
        Assert.True(Get<BoxCollider2D>("Crate").enabled);
    }

    [Fact]
    public void TheWallBreaksWhenToldAndComesBackOnStop() {
        Start("--scene", "6");
        Run("frames 2", "send Wall destruct", "move Ball -4 3");
        Assert.True(Get<Animator>("Wall").GetBool("destructed"));
        Assert.True(Get<ParticleSystem>("Explosion").isPlaying);
        Assert.False(Get<ParticleSystem>("WallShine").isPlaying);
        Play();
        Run("frames 40");
        Assert.True(Game.Find("Ball").transform.position.y < -2);
        Play();
        Assert.True(Get<BoxCollider2D>("Wall").enabled);
        Assert.False(Get<Animator>("Wall").GetBool("destructed"));
        Assert.True(Get<ParticleSystem>("WallShine").isPlaying);
        Object.Destroy(Game.Find("Explosion"));
        Run("frames 1", "send Wall destruct");
        Assert.Contains("warning: particles missing from destructable wall named 'Wall'!", Output);
        Assert.True(Get<ParticleSystem>("WallShine").isPlaying);
    }

    [Fact]
    public void TheExplosivePlatformVanishesPushesTheBallAwayAndComesBack() {
        Start("--scene", "6");
        Run("frames 2", "move Ball -2 1");
        Play();
        Run("frames 22");
        Assert.False(Get<SpriteRenderer>("Explosive").enabled);
        Assert.False(Get<CircleCollider2D>("Explosive").enabled);
        Assert.True(Get<Rigidbody2D>("Ball").velocity.y > 5);
        Play();
        Assert.True(Get<SpriteRenderer>("Explosive").enabled);
        Assert.True(Get<CircleCollider2D>("Explosive").enabled);
    }

    [Fact]
    public void ThePlatformFlipsTheBallsGravityUntilPlayStops() {
        Start("--scene", "7");
        Run("frames 2", "move Ball -2 2");
        Play();
        Run("frames 40");
        Assert.Equal(-1, Get<Rigidbody2D>("Ball").gravityScale);
        Play();
        Play();
        Run("frames 10");
        Assert.True(Game.Find("Ball").transform.position.y < 6);
    }

    [Fact]
    public void ABlockHitByTheBallFlashesGrowsAndSparkles() {
        Start("--scene", "7");
        Run("frames 165", "move Ball 3 5");
        Assert.True(Get<SpriteRenderer>("Glow").color.a < 0);
        Play();
        // Takes the largest scale over 40 single frames, because the growth may already have
        // passed by the last one.
        float scale = Enumerable.Range(0, 40).Max(_ => { Run("frames 1"); return Game.Find("Glow").transform.localScale.x; });
        Assert.True(scale > 1.1f);
        Assert.Equal(1, Get<SpriteRenderer>("Glow").color.a, 2);
        Assert.NotNull(Game.Find("Sparkles(Clone)"));
        Run("move Ball 0 8", "frames 30");
        Assert.Null(Game.Find("Sparkles(Clone)"));
        Assert.True(Get<SpriteRenderer>("Glow").color.a < 1);
        Assert.Equal(1, Game.Find("Glow").transform.localScale.x, 3);
    }

    [Fact]
    public void TheMovingPlatformSwingsBetweenItsEndsCarryingABallOnIt() {
        Start("--scene", "7");
        Run("frames 2", "move Ball 3.5 0");
        Play();
        Run("frames 25");
        Transform mover = Game.Find("Mover").transform, ball = Game.Find("Ball").transform;
        float[] heights = Enumerable.Range(0, 120).Select(_ => {
            Run("frames 1");
            Assert.InRange(ball.position.y - mover.position.y, 0.4f, 1.2f);
            return mover.position.y;
        }).ToArray();
        Assert.Equal(-5, heights.Min(), 1);
        Assert.Equal(-2, heights.Max(), 1);
    }

    [Fact]
    public void TheEnemysEyesFollowTheBallAndADraggedBlock() {
        Start("--scene", "5");
        Run("frames 2");
        Transform pupil = Game.Find("Pupil").transform, brow = Game.Find("Eyebrow").transform;
        Vector3 eye = pupil.localPosition, browAt = brow.localPosition;
        Play();
        Run("frames 5");
        Assert.True(pupil.localPosition.x < eye.x && pupil.localPosition.y > eye.y);
        Assert.True(brow.localPosition.y > browAt.y);
        Play();
        Run("frames 100");
        Assert.Equal(browAt.y, brow.localPosition.y, 1);
        Run("touch 3.5 2", "drag 4 2", "drag 4.5 2", "frames 40");
        Assert.True(pupil.localPosition.x > eye.x + 0.05f && pupil.localPosition.y < eye.y - 0.05f);
    }

    [Fact]
    public void TheForceFieldPointsAlongItsBlockAndStopsAtTheFirstObstacle() {
        Start("--scene", "7");
        Run("frames 2");
        Assert.Equal(90, Get<AreaEffector2D>("ForceField").forceAngle);
        Assert.Equal(8, Game.Find("ForceField").transform.localScale.y);
        Play();
        Assert.Equal(5.25f, Game.Find("ForceField").transform.localScale.y, 3);
        Play();
        Run("move Platform 4 8");
        Play();
        Run("move Ball -2 -3", "frames 20");
        Assert.Equal(8, Game.Find("ForceField").transform.localScale.y);
        Assert.True(Get<Rigidbody2D>("Ball").velocity.y > 0);

        // A fresh start: turning the block to 300 degrees must give a push angle of 30, that is
        // 300 + 90 wrapped past 360.
        Start("--scene", "7");
        Game.Find("ForceBlock").transform.rotation = Quaternion.Euler(0, 0, 300);
        Run("frames 2");
        Assert.Equal(30, Get<AreaEffector2D>("ForceField").forceAngle, 3);
    }

    [Fact]
    public void TheCameraFitsTheLevelAndThereIsOneAcrossScenes() {
        Start("--scene", "4");
        Run("frames 2");
        Assert.Equal(9.6f, Camera.main.orthographicSize, 3);
        Run("key Escape", "click Menu", "frames 20", "frames 10", "click 0", "frames 20", "frames 2");
        Assert.Equal(4, Scene);
        Assert.Single(Object.FindObjectsOfType<Camera>());
        Assert.Single(Object.FindObjectsOfType<DoubleAudioSource>());
    }

    [Fact]
    public void TheBackgroundScrollsTilesAndSorts() {
        Start("--scene", "4");
        Run("frames 30");
        Material material = Get<SpriteRenderer>("Background").sharedMaterial;
        Assert.Equal(0.1f, material.GetTextureOffset("_MainTex").x, 2);
        Assert.Equal(new Vector2(3 * 0.667f, 2 * 0.667f), material.GetTextureScale("_MainTex"));
        Assert.Equal("Background", Get<SpriteRenderer>("Background").sortingLayerName);
        Assert.Equal(-10, Get<SpriteRenderer>("Background").sortingOrder);
        Get<OffsetScroller>("Background").enabled = false;
        Assert.Equal(Vector2.zero, material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void MusicPlaysOnInAnEpisodeAndCrossFadesToTheNext() {
        // Marked as rated, so no rate dialog holds up the move from scene 20 to 21.
        PlayerData.setSetting(PlayerData.SETTING_APP_RATED, true);
        Start("--scene", "4");
        Run("frames 2", "send ChangeScene ChangeToNextScene", "frames 20");
        Assert.Equal(5, Scene);
        // A single print means the music played on from scene 4 to 5 rather than restarting.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Output, "sound Episode 1 music"));

        Start("--scene", "20");
        Run("frames 2");
        Play();
        Run("frames 200", "click Next", "frames 60");
        Assert.Equal(21, Scene);
        AudioSource[] music = Game.Find("Game Music").GetComponents<AudioSource>();
        AudioSource episode1 = music.Single(s => s.clip.name == "Episode 1 music"), episode2 = music.Single(s => s.clip.name == "Episode 2 music");
        // Just after scene 21 loads, both tracks play mid-fade. 100 frames later only episode 2
        // plays, at 0.7, and a second Game Music prefab leaves one DoubleAudioSource a frame
        // later.
        Assert.True(episode1.isPlaying && episode2.isPlaying);
        Assert.InRange(episode1.volume, 0.1f, 0.6f);
        Assert.InRange(episode2.volume, 0.1f, 0.6f);
        Run("frames 100");
        Assert.False(episode1.isPlaying);
        Assert.Equal(0.7f, episode2.volume, 3);
        Object.Instantiate(Resources.Load("Game Music"));
        Run("frames 1");
        Assert.Single(Object.FindObjectsOfType<DoubleAudioSource>());
    }

    [Fact]
    public void SectionMusicCrossFadesInAndMenuSoundsNeedAFreeSource() {
        Start();
        Run("frames 250");
        AudioSource[] music = Game.Find("Game Music").GetComponents<AudioSource>();
        Assert.Equal(0.7f, music.Max(s => s.volume), 3);
        Assert.Equal("Episode 1 music", music.Single(s => s.isPlaying).clip.name);
        Run("send MenuAnimationSounds playSound 0", "send MenuAnimationSounds playSound 1", "send MenuAnimationSounds playSound 1");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Output, "sound pop"));
        Assert.Contains("sound whoosh", Output);
    }
}
