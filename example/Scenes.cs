/*
 * Registers builders for the Start and Main scenes with Engine and builds each from code. Make
 * creates every root inactive and puts every other object under its parent. Components are added
 * and their serialized fields are filled by name through Inspector.Set. Only after that are the
 * roots switched on. Start holds only the splash, which is given Main as its scene name. Main
 * holds the camera, a canvas with the dialog root, the hit-text pool and the stick, and one object
 * per manager.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes, built as loading them in Unity builds them: every object is made and
/// set up first, then the roots come alive in order.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The stick's touch area is the only object either builder puts on this layer, so the mask 1
    /// &lt;&lt; 8 = 256 given to StickDrager matches only that area.
    /// </summary>
    public const int StickLayer = 8;

    public static void Register()
    {
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Main", BuildMain);
    }

    /// <summary>
    /// A root starts inactive so none of its components come alive before setup ends. A child stays
    /// active itself but is inactive in the hierarchy until its root is switched on. SetParent with
    /// false keeps the child's local values instead of its world position.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent, false);
        return go;
    }

    private static void BuildStart()
    {
        GameObject splash = Make("UIStarting");
        Inspector.Set(splash.AddComponent<UIStarting>(), "sceneName", "Main");
        // The splash is the whole Start scene, so it is switched on as soon as its one field is
        // set.
        splash.SetActive(true);
    }

    /// <summary>
    /// Sample count is seconds times 44100, mono, truncated to an int: 0.2 s gives 8820 samples and
    /// 1.5 s gives 66150.
    /// </summary>
    private static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    private static Image UiImage(string name, Transform parent, Vector3 position)
    {
        GameObject go = Make(name, parent);
        go.transform.position = position;
        return go.AddComponent<Image>();
    }

    private static void BuildMain()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        RuntimeAnimatorController shake = new RuntimeAnimatorController();
        // The controller gets a single 0.3 s clip, written to its m_Clips field by name, before
        // the Animator takes it.
        Inspector.Set(shake, "m_Clips", new[] { new AnimationClip { name = "anim_vibrate", length = 0.3f } });
        camera.AddComponent<Animator>().runtimeAnimatorController = shake;
        Inspector.Set(camera.AddComponent<MainCamera>(), "clamp", new Vector2(5, 3));

        GameObject canvas = Make("Canvas");
        // UIManager sits on Dialogs, so every dialog becomes a child of this object; ScreenPrinter
        // lists the dialogs by walking these children.
        Make("Dialogs", canvas.transform).AddComponent<UIManager>();
        // This transform is handed to GameManager as uiPool below, and ScreenPrinter prints any
        // non-empty texts under it as hit texts.
        Transform pool = Make("UIPool", canvas.transform).transform;

        GameObject stickObject = Make("Stick", canvas.transform);
        Transform stickRoot = Make("StickRoot", canvas.transform).transform;
        stickRoot.position = new Vector3(-12, -6, 0);
        // Every stick part is placed at StickRoot's position (-12, -6, 0), so the stick starts out
        // sitting on its root.
        stickObject.transform.position = stickRoot.position;
        Image stick = UiImage("stick", stickObject.transform, stickRoot.position);
        // The area is a child of the stick image and carries a circle collider of radius 3 on
        // StickLayer; it is the only thing the clampLayer mask can hit.
        GameObject area = Make("area", stick.transform);
        area.layer = StickLayer;
        area.AddComponent<CircleCollider2D>().radius = 3;
        Image clamp = UiImage("clamp", stick.transform, stickRoot.position);
        Image handle = UiImage("handle", stickObject.transform, stickRoot.position);
        Image looker = UiImage("looker", stickObject.transform, stickRoot.position);
        StickDrager drager = stickObject.AddComponent<StickDrager>();
        // Fields are set by their names as strings, so each name must match the component's field
        // exactly, including the capitals in stickCLamp.
        Inspector.Set(drager, "root", stickRoot);
        Inspector.Set(drager, "stick", stick);
        Inspector.Set(drager, "handle", handle);
        Inspector.Set(drager, "looker", looker);
        Inspector.Set(drager, "stickCLamp", clamp);
        Inspector.Set(drager, "clampLayer", (LayerMask)(1 << StickLayer));

        GameObject game = Make("GameManager");
        GameManager gameManager = game.AddComponent<GameManager>();
        Inspector.Set(gameManager, "isSave", true);
        Inspector.Set(gameManager, "uiPool", pool);

        Make("CharacterManager").AddComponent<CharacterManager>();
        Make("CurrencyManager").AddComponent<CurrencyManager>();
        Make("TutorialManager").AddComponent<TutorialManager>();
        Make("EquiptmentManger").AddComponent<EquiptmentManger>();

        GameObject audio = Make("AudioManager");
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        audioManager.sound = Make("sound", audio.transform).AddComponent<AudioSource>();
        audioManager.music = Make("music", audio.transform).AddComponent<AudioSource>();

        SoundManager sounds = Make("SoundManager").AddComponent<SoundManager>();
        sounds.bgHipHopMusic = Clip("bgHipHopMusic", 30);
        sounds.bgStadiumAmosphere = Clip("bgStadiumAmosphere", 20);
        sounds.sfxBell = Clip("sfxBell", 1.5f);
        sounds.sfxBubble = Clip("sfxBubble", 0.5f);
        sounds.sfxClick = Clip("sfxClick", 0.2f);
        sounds.sfxComplete = Clip("sfxComplete", 1);
        sounds.sfxParrot = Clip("sfxParrot", 2);
        sounds.sfxPunch = Clip("sfxPunch", 0.3f);
        sounds.sfxUnlock = Clip("sfxUnlock", 1);

        // Three coin packs are offered; only the third sets isRemoveAds.
        Make("PurchasingManager").AddComponent<PurchasingManager>().products = new[]
        {
            new Products { id = "coins_1000", price = "$0.99", value = 1000 },
            new Products { id = "coins_6000", price = "$4.99", value = 6000 },
            new Products { id = "coins_15000_no_ads", price = "$9.99", value = 15000, isRemoveAds = true }
        };
        Make("Admanager").AddComponent<Admanager>();

        // Turning the roots on is the last step, so every component, field and child exists before
        // any root becomes active.
        foreach (GameObject root in Engine.Roots) root.SetActive(true);
    }
}
