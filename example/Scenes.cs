// The editor's part: the scenes, prefabs and Resources assets that Unity would load, with every
// script placed and wired as the editor would (serialized fields, button listeners, tags, layers,
// and components added in the Start order the scripts need). Art is blank placeholders and clips
// are silent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scenes {
    /// <summary>
    /// Layer 2 is Unity's built-in Ignore Raycast layer. Raycasts skip colliders placed on it, so
    /// touches reach the objects underneath.
    /// </summary>
    const int LayerIgnoreRaycast = 2, LayerDraggable = 17, LayerMagnet = 9;
    /// <summary>
    /// Built once by Prefabs during Register. Every scene builder shares these objects rather than
    /// making its own.
    /// </summary>
    static GameObject cameraPrefab, pauseMenuPrefab, levelCompletePrefab, audioManagerPrefab, dialogManagerPrefab, sparklesPrefab, hintParticlesPrefab;

    public static void Register() {
        // Maps the layer name "Magnet" to 9, the layer that the level 5 magnet is placed on.
        LayerMask.names["Magnet"] = LayerMagnet;
        Prefabs();
        Engine.AddScene(Constants.SCENE_LANDING_PAGE, "LandingPage", LandingPage);
        Engine.AddScene(Constants.SCENE_EPISODE_SELECTOR, "EpisodeSelector", EpisodeSelectorScene);
        Engine.AddScene(Constants.SCENE_LEVEL_SELECTOR, "LevelSelector", LevelSelector);
        // Scene indices 4 to 22 are the 19 levels. Indices 4–20 and 21–22 match the two sections'
        // level ranges in EpisodeInfo.
        for (int i = 4; i <= 22; i++) {
            // The copy matters because a C# for loop shares one i across iterations. A lambda
            // capturing i would build every level with index 23, its value after the loop.
            int index = i;
            Engine.AddScene(index, "Level" + index, () => Level(index));
        }
    }

    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, params Type[] types) {
        // RectTransform goes to the constructor so the object is created with it as its transform.
        var g = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y);
        // The other types are added in the order given. Callers use that order to control which
        // scripts exist first, for example colliders and AudioSources before the scripts that use
        // them.
        foreach (Type type in types.Where(t => t != typeof(RectTransform))) g.AddComponent(type);
        return g;
    }

    static GameObject Prefab(string name, params Type[] types) {
        // The prefab is not part of any scene. Types are added in order, and one type may appear
        // twice, as with the two AudioSources of Game Music.
        var g = Engine.Asset(new GameObject(name));
        foreach (Type type in types) g.AddComponent(type);
        return g;
    }

    // What the editor stores in a serialized private field.
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// 100 pixels per unit with a centred pivot. The 10.8 × 19.2 level background therefore gets a
    /// 1080 × 1920 texture.
    /// </summary>
    static Sprite Art(string name, float width = 1, float height = 1) =>
        Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)) { name = name }, new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100);

    /// <summary>
    /// Mono, 44100 samples a second, so a 0.5-second clip holds 22050 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static Button Button(string name, Transform parent, Action onClick) {
        var button = Make(name, 0, 0, parent, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        // The lambda adapts the Action to the listener type that onClick accepts.
        button.onClick.AddListener(() => onClick());
        return button;
    }

    static ParticleSystem Particles(GameObject g, float duration, bool loop, bool playOnAwake = true) {
        var particles = g.AddComponent<ParticleSystem>();
        // MainModule is a struct copy, but Unity's setters on it write through to the particle
        // system, so no assignment back is needed.
        ParticleSystem.MainModule main = particles.main;
        main.duration = duration;
        main.loop = loop;
        main.playOnAwake = playOnAwake;
        return particles;
    }

    static void Prefabs() {
        cameraPrefab = Prefab("Main Camera", typeof(Camera), typeof(ScaleCamera));
        // Unity's Camera.main finds a camera by this tag. Touch and ScaleCamera can only see a
        // camera tagged this way.
        cameraPrefab.tag = "MainCamera";
        // At z = -10 the camera sits in front of the objects, which are built at z = 0.
        cameraPrefab.transform.position = new Vector3(0, 0, -10);

        var episodeInfo = Prefab("EpisodeInfo", typeof(EpisodeInfo)).GetComponent<EpisodeInfo>();
        // Episode 2 covers levels 21–22 and names 20, Episode 1's last level, as its
        // lvlIndexToPassToOpen. The section names must match the episodeName of the selectors in
        // EpisodeSelectorScene.
        episodeInfo.sectionsConfiguration = new List<Section> {
            new Section { name = "Episode1", firstLvlIndex = 4, lastLvlIndex = 20, episodeNumber = 1, music = Clip("Episode 1 music", 120) },
            new Section { name = "Episode2", firstLvlIndex = 21, lastLvlIndex = 22, episodeNumber = 2, music = Clip("Episode 2 music", 120), lvlIndexToPassToOpen = 20 },
        };
        Engine.AddResource("EpisodeInfo", episodeInfo.gameObject);
        // DoubleAudioSource and MyUnitySingleton are added after the two AudioSources.
        Engine.AddResource("Game Music", Prefab("Game Music", typeof(AudioSource), typeof(AudioSource), typeof(DoubleAudioSource), typeof(MyUnitySingleton)));

        var pauseMenu = Prefab("PauseMenu", typeof(Canvas), typeof(PauseMenu)).GetComponent<PauseMenu>();
        Transform menu = pauseMenu.transform;
        pauseMenu.overlayMenu = Make("Overlay", 0, 0, menu);
        Make("LevelName", 0, 0, pauseMenu.overlayMenu.transform, typeof(Text));
        // Resume and Menu sit under Overlay, while Pause sits outside it, directly on the menu.
        Button("Resume", pauseMenu.overlayMenu.transform, pauseMenu.Play);
        Button("Menu", pauseMenu.overlayMenu.transform, pauseMenu.GoToMenu);
        // Pause takes an argument, so it is wrapped in a lambda.
        Button("Pause", menu, () => pauseMenu.Pause(false));
        GameObject hintContainer = Make("HintButtonContainer", 0, 0, menu, typeof(DOTweenAnimation));
        pauseMenu.hintsButton = Button("Hint", hintContainer.transform, pauseMenu.ShowRewardedAd);
        pauseMenu.soundToggle = Make("Sound", 0, 0, menu, typeof(Toggle)).GetComponent<Toggle>();
        pauseMenuPrefab = pauseMenu.gameObject;

        var levelComplete = Prefab("LevelCompleteMenu", typeof(Animator), typeof(LevelCompleteMenu), typeof(LevelCompleteAnimation)).GetComponent<LevelCompleteMenu>();
        Transform buttons = Make("Buttons", 0, 0, levelComplete.transform).transform;
        // The buttons start hidden; LevelCompleteAnimation shows them while the Animator's
        // levelComplete flag is set.
        buttons.gameObject.SetActive(false);
        Button("Next", buttons, levelComplete.handleMenuNextLevel);
        Button("Restart", buttons, levelComplete.handleMenuRestartLevel);
        Button("Selector", buttons, levelComplete.handleMenuGoToSelector);
        GameObject completeText = Make("LevelCompleteText", 0, 0, levelComplete.transform, typeof(SpriteRenderer), typeof(LevelCompleteText));
        completeText.GetComponent<SpriteRenderer>().sprite = Art("level complete");
        // The two lists are read by position: German takes the first image and French the second.
        Set(completeText.GetComponent<LevelCompleteText>(), "language", new List<SystemLanguage> { SystemLanguage.German, SystemLanguage.French });
        Set(completeText.GetComponent<LevelCompleteText>(), "images", new List<Sprite> { Art("level complete de"), Art("level complete fr") });
        levelCompletePrefab = levelComplete.gameObject;

        audioManagerPrefab = Prefab("AudioManager", typeof(AudioSource), typeof(AudioManager));

        var dialogs = new List<GameObject>();
        foreach (string name in new[] { "RateBetweenLevels", "RateAfterEpisode" }) {
            GameObject dialog = Prefab(name, typeof(Canvas));
            // DialogManager.instance is looked up when the button is clicked. The prefab is built
            // before any DialogManager instance exists.
            Button("Rate", dialog.transform, () => DialogManager.instance.openRateAppPage());
            Button("Close", dialog.transform, () => DialogManager.instance.closeDialog());
            dialogs.Add(dialog);
        }
        dialogManagerPrefab = Prefab("DialogManager", typeof(DialogManager));
        dialogManagerPrefab.GetComponent<DialogManager>().dialogPrefabs = dialogs;

        sparklesPrefab = Prefab("Sparkles");
        Particles(sparklesPrefab, 0.5f, false);
        hintParticlesPrefab = Prefab("HintParticles");
        // The hint effect lasts 5 seconds and carries its own sound, unlike the half-second
        // sparkles.
        Particles(hintParticlesPrefab, 5, false);
        hintParticlesPrefab.AddComponent<AudioSource>().clip = Clip("hint");
    }

    // A PlayController with the collider that it turns on and off: a trigger that no raycast meets.
    static GameObject Controller(params Type[] before) {
        // Types passed in come before BoxCollider2D and PlayController. Level passes
        // SpriteRenderer, giving the order SpriteRenderer, BoxCollider2D, PlayController.
        GameObject controller = Make("PlayController", 0, 0, null, before.Append(typeof(BoxCollider2D)).Append(typeof(PlayController)).ToArray());
        controller.layer = LayerIgnoreRaycast;
        controller.GetComponent<BoxCollider2D>().isTrigger = true;
        return controller;
    }

    // Every menu starts with a PlayController: the menus read its episodeInfo.
    static ChangeScene MenuFrame() {
        Controller();
        var changeScene = Make("ChangeScene", 0, 0, null, typeof(Fading), typeof(ChangeScene)).GetComponent<ChangeScene>();
        Make("QuitGame", 0, 0, null, typeof(QuitGameScript));
        // The private field is set by name and must match MainCamera's field exactly. The same
        // applies to every use of Set.
        Set(Make("MainCamera", 0, 0, null, typeof(MainCamera)).GetComponent<MainCamera>(), "MainCameraPrefab", cameraPrefab);
        Make("SceneMusic", 0, 0, null, typeof(SceneMusic));
        return changeScene;
    }

    static void LandingPage() {
        ChangeScene changeScene = MenuFrame();
        Make("Title", 0, 5, null, typeof(Text), typeof(LocalizedText)).GetComponent<LocalizedText>().key = "title";
        // The Play button is a root object, with its localized label as its child.
        Button play = Button("Play", null, () => changeScene.ChangeToScene(Constants.SCENE_EPISODE_SELECTOR));
        Make("PlayLabel", 0, 0, play.transform, typeof(Text), typeof(LocalizedText)).GetComponent<LocalizedText>().key = "play";

        GameObject language = Make("DebugLanguage", 0, -6, null, typeof(DropDownList));
        // Each item gets the language name as both of its arguments.
        language.GetComponent<DropDownList>().Items = new[] { "English", "German", "French", "Japanese", "Finnish" }
            .Select(id => new DropDownListItem(id, id)).ToList();
        // DebugLanguage is added only after the list has its items.
        language.AddComponent<DebugLanguage>();

        // Both AudioSources come before MenuAnimationSounds, which gets a whoosh clip and a pop
        // clip.
        Make("MenuAnimationSounds", 0, 0, null, typeof(AudioSource), typeof(AudioSource), typeof(MenuAnimationSounds))
            .GetComponent<MenuAnimationSounds>().audioSamples = new List<AudioClip> { Clip("whoosh", 0.5f), Clip("pop", 0.3f) };
    }

    static void EpisodeSelectorScene() {
        MenuFrame();
        float y = 3;
        foreach (string name in new[] { "Episode1", "Episode2" }) {
            // y drops before it is used, so Episode1 sits at y = 0 and Episode2 at y = -3.
            GameObject episode = Make(name, 0, y -= 3, null, typeof(Image), typeof(Button), typeof(Animator));
            Make("ProgressBar", 0, -1, episode.transform, typeof(RectTransform), typeof(Image)).GetComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
            Make("ProgressPercent", 0, 1, episode.transform, typeof(Text));
            Make("CagedCount", 1, 1, episode.transform, typeof(Text));
            // The selector is added after its ProgressBar, ProgressPercent and CagedCount children
            // exist. Its click handler is wired by hand instead of through the Button helper.
            var selector = episode.AddComponent<EpisodeSelector>();
            selector.episodeName = name;
            episode.GetComponent<Button>().onClick.AddListener(selector.OnClick);
        }
    }

    static void LevelSelector() {
        MenuFrame();
        GameObject pages = Make("LevelMenu", 0, 0, null, typeof(HorizontalScrollSnap));
        var scroll = pages.GetComponent<HorizontalScrollSnap>();
        // LevelMenu is added after HorizontalScrollSnap, on the same object.
        var levelMenu = pages.AddComponent<LevelMenu>();
        levelMenu.pageTemplate = Make("PageTemplate", 0, 0, pages.transform);
        // The template's click does nothing. It is a root object rather than a child of LevelMenu.
        levelMenu.buttonTemplate = Button("ButtonTemplate", null, () => { });
        levelMenu.buttonTemplate.GetComponent<Image>().sprite = Art("level button");
        Make("LevelNumber", 0, 0, levelMenu.buttonTemplate.transform, typeof(Text));
        Make("Lock", 0, 0, levelMenu.buttonTemplate.transform, typeof(Image));
        levelMenu.goldenSprite = Art("golden level button");
        levelMenu.nextPageButton = Button("NextPage", null, scroll.NextScreen);
        levelMenu.prevPageButton = Button("PreviousPage", null, scroll.PreviousScreen);
        // Page changes in the scroll view are passed to LevelMenu.pageChanged.
        scroll.OnSelectionPageChangedEvent.AddListener(levelMenu.pageChanged);
    }

    // The level frame, the ball above the basket and a block, then each level's own objects.
    static void Level(int index) {
        Set(Make("MainCamera", 0, 0, null, typeof(MainCamera)).GetComponent<MainCamera>(), "MainCameraPrefab", cameraPrefab);
        // The four private prefab fields are set by name and must match PersistentLevelObjects'
        // field names exactly.
        var persistent = Make("PersistentLevelObjects", 0, 0, null, typeof(PersistentLevelObjects)).GetComponent<PersistentLevelObjects>();
        Set(persistent, "levelCompleteMenuPrefab", levelCompletePrefab);
        Set(persistent, "pauseMenuPrefab", pauseMenuPrefab);
        Set(persistent, "AudioManagerPrefab", audioManagerPrefab);
        Set(persistent, "dialogManagerPrefab", dialogManagerPrefab);

        GameObject controller = Controller(typeof(SpriteRenderer));
        controller.GetComponent<SpriteRenderer>().sprite = Art("level background", 10.8f, 19.2f);
        // The trigger matches the background's 10.8 × 19.2 size.
        controller.GetComponent<BoxCollider2D>().size = new Vector2(10.8f, 19.2f);
        // Only level 10 sets showRateDialog.
        Make("LevelCompleteScript", 0, 0, null, typeof(LevelCompleteScript)).GetComponent<LevelCompleteScript>().showRateDialog = index == 10;
        Make("ChangeScene", 0, 0, null, typeof(Fading), typeof(ChangeScene));
        Make("QuitGame", 0, 0, null, typeof(QuitGameScript));
        GameObject fade = Make("FadeScreen", 0, 0, null, typeof(Animator));
        var fadeScreen = fade.AddComponent<FadeScreen>();
        fadeScreen.overlayHalfFade = Make("HalfFade", 0, 0, fade.transform, typeof(Image));
        fadeScreen.overlayFullFade = Make("FullFade", 0, 0, fade.transform, typeof(Image));
        Make("SceneMusic", 0, 0, null, typeof(SceneMusic));

        // The ball starts as a static body 13 units above the basket. Resetable is added before
        // Ball.
        GameObject ball = Make("Ball", 0, 6, null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Resetable));
        ball.tag = "Ball";
        ball.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        GameObject shine = Make("Shine", 0, 0, ball.transform);
        // The shine loops but does not start on awake. Ball plays it through activateShine and
        // stops it when play stops.
        Set(ball.AddComponent<Ball>(), "shineParticles", Particles(shine, 1, true, false));

        // BasketScript opens the basket at Start only when no Collectable exists. Only level 5
        // adds Collectables, through Buddy, so only there does the basket start closed.
        GameObject basket = Make("Basket", 0, -7, null, typeof(BoxCollider2D), typeof(BasketScript));
        basket.GetComponent<BoxCollider2D>().size = new Vector2(3, 2);
        basket.GetComponent<BoxCollider2D>().isTrigger = true;
        // A solid floor 1.5 units below the trigger's centre, at world y = -8.5.
        Make("Floor", 0, -1.5f, basket.transform, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(3, 1);

        // Every level gets this block at (3, 2), besides the objects of its own case below.
        Block("Block", 3, 2);

        switch (index) {
            case 4:
                GameObject background = Make("Background", 0, 0, null, typeof(SpriteRenderer), typeof(OffsetScroller), typeof(ScaleTexture), typeof(RendererSortingLayer));
                background.transform.localScale = new Vector3(3, 2, 1);
                background.GetComponent<OffsetScroller>().horizontalScrollSpeed = 0.1f;
                // The sorting layer name and order go into private fields by name.
                Set(background.GetComponent<RendererSortingLayer>(), "sortingLayerName", "Background");
                Set(background.GetComponent<RendererSortingLayer>(), "sortingOrder", -10);
                break;
            case 5:
                Buddy("Buddy", 0, 2);
                // Enemy is made by Buddy too, so it also counts as a Collectable.
                GameObject enemy = Buddy("Enemy", 0.8f, 5.4f); // it flees faster than a ball falls, so it sits by the ball
                enemy.AddComponent<DOTweenPath>();
                enemy.AddComponent<EnemyDodge>();
                var eyes = enemy.AddComponent<EnemyEyeFollow>();
                Set(eyes, "eyeBall", Make("Pupil", 0.2f, 0.2f, enemy.transform));
                Set(eyes, "eyeBrow", Make("Eyebrow", 0.2f, 0.5f, enemy.transform));
                GameObject magnet = Make("Magnet", 1.5f, 1, null, typeof(BoxCollider2D), typeof(Rigidbody2D));
                magnet.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                // As with Block, full kinematic contacts let this kinematic trigger register
                // overlaps with other kinematic bodies.
                magnet.GetComponent<Rigidbody2D>().useFullKinematicContacts = true;
                magnet.tag = "Magnet";
                magnet.layer = LayerMagnet;
                // The 90° turn and the square 1.5 × 1.5 trigger leave the trigger's footprint
                // unchanged.
                magnet.transform.rotation = Quaternion.Euler(0, 0, 90);
                magnet.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
                magnet.GetComponent<BoxCollider2D>().isTrigger = true;
                break;
            case 6:
                GameObject crate = Make("Crate", 0, 0, null, typeof(SpriteRenderer), typeof(BoxCollider2D));
                crate.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1);
                // The crate's particles stay off on awake and are added before Destructable, which
                // takes two hits.
                Particles(crate, 1, false, false);
                var destructable = crate.AddComponent<Destructable>();
                destructable.hitCount = 2;
                destructable.explosionSound = Clip("explosion");
                GameObject wall = Make("Wall", -4, 0, null, typeof(Animator), typeof(BoxCollider2D), typeof(DestructedAnimation));
                wall.GetComponent<BoxCollider2D>().size = new Vector2(1, 3);
                // The Animator, collider and DestructedAnimation come first. DestructedAnimation
                // turns the collider off once the destructed flag is set.
                var destructableWall = wall.AddComponent<DestructableWall>();
                Set(destructableWall, "explosionParticles", Particles(Make("Explosion", 0, 0, wall.transform), 1, false, false));
                Set(destructableWall, "shineParticles", Particles(Make("WallShine", 0, 0, wall.transform), 2, true));
                Make("Explosive", -2, -2, null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(ExplodablePlatform));
                break;
            case 7:
                Make("Platform", -2, 0, null, typeof(BoxCollider2D), typeof(Platform)).GetComponent<BoxCollider2D>().size = new Vector2(2, 0.5f);
                GameObject mover = Make("Mover", 3.5f, -2, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(MovingPlatform));
                mover.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                mover.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 0.3f);
                // The destination lies 3 units straight below the mover's start.
                mover.GetComponent<MovingPlatform>().destination = Make("MoverDestination", 3.5f, -5).transform;
                GameObject forceBlock = Block("ForceBlock", -2, -5.5f);
                // This block is marked as a force field, with the AreaEffector2D on its child.
                forceBlock.GetComponent<Draggable>().isForceField = true;
                GameObject field = Make("ForceField", 0, 4.7f, forceBlock.transform, typeof(BoxCollider2D), typeof(AreaEffector2D));
                field.layer = LayerIgnoreRaycast;
                // The y scale stretches the field's collider 8 times along the block's vertical
                // axis.
                field.transform.localScale = new Vector3(1, 8, 1);
                field.GetComponent<BoxCollider2D>().isTrigger = true;
                field.GetComponent<AreaEffector2D>().forceMagnitude = 20;
                Particles(field, 1, true);
                // Mask 1 selects only layer 0, Unity's Default layer.
                field.AddComponent<ForceAreaDirection>().layerMask = 1;
                break;
            case 8:
                var hints = Make("Hints", 0, 0, null, typeof(Hints)).GetComponent<Hints>();
                Set(hints, "particles", hintParticlesPrefab);
                // Two children named "1" and "2", at local heights 3 and 0.
                Make("1", -2, 3, hints.transform, typeof(SpriteRenderer));
                Make("2", -2, 0, hints.transform, typeof(SpriteRenderer));
                break;
            case 9:
                GameObject instructions = Make("Instructions", 0, 0, null, typeof(Animator));
                Make("Finger", -1, 0, instructions.transform, typeof(SpriteRenderer));
                // The arrow is drawn at half opacity.
                Make("Arrow", 1, 0, instructions.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
                instructions.AddComponent<InstructionsVideo>();
                break;
        }
    }

    // A draggable block: a touch picks its root, the ball hits its glow (Draggable's ballCollider),
    // its sensor watches for overlaps, which a kinematic body sees only with full contacts.
    static GameObject Block(string name, float x, float y) {
        GameObject block = Make(name, x, y, null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D));
        block.tag = "Draggable";
        block.layer = LayerDraggable;
        block.GetComponent<SpriteRenderer>().sprite = Art("block", 2, 0.5f);
        block.GetComponent<BoxCollider2D>().size = new Vector2(2, 0.5f);
        // The root is a trigger on layer 17. A touch picks this collider, since the sensor and
        // glow children are on the Ignore Raycast layer.
        block.GetComponent<BoxCollider2D>().isTrigger = true;
        block.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        block.GetComponent<Rigidbody2D>().useFullKinematicContacts = true;
        GameObject sensor = Make("Sensor", 0, 0, block.transform, typeof(BoxCollider2D), typeof(CollisionObserver));
        sensor.layer = LayerIgnoreRaycast;
        // The sensor is 0.1 units wider than the block on each side, 2.2 × 0.7 against 2 × 0.5, so
        // it meets neighbours just before they touch the block.
        sensor.GetComponent<BoxCollider2D>().size = new Vector2(2.2f, 0.7f);
        sensor.GetComponent<BoxCollider2D>().isTrigger = true;
        // Layer 0 and layer 17 make the mask 1 | 131072 = 131073: default objects and other
        // draggable blocks.
        Set(sensor.GetComponent<CollisionObserver>(), "layerMask", (LayerMask)(1 << 0 | 1 << LayerDraggable));
        GameObject glow = Make("Glow", 0, 0, block.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(PlatformPulsate));
        glow.layer = LayerIgnoreRaycast;
        glow.GetComponent<SpriteRenderer>().sprite = Art("glow", 2, 0.5f);
        glow.GetComponent<BoxCollider2D>().size = new Vector2(2, 0.5f);
        glow.GetComponent<PlatformPulsate>().sparklesPrefab = sparklesPrefab;
        glow.GetComponent<PlatformPulsate>().scaleOnBounce = true;
        // Draggable is added last, once the glow exists, and gets the glow's collider.
        block.AddComponent<Draggable>().ballCollider = glow.GetComponent<BoxCollider2D>();
        return block;
    }

    // A Collectable: a trigger on a kinematic body, caught by what enters it while the level plays.
    static GameObject Buddy(string name, float x, float y) {
        GameObject buddy = Make(name, x, y, null, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource));
        // A trigger circle on a kinematic body, so it catches what enters it without being pushed.
        buddy.GetComponent<CircleCollider2D>().isTrigger = true;
        buddy.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Particles(buddy, 1, false, false);
        // Collectable is added after its particles, Animator and AudioSource.
        buddy.AddComponent<Collectable>().audioSamples = new List<AudioClip> { Clip("collect") };
        return buddy;
    }
}

// The level-complete menu's animation: its buttons are in sight only while levelComplete is set.
public class LevelCompleteAnimation : MonoBehaviour {
    void Update() {
        // The child is found by the name "Buttons" given in Scenes. Its visibility is set again
        // every frame from the Animator's flag.
        transform.Find("Buttons").gameObject.SetActive(GetComponent<Animator>().GetBool("levelComplete"));
    }
}

// The wall's "destructed" animation (an asset, the editor's part): it turns the wall's collider off.
public class DestructedAnimation : MonoBehaviour {
    void Update() {
        // The collider is only ever turned off here. Clearing the flag later does not turn it back
        // on.
        if (GetComponent<Animator>().GetBool("destructed")) GetComponent<BoxCollider2D>().enabled = false;
    }
}
