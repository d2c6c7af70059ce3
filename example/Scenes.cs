/*
 * Builds the two scenes in code. Register puts PetRoom and Level into Engine.scenes under build
 * indices 0 and 1, and the engine runs one of them when a scene load is due. Each scene creates
 * objects through the small helpers at the bottom, sets the scripts' public fields directly, and
 * wires UI events to script methods with lambdas. Prefabs are built the same way and then taken
 * out of the scene by Engine.MakePrefab, so they serve only as templates. Fill supplies
 * placeholders for script fields left empty.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the engine's scene and prefab files would hold: the objects of the pet room (build index 0)
/// and the level (build index 1), their inspector values and their wiring. Sprites and clips are
/// blank placeholders named after what they show.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The tutorial text is read once from Tutorials.txt in the program's folder, and every popup
    /// in both scenes shares it. If the file is missing, Scenes fails with a
    /// TypeInitializationException.
    /// </summary>
    static readonly TextAsset tutorials = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Tutorials.txt")));

    public static void Register()
    {
        // The keys are the build indices passed to SceneManager.LoadScene. The engine runs the
        // matching method at the end of a frame, then calls Awake on the root objects in the order
        // they were made.
        Engine.scenes[0] = PetRoom;
        Engine.scenes[1] = Level;
    }

    static void PetRoom()
    {
        Add<Camera>(Obj("Main Camera", null, 0, 0, "MainCamera"));
        Add<EventSystem>(Obj("EventSystem"));
        Add<GameController>(Obj("GameController")).mainMixer = new AudioMixer("Volume");

        // The room pet stands at (0, -2), the same point given to centerRoomPos below.
        GameObject pet = Pet(0, -2);
        PetAppearance look = pet.GetComponent<PetAppearance>();
        PetController control = Add<PetController>(pet);
        control.moveSpeed = 0.1f;
        control.centerRoomPos = new Vector2(0, -2);
        control.crumbs = Particles("Crumbs");
        control.energyColor = new Color(1, 0.8f, 0);
        control.landColor = new Color(0.2f, 0.8f, 0.2f);
        control.airColor = new Color(0.3f, 0.6f, 1);
        // The room pet gets only a trigger circle and no Rigidbody2D; the level's pet gets the
        // physics.
        Add<CircleCollider2D>(pet).isTrigger = true;
        // Obj adds the parent's position, so the indicator starts at (0, -2.8), just below the
        // pet, and stays its child.
        GameObject moodObj = Obj("MoodIndicator", pet, 0, -0.8f);
        Add<SpriteRenderer>(moodObj).sprite = new Sprite("bubble");
        MoodIndicator mood = Fill(Add<MoodIndicator>(moodObj));
        mood.icon = Renderer("Icon", moodObj, "hungry");
        mood.not = Renderer("Not", moodObj, "not");
        mood.icons = new[] { new Sprite("hungry"), new Sprite("energy"), new Sprite("land"), new Sprite("air") };

        GameObject canvas = Ui("MainCanvas", null, "MainCanvas");
        PetUI ui = Fill(Add<PetUI>(canvas));
        GameObject top = ui.topMenu = Ui("TopMenu", canvas);
        // The three panels start inactive; ui.panels lists them in the order feed, customize,
        // settings.
        GameObject feed = Ui("FeedPanel", canvas, active: false);
        GameObject customize = Ui("CustomizePanel", canvas, active: false);
        GameObject settings = Ui("SettingsPanel", canvas, active: false);
        ui.panels = new[] { feed, customize, settings };
        control.feedPanel = feed;
        control.customizationPanel = customize;
        // This one tooltip label is shared by all four furniture pieces made at the end.
        Text tooltip = Label("StatTooltip", canvas);

        // The number is the tutorialLine of each popup: 0, 1, 3, 4 and 5 here and 6 in the level,
        // with the feed popup's altLine set to 2. Only the welcome popup starts shown.
        TutorialPopup welcome = Popup("WelcomePopup", canvas, 0, true);
        TutorialPopup feedTutorial = Popup("FeedPopup", canvas, 1);
        feedTutorial.checkBerries = true;
        feedTutorial.altLine = 2;
        feedTutorial.feedPanel = feed;
        look.growthPopup1 = Popup("GrowthPopup1", canvas, 3);
        look.growthPopup2 = Popup("GrowthPopup2", canvas, 4);
        // Popup returns the inner TutorialPopup, so its parent is taken to give the furniture the
        // outer object, the one that starts inactive.
        GameObject furnitureTutorial = Popup("FurniturePopup", canvas, 5).transform.parent.gameObject;

        // The Feed listeners are added in this order: open the feed panel, fill the berry counts
        // and the stat texts, then pass the feed tutorial's outer object to ActivateTutorial.
        Hover<ResizeButton>(Button("Feed", top, () => ui.ActivatePanel(feed), ui.SetBerryAmounts, ui.SetStatText,
            () => ui.ActivateTutorial(feedTutorial.transform.parent.gameObject)));
        Hover<ResizeButton>(Button("Customize", top, () => ui.ActivatePanel(customize), ui.SetCustomizeOptions));
        Hover<ResizeButton>(Button("Settings", top, () => ui.ActivatePanel(settings)));
        // Hover sets sizes only for ResizeButton, so the Play button's rotation amount is set
        // here. Play asks for build index 1, the Level scene.
        Hover<RotateButton>(Button("Play", top, () => ui.LoadScene(1))).rotateAmt = 10;

        ui.inventory = Ui("Inventory", canvas);
        // No field here points at these four inventory labels; they exist only under ui.inventory.
        foreach (string amount in new[] { "EnergyBerries", "LandBerries", "AirBerries", "Coins" })
        {
            Label(amount, ui.inventory);
        }

        // The numbers 0, 1 and 2 follow the sprite order given to Berry: energy, land, air.
        Button("EnergyBerry", feed, () => ui.CreateBerry(0));
        Button("LandBerry", feed, () => ui.CreateBerry(1));
        Button("AirBerry", feed, () => ui.CreateBerry(2));
        ui.energyAmt = Label("EnergyAmount", feed);
        ui.landAmt = Label("LandAmount", feed);
        ui.airAmt = Label("AirAmount", feed);
        ui.energyText = Label("EnergyStat", feed);
        ui.landText = Label("LandStat", feed);
        ui.airText = Label("AirStat", feed);
        Button("Back", feed, ui.DeactivatePanel);
        // The room's berry prefab gets a spread from (-8, -4) to (8, 4), while the level's berry
        // gets zero for both.
        ui.berryObject = Berry(new Vector2(-8, -4), new Vector2(8, 4));
        ui.berryParticles = Particles("Sparkles");

        Button("PartLeft", customize, ui.SetBodyPartLeft);
        Button("PartRight", customize, ui.SetBodyPartRight);
        Button("HatLeft", customize, ui.SetHatLeft);
        Button("HatRight", customize, ui.SetHatRight);
        // All three colour sliders ignore the new value and call SaveColor.
        ui.sliderR = Slider("Red", customize, v => ui.SaveColor());
        ui.sliderG = Slider("Green", customize, v => ui.SaveColor());
        ui.sliderB = Slider("Blue", customize, v => ui.SaveColor());
        ui.bodyPartText = Label("PartName", customize);
        ui.hatName = Label("HatName", customize);
        ui.hatImg = Add<Image>(Ui("HatImage", customize));
        // Only the HatCost transform is kept; its image and two labels are reached through it.
        GameObject cost = Ui("HatCost", customize);
        ui.hatCost = cost.transform;
        Add<Image>(Ui("CostBerry", cost));
        Label("BerryCost", cost);
        Label("CoinCost", cost);
        Button("Buy", customize, ui.BuyHat);
        Button("Back", customize, ui.DeactivatePanel);

        ui.volumeSlider = Slider("Volume", settings, ui.SetVolume);
        Button("Reset", settings, ui.ResetData);
        Button("Quit", settings, ui.ExitGame);
        Button("Back", settings, ui.DeactivatePanel);

        // There is one goal per Furniture.Stat, taken in order 0 to 3 by the cast below.
        int[] goals = { 50, 200, 20, 20 };
        for (int i = 0; i < 4; i++)
        {
            var stat = (Furniture.Stat)i;
            // The pieces sit at y 1 and x -6, -2, 2 and 6. Each is named after its stat's enum
            // member, followed by Furniture.
            GameObject item = Obj(stat + "Furniture", null, -6 + 4 * i, 1);
            Add<SpriteRenderer>(item);
            Furniture furniture = Add<Furniture>(item);
            furniture.stat = stat;
            furniture.statText = tooltip;
            furniture.noteSprite = new Sprite("note");
            furniture.sprite1 = new Sprite(stat + "Half");
            furniture.sprite2 = new Sprite(stat + "Full");
            // The chained assignment gives all four goals of a piece the same number; the third
            // piece, i = 2, gets 20 for each.
            furniture.highScoreGoal = furniture.totalScoreGoal = furniture.coinGoal = furniture.berryGoal = goals[i];
            furniture.tutorial = furnitureTutorial;
        }
    }

    static void Level()
    {
        // Obj gives z = -10 to every object tagged MainCamera.
        GameObject cam = Obj("Main Camera", null, 0, 0, "MainCamera");
        Add<Camera>(cam);
        Add<CameraController>(cam);
        Add<EventSystem>(Obj("EventSystem"));
        // The destroyer is made as a child of the camera, 7 below it, with a trigger 30 wide and 1
        // tall.
        GameObject destroyer = Obj("Destroyer", cam, 0, -7);
        BoxCollider2D bottom = Add<BoxCollider2D>(destroyer);
        bottom.isTrigger = true;
        bottom.size = new Vector2(30, 1);
        Add<ObjectDestroyer>(destroyer);
        GameObject background = Obj("Background");
        // The background sprite is 20 by 40 world units, not the default 1 by 1.
        Add<SpriteRenderer>(background).sprite = new Sprite("hills", 20, 40);
        Add<ParallaxScroll>(background).parallaxSpeed = 0.5f;
        SpriteRenderer sky = Renderer("Sky", null, "sky");

        // The level pet stands at (0, -4) and, unlike the room pet, gets a Rigidbody2D and a 0.8
        // square box.
        GameObject pet = Pet(0, -4);
        Add<Rigidbody2D>(pet);
        Add<BoxCollider2D>(pet).size = new Vector2(0.8f, 0.8f);

        GameObject canvas = Ui("MainCanvas", null, "MainCanvas");
        // Fill runs before the AudioSource is added, and it fills only GameUI's own fields.
        GameUI gameUI = Fill(Add<GameUI>(canvas));
        // The 3-second length sets how long this AudioSource reports isPlaying after Play.
        Add<AudioSource>(canvas).clip = new AudioClip("intro", 3);
        Text time = Label("Time", canvas);
        GameObject bar = Ui("EnergyBar", canvas);
        gameUI.introText = Ui("IntroText", canvas);
        Add<Text>(gameUI.introText).text = "Climb!";
        Add<Animator>(gameUI.introText);
        gameUI.gameOverPanel = Ui("GameOverPanel", canvas);
        Add<Animator>(gameUI.gameOverPanel);
        gameUI.resultsText = Label("Results", gameUI.gameOverPanel);
        Button("Home", gameUI.gameOverPanel, () => gameUI.LoadScene(0));
        Button("Retry", gameUI.gameOverPanel, () => gameUI.LoadScene(1));
        Popup("LevelPopup", canvas, 6, true);

        // Fill gives PlayerController its placeholder sprites and 30-second clips before its
        // numbers are set.
        PlayerController player = Fill(Add<PlayerController>(pet));
        player.energyBarContents = Ui("Contents", bar).transform;
        player.rechargeTime = 1;
        player.baseMoveForce = 50;
        player.baseJumpForce = 300;
        player.horBounds = 7;

        LevelController level = Add<LevelController>(Obj("LevelController", null, 0, 0, "LevelController"));
        level.platformPrefab = Platform();
        level.rowPrefab = Engine.MakePrefab(Obj("Row"));
        // Add<BoxCollider2D> is passed as a method, so Prop can make the collider and set
        // isTrigger on whichever collider type it gets.
        level.spikePrefab = Prop("Spike", "Enemy", true, Add<BoxCollider2D>);
        level.wallPrefab = Prop("Wall", "Untagged", false, Add<BoxCollider2D>);
        level.owie = Prop("Owie", "Enemy", true, Add<CircleCollider2D>);
        Add<Rigidbody2D>(level.owie);
        level.berry = Berry(Vector2.zero, Vector2.zero);
        // The warning image is a UI prefab with no parent.
        level.warningImg = Add<Image>(Engine.MakePrefab(Ui("Warning", null)));
        level.warningImg.sprite = new Sprite("warning");
        level.horOffset = 3;
        level.vertOffset = 2.5f;
        level.longChance = 4;
        level.platChance = 6;
        level.wallX = 8;
        level.spawnX = 6;
        level.spawnYOffset = 2;
        level.levelTime = 60;
        level.timeText = time;
        level.sky = sky;
        level.sunsetCol = new Color(1, 0.6f, 0.4f);
        level.nightCol = new Color(0.1f, 0.1f, 0.3f);
        level.skyFadeTime = 2;
    }

    /// <summary>The pet as both scenes have it: the body sprite is child 0 and holds the other parts.</summary>
    static GameObject Pet(float x, float y)
    {
        GameObject pet = Obj("Pet", null, x, y, "Player");
        GameObject body = Obj("Body", pet);
        // Fill comes before the renderers are set. It touches only Sprite and AudioClip fields, so
        // the renderers are unaffected, but it replaces every clip field, so a PetAppearance clip
        // set before this line would be lost.
        PetAppearance look = Fill(Add<PetAppearance>(pet));
        look.maxTiny = 5;
        look.maxReg = 10;
        look.bodySr = Add<SpriteRenderer>(body);
        look.bodySr.sprite = new Sprite("body");
        look.eyesSr = Renderer("Eyes", body, "eyes");
        look.beakSr = Renderer("Beak", body, "tinyBeak");
        look.wingSr = Renderer("Wing", body, "tinyWing");
        look.footSr1 = Renderer("Foot1", body, "tinyFoot1");
        look.footSr2 = Renderer("Foot2", body, "tinyFoot2");
        // The hat renderer starts with no sprite, matching hat 0.
        look.hatSr = Renderer("Hat", body, null);
        look.growthParticles = Particles("Growth");
        // Each hat's arguments are its index, name, berry cost, coin cost, berry type and whether
        // its colour can be changed. Goggles, for example, cost 3 berries of type 2 and 20 coins.
        look.hats = new[] { Hat(0, "No Hat", 0, 0, 0, false), Hat(1, "Cap", 2, 5, 0, true),
            Hat(2, "Boots", 5, 10, 1, false), Hat(3, "Goggles", 3, 20, 2, true) };
        Add<Animator>(pet);
        Add<AudioSource>(pet).clip = new AudioClip("chirp", 0.5f);
        return pet;
    }

    static Hat Hat(int index, string name, int berryCost, int coinCost, int berryType, bool customizeColor)
    {
        Hat hat = ScriptableObject.CreateInstance<Hat>();
        hat.index = index;
        hat.name = name;
        // Hat 0 has no sprite, and every other hat's sprite is named after the hat.
        hat.sprite = index == 0 ? null : new Sprite(name);
        hat.berryCost = berryCost;
        hat.coinCost = coinCost;
        hat.berryType = (Berry.BerryType)berryType;
        hat.customizeColor = customizeColor;
        return hat;
    }

    static GameObject Berry(Vector2 min, Vector2 max)
    {
        // Prop lowercases the name, so the sprite is named berry; the prefab is tagged Collectable
        // and has a trigger circle.
        GameObject berry = Prop("Berry", "Collectable", true, Add<CircleCollider2D>);
        Berry script = Add<Berry>(berry);
        script.berrySprites = new[] { new Sprite("energyBerry"), new Sprite("landBerry"), new Sprite("airBerry") };
        script.minPos = min;
        script.maxPos = max;
        Add<Rigidbody2D>(berry);
        return berry;
    }

    static GameObject Platform()
    {
        GameObject platform = Obj("Platform");
        platform.layer = LayerMask.NameToLayer("Platform");
        Platform script = Add<Platform>(platform);
        script.moveSpeed = 1;
        script.fallTime = 1;
        script.coinPrefab = Prop("Coin", "Collectable", true, Add<CircleCollider2D>);
        script.coinChance = 3;
        script.coinOffest = 0.75f;
        script.normalColor = new Color(0.6f, 0.4f, 0.2f);
        script.fallingColor = new Color(0.8f, 0.3f, 0.3f);
        script.movingColor = new Color(0.3f, 0.5f, 0.9f);
        Add<Rigidbody2D>(platform).isKinematic = true;
        // The solid box is 3 by 0.5, and the trigger made next is 3.2 by 0.4, a little wider and
        // thinner.
        Add<BoxCollider2D>(platform).size = new Vector2(3, 0.5f);
        BoxCollider2D edge = Add<BoxCollider2D>(platform);
        edge.isTrigger = true;
        edge.size = new Vector2(3.2f, 0.4f);
        Add<PlatformEffector2D>(platform);
        Add<Animation>(platform);
        Renderer("Sprite", platform, "platform");
        // MakePrefab takes the whole tree out of the scene, so the Sprite child has to be made
        // before this call.
        return Engine.MakePrefab(platform);
    }

    /// <summary>A prefab with a sprite of its own name, a tag and a collider.</summary>
    static GameObject Prop<T>(string name, string tag, bool trigger, Func<GameObject, T> collider) where T : Collider2D
    {
        GameObject prop = Obj(name, null, 0, 0, tag);
        Add<SpriteRenderer>(prop).sprite = new Sprite(name.ToLower());
        collider(prop).isTrigger = trigger;
        return Engine.MakePrefab(prop);
    }

    static ParticleSystem Particles(string name) => Add<ParticleSystem>(Engine.MakePrefab(Obj(name)));

    /// <summary>A parent with a child TutorialPopup, its Text and an OK button that unpauses and hides it.</summary>
    static TutorialPopup Popup(string name, GameObject canvas, int line, bool activeOnStart = false)
    {
        // The outer object carries the start state. The Tutorial child itself is always active, so
        // showing or hiding the root shows or hides the popup.
        GameObject root = Ui(name, canvas, active: activeOnStart);
        TutorialPopup popup = Add<TutorialPopup>(Ui("Tutorial", root));
        popup.tutorialLine = line;
        popup.activeOnStart = activeOnStart;
        popup.textFile = tutorials;
        popup.textObject = Label(name + "Text", root);
        // The OK button first calls Unpause, then deactivates the outer object.
        Button("OK", root, popup.Unpause, () => root.SetActive(false));
        return popup;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        // The position is fixed once, from the parent's position at creation plus x and y. For
        // example, the mood indicator under the pet at (0, -2) lands at (0, -2.8, 0).
        g.transform.position = (parent?.transform.position ?? Vector3.zero) + new Vector3(x, y, tag == "MainCamera" ? -10 : 0);
        return g;
    }

    static GameObject Ui(string name, GameObject parent, string tag = "Untagged", bool active = true)
    {
        // UI objects get a RectTransform and no position. The active argument sets activeSelf, so
        // a panel can start hidden.
        var g = new GameObject(name, new RectTransform()) { tag = tag, activeSelf = active };
        g.transform.parent = parent?.transform;
        return g;
    }

    static T Add<T>(GameObject g) where T : Component, new() => g.AddComponent<T>();

    static SpriteRenderer Renderer(string name, GameObject parent, string sprite)
    {
        SpriteRenderer renderer = Add<SpriteRenderer>(Obj(name, parent));
        // A null name gives no sprite at all rather than a placeholder.
        renderer.sprite = sprite == null ? null : new Sprite(sprite);
        return renderer;
    }

    static Text Label(string name, GameObject parent) => Add<Text>(Ui(name, parent));

    static GameObject Button(string name, GameObject parent, params Action[] calls)
    {
        GameObject g = Ui(name, parent);
        ((RectTransform)g.transform).sizeDelta = new Vector2(160, 60);
        Button button = Add<Button>(g);
        foreach (Action call in calls)
        {
            button.onClick.AddListener(call);
        }
        return g;
    }

    static T Hover<T>(GameObject button) where T : ButtonEffect, new()
    {
        T effect = Add<T>(button);
        // Only ResizeButton gets settings here, 20 wider and 10 taller; other effects keep their
        // defaults unless the caller sets them.
        if (effect is ResizeButton resize)
        {
            resize.deltaWidth = 20;
            resize.deltaHeight = 10;
        }
        return effect;
    }

    static Slider Slider(string name, GameObject parent, Action<float> call)
    {
        Slider slider = Add<Slider>(Ui(name, parent));
        slider.onValueChanged.AddListener(call);
        return slider;
    }

    /// <summary>Gives every empty sprite and clip field a blank placeholder named after the field.</summary>
    static T Fill<T>(T script)
    {
        // The fields come from typeof(T), the type named at the call, and only public ones are
        // listed.
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            // A sprite already set is kept; an empty one gets a placeholder named after the field.
            if (field.FieldType == typeof(Sprite) && field.GetValue(script) == null)
            {
                field.SetValue(script, new Sprite(field.Name));
            }
            else if (field.FieldType == typeof(AudioClip))
            {
                // Every AudioClip field is replaced with a 30-second placeholder, set or not, so
                // clips have to be assigned after Fill.
                field.SetValue(script, new AudioClip(field.Name, 30));
            }
        }
        return script;
    }
}
