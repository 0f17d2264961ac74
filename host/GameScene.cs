/*
 * Builds the whole game scene in code: it creates every object under the names and parent paths
 * the game's scripts look up, fills their Inspector fields with blank placeholder materials,
 * textures and clips, and hooks each button's click to a manager method. The helpers Make, Ui,
 * Label, Btn and Canvas create objects, and each returns the new object so that calls can be
 * nested to build a child under it. The helpers Text and OnClick find children by a path under a
 * given root, so they only work once those children exist. Build runs before Engine.Begin, so
 * every field is set before any behaviour wakes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, as the engine would load it: the objects the scripts find by name or are wired
/// to, with blank placeholder art, the Inspector fields the scripts read, and each button calling
/// what its name says. Built in an order whose Awake and Start calls find what they need.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Engine.Added only wakes a behaviour once Engine.Begin has set begun, so no Awake runs while
    /// this method builds the scene. Program.Main calls Build first, so every assignment below is
    /// in place when the first Awake reads it.
    /// </summary>
    public static void Build()
    {
        // Prefabs are active children of an inactive root: Find misses them, and copies come out active.
        Transform prefabs = Make("Prefabs", null).transform;
        // Every object made under this root afterwards is inactive in the hierarchy, so
        // Engine.Begin skips its behaviours.
        prefabs.gameObject.SetActive(false);
        // The mouse prefab's root is its pivot "Mouse"; the tagged body and its bones sit below
        // it.
        GameObject mousePrefab = Mouse(prefabs);
        GameObject cakePrefab = Make("Cake", prefabs, typeof(Renderer));
        GameObject effect1Prefab = Make("Effect1", prefabs);
        // The "hit" clip goes on the Effect1Obj child, not on the Effect1 root, because only the
        // child has an Animation.
        Clips(Make("Effect1Obj", effect1Prefab.transform, typeof(Renderer), typeof(Animation)), ("hit", 0.33f, false));
        // Range(0, 10) gives 0 to 9, so the number glyph holds eleven hidden children, n0 to n9
        // and "rest", and one 0.2 second "apear" clip.
        GameObject numberPrefab = Glyphs("Number", prefabs, Enumerable.Range(0, 10).Select(n => "n" + n).Append("rest"), ("apear", 0.2f, false));
        // 26 capitals from 'A', ten digits from '0', then four punctuation names give 40 hidden
        // children and three half-second clips.
        GameObject letterPrefab = Glyphs("Letter", prefabs,
            Enumerable.Range('A', 26).Concat(Enumerable.Range('0', 10)).Select(c => ((char)c).ToString())
                .Concat(new[] { "Period", "Comma", "QuestionMark", "ExclamationMark" }),
            ("Ani1", 0.5f, false), ("Ani2", 0.5f, false), ("Ani3", 0.5f, false));
        // A ranking row is 900 by 80. Its rank, hammer image, user image, name and score sit at x
        // -400, -300, -200, 50 and 350.
        GameObject rankPartPrefab = Ui("RankPart", prefabs, 0, 0, 900, 80);
        Ui("RankHammerImage", rankPartPrefab.transform, -300, 0, 70, 70, typeof(Image));
        Ui("RankUserImage", rankPartPrefab.transform, -200, 0, 70, 70, typeof(RawImage));
        Label("RankNumText", rankPartPrefab.transform, -400, 0, 100, 70);
        Label("RankNameText", rankPartPrefab.transform, 50, 0, 400, 70);
        Label("RankScoreText", rankPartPrefab.transform, 350, 0, 200, 70);

        // The table: BG is turned so that the table's own X of 90 leaves it level; its collider's
        // top is 0.05 above it.
        GameObject bg = Make("BG", null);
        bg.transform.localPosition = new Vector3(0, 0.8f, 0);
        bg.transform.localEulerAngles = new Vector3(-90, 0, 0);
        // The table's Animation gets a looping one second "idle" clip and a 0.3 second "hit" clip.
        // The same Animation is handed to both hammers as bgAni below.
        GameObject table = Make("x003", bg.transform, typeof(BoxCollider), typeof(Animation));
        table.tag = "Table";
        table.transform.localEulerAngles = new Vector3(90, 0, 0);
        table.GetComponent<BoxCollider>().size = new Vector3(1.2f, 0.1f, 1.2f);
        Clips(table, ("idle", 1f, true), ("hit", 0.3f, false));
        Make("plate", table.transform);

        // The logo has "en" and "ko" children and a canvas with a text.
        GameObject logo = Make("Logo", null);
        Make("en", logo.transform);
        Make("ko", logo.transform);
        Label("Text", Ui("Canvas", logo.transform, 0, 0, 1000, 200).transform, 0, 0, 1000, 100);
        // The boss gauge is a UI rect found as BossInfo/HP/Gauge.
        Ui("Gauge", Make("HP", Make("BossInfo", null).transform).transform, 0, 0, 500, 100);
        // DebugText has a TextMesh and no renderer.
        Make("DebugText", null, typeof(TextMesh));

        Transform canvases = Make("Canvases", null).transform;
        // The three menu canvases sit 1.75 above the origin. Canvas1 is 0.5 ahead, and Canvas2 and
        // Canvas3 are 0.8 to either side, turned 30 degrees towards the centre.
        canvases.localPosition = new Vector3(0, 1.75f, 0);
        Transform canvas1 = Canvas("Canvas1", canvases, new Vector3(0, 0, 0.5f), 0);
        Label("TimeText", Ui("TimePannel", canvas1, 0, 300, 400, 100).transform, 0, 0, 400, 100);
        Transform shop = Ui("SelectHammerPannel", canvas1, 0, 0, 1000, 800).transform;
        Label("HammerText", shop, 0, 300, 600, 80);
        Label("HammerSizeText", shop, 0, 200, 600, 60);
        Label("HammerPowerText", shop, 0, 120, 600, 60);
        Label("SkillText", shop, 0, 40, 600, 60);
        Label("HammerCoinsText", shop, 0, -40, 600, 60);
        Ui("LockIcon", shop, 0, -150, 100, 100, typeof(Image));
        Btn("PrevBtn", shop, -400, 0, 120, 120);
        Btn("NextBtn", shop, 400, 0, 120, 120);
        // StartBtn and BuyBtn share one rectangle. HammerManager receives both objects as
        // startButton and buyButton.
        Btn("StartBtn", shop, 0, -280, 300, 100, 2);
        // BuyBtn has no label id, so its label is made here as a plain Text. HammerManager reaches
        // it as "BuyBtn/Text".
        Label("Text", Btn("BuyBtn", shop, 0, -280, 300, 100).transform, 0, 0, 300, 100);
        Label("Text", Ui("MsgWindow", shop, 0, 0, 600, 200, typeof(Image)).transform, 0, 0, 600, 200, 21);
        Transform board = Ui("RankingPannel", canvas1, 0, 400, 1000, 800).transform;
        Btn("LeftBtn", board, -450, -400, 80, 160);
        Btn("RightBtn", board, 450, -400, 80, 160);
        Label("MessegeText", board, 0, -400, 600, 80);
        Transform setting = Ui("SettingPannel", canvas1, 0, 0, 1000, 800).transform;
        Transform resolution = Ui("ResolutionTab", setting, 0, 200, 800, 100).transform;
        // Only the Label follows the language, with id 12. Its Text sibling has no id, so its
        // content comes from whatever script sets it.
        Label("Label", resolution, -150, 0, 300, 100, 12);
        Label("Text", resolution, 150, 0, 150, 100);
        // These PrevBtn and NextBtn names repeat the shop's and the language tab's. OnClick
        // searches under a given root, so each pair is found separately.
        Btn("PrevBtn", resolution, 0, 0, 80, 80);
        Btn("NextBtn", resolution, 300, 0, 80, 80);
        Transform vibration = Ui("ViberationTab", setting, 0, 50, 800, 100).transform;
        Label("Label", vibration, -150, 0, 300, 100, 13);
        Label("Text", vibration, 150, 0, 150, 100, 14);
        Btn("Btn", vibration, 300, 0, 80, 80);
        Transform language = Ui("LanguageTab", setting, 0, -100, 800, 100).transform;
        Label("Text", language, 150, 0, 150, 100, 11);
        Btn("PrevBtn", language, 0, 0, 80, 80);
        Btn("NextBtn", language, 300, 0, 80, 80);
        Btn("TitleBtn", setting, 0, -280, 300, 100, 10);
        // Canvas2 is built inline as the score menu's parent and is not kept.
        Transform scoreMenu = Ui("ScoreMenuPannel", Canvas("Canvas2", canvases, new Vector3(0.8f, 0, 0.3f), 30), 0, 0, 1000, 800).transform;
        // Label returns the new object, so HammerGetCoinsText is made as a child of the score
        // menu's TimeText, 60 units below it.
        Label("HammerGetCoinsText", Label("TimeText", scoreMenu, 0, 200, 600, 80).transform, 0, -60, 600, 60);
        Label("CoinsText", scoreMenu, 0, 0, 600, 80);
        Btn("RetryBtn", scoreMenu, 0, -250, 300, 100, 3);
        Transform navi = Ui("NaviPannel", Canvas("Canvas3", canvases, new Vector3(-0.8f, 0, 0.3f), -30), 0, 0, 1000, 800).transform;
        Label("UserNameText", navi, 100, 300, 500, 80);
        Ui("UserImage", navi, -300, 300, 150, 150, typeof(RawImage));
        Label("CoinsText", navi, 0, 150, 600, 80);
        Label("BestScoreText", navi, 0, 50, 600, 80);
        Btn("SelectHammerBtn", navi, 0, -100, 400, 100, 4);
        Btn("RankingBtn", navi, 0, -220, 400, 100, 8);
        Btn("SettingBtn", navi, 0, -340, 400, 100, 9);

        // The score display draws its digits from the number glyph prefab.
        Make("Score", null, typeof(ScoreManager)).GetComponent<ScoreManager>().numberPrefab = numberPrefab;
        // The two music clips are name-only placeholders from Clip.
        Make("BGMManager", null, typeof(BGMManager)).GetComponent<BGMManager>().bgmClips = new[] { Clip("BGM0"), Clip("BGM1") };

        // The camera rig: the headset's camera and both hands; the laser and its pointer go to the
        // hand that has the UI.
        GameObject rig = Make("CameraRig", null);
        GameObject cam = Make("Camera", rig.transform, typeof(Camera));
        // The camera is tagged MainCamera.
        cam.tag = "MainCamera";
        // The fade quad starts fully transparent black, with alpha 0, so it hides nothing until
        // SceneManager, which gets it as fadeRend, changes it.
        Renderer fade = Make("Fade", cam.transform, typeof(Renderer)).GetComponent<Renderer>();
        fade.sharedMaterial = new Material { color = new Color(0, 0, 0, 0) };
        // The ink plane hangs from the camera so that it stays in view. It goes to MouseManager as
        // blackInkPlaneRend.
        Renderer ink = Make("InkPlane", cam.transform, typeof(Renderer)).GetComponent<Renderer>();
        GameObject laser = Make("Laser", rig.transform, typeof(Renderer));
        GameObject pointer = Make("Pointer", rig.transform, typeof(Renderer));
        // Both hands get the one laser and the one pointer. The right hand is made first, so its
        // behaviour comes first in creation order.
        ControllerManager right = Hand("RightHand", HandType.right, rig.transform, laser, pointer);
        ControllerManager left = Hand("LeftHand", HandType.left, rig.transform, laser, pointer);

        Animation tableAnimation = table.GetComponent<Animation>();
        // Both hammers' SkillGauge renderers share this single material through sharedMaterial.
        var gauge = new Material { name = "Gauge" };
        Hammer hammerR = MakeHammer("HammerR", HandType.right, right, tableAnimation, gauge);
        Hammer hammerL = MakeHammer("HammerL", HandType.left, left, tableAnimation, gauge);

        // Seven effect behaviours share one object. Their prefabs are made under the inactive
        // root, so the prefabs' own objects never wake.
        GameObject effects = Make("EffectManager", null, typeof(Effect1), typeof(Effect2), typeof(Effect3), typeof(Effect4),
            typeof(Effect5), typeof(Effect7), typeof(SkillEffect));
        effects.GetComponent<Effect1>().effect1Prefab = effect1Prefab;
        effects.GetComponent<Effect2>().effect2Prefab = Make("Effect2", prefabs, typeof(Renderer));
        effects.GetComponent<Effect3>().effect3Prefab = Make("Effect3", prefabs, typeof(Renderer));
        effects.GetComponent<Effect4>().effect4Prefab = Make("Effect4", prefabs, typeof(Renderer));
        effects.GetComponent<Effect4>().effect4APrefab = Make("Effect4A", prefabs, typeof(Renderer));
        effects.GetComponent<Effect5>().effect5Prefab = Make("Effect5", prefabs, typeof(Renderer));
        effects.GetComponent<Effect7>().effect7Prefab = Make("Effect7", prefabs, typeof(Renderer));
        effects.GetComponent<SkillEffect>().skillEffectPrefab = Make("SkillEffect", prefabs, typeof(Renderer));
        effects.GetComponent<SkillEffect>().effectColor = new Color(1, 0.9f, 0.3f);
        // Effect6 gets an object of its own, and MouseManager keeps a reference to it as effect6.
        Effect6 effect6 = Make("Effect6", null, typeof(Effect6)).GetComponent<Effect6>();
        effect6.effect6Prefab = Make("Effect6", prefabs, typeof(Renderer));
        Make("Title3DTextManager", null, typeof(Title3DTextManager)).GetComponent<Title3DTextManager>().textPrefab = letterPrefab;
        // Plus100Coin and BlackInk start inactive and are handed to MouseManager below.
        GameObject plus100Coin = Make("Plus100Coin", null, typeof(Renderer));
        plus100Coin.SetActive(false);
        GameObject blackInk = Make("BlackInk", null, typeof(Renderer));
        blackInk.SetActive(false);

        // HammerManager starts before SceneManager hides the shop's message window it looks up;
        // Setting wakes after SceneManager, whose starting render scale it overwrites, and before
        // Language, so that the saved language is known when the logo is shown.
        GameObject manager = Make("GameManager", null, typeof(HammerManager), typeof(SceneManager), typeof(Setting), typeof(Language),
            typeof(PlayerInfo), typeof(MouseManager), typeof(Ranking), typeof(OculusPlatformManager), typeof(AudioSource));

        // Every GameManager component already exists here, so these fields can be filled before
        // Engine.Begin.
        HammerManager hm = manager.GetComponent<HammerManager>();
        hm.hammerR = hammerR;
        hm.hammerL = hammerL;
        hm.mat = new Material { name = "Hammer" };
        hm.matMetal = new Material { name = "HammerMetal" };
        // Each of these labels is looked up by name under the shop panel built above.
        hm.hammerText = Text(shop, "HammerText");
        hm.hammerSizeText = Text(shop, "HammerSizeText");
        hm.hammerPowerText = Text(shop, "HammerPowerText");
        hm.skillText = Text(shop, "SkillText");
        hm.hammerCoinsText = Text(shop, "HammerCoinsText");
        hm.lockIcon = shop.Find("LockIcon").gameObject;
        hm.startButton = shop.Find("StartBtn").gameObject;
        hm.buyButton = shop.Find("BuyBtn").gameObject;
        hm.buyButtonText = Text(shop, "BuyBtn/Text");
        // Every sound is a name-only AudioClip from Clip.
        hm.audioClipUnlock = Clip("Unlock");
        hm.audioClipUnlockError = Clip("UnlockError");
        hm.audioClipHammerHigh = Clip("HammerHigh");
        hm.audioClipHammerLow = Clip("HammerLow");
        hm.audioClipHammerSkill = Clip("HammerSkill");
        hm.audioClipGetCoin = Clip("GetCoin");

        MouseManager mm = manager.GetComponent<MouseManager>();
        // The hammers are listed right first, then left.
        mm.hammer = new[] { hammerR, hammerL };
        mm.mousePrefab = mousePrefab;
        mm.cakePrefab = cakePrefab;
        mm.mouseBodyMatNormal = new Material { name = "MouseBody" };
        mm.mouseFaceMatNormal = new Material { name = "MouseFace" };
        mm.mouseBodyMatCoin = new Material { name = "MouseBodyCoin" };
        mm.mouseFaceMatCoin = new Material { name = "MouseFaceCoin" };
        mm.mouseBodyMatHeart = new Material { name = "MouseBodyHeart" };
        mm.mouseFaceMatHeart = new Material { name = "MouseFaceHeart" };
        mm.acHeart = Clip("Heart");
        mm.acBomb = Clip("Bomb");
        mm.acHelmetBreak = Clip("HelmetBreak");
        mm.cakeDiffuseMap = new Texture2D { name = "Cake" };
        mm.cakeDiffuseHMap = new Texture2D { name = "CakeHeart" };
        mm.effect6 = effect6;
        // The coin sound plays through the AudioSource on GameManager itself, with its clip set to
        // "Coin".
        mm.audioSourceCoin = manager.GetComponent<AudioSource>();
        mm.audioSourceCoin.clip = Clip("Coin");
        mm.plus100Coin = plus100Coin;
        mm.blackInk = blackInk;
        mm.blackInkPlaneRend = ink;

        SceneManager sm = manager.GetComponent<SceneManager>();
        // The rig itself is the camera's pivot, and its Camera child is camObj.
        sm.camPivot = rig;
        sm.camObj = cam;
        sm.logo = logo;
        sm.fadeRend = fade;
        sm.hammerMgr = hm;
        sm.hammerR = hammerR;
        sm.hammerL = hammerL;

        Ranking ranking = manager.GetComponent<Ranking>();
        ranking.rankPartPrefab = rankPartPrefab;
        ranking.userImage = new Texture { name = "DefaultUser" };

        Setting settings = manager.GetComponent<Setting>();
        Language languages = manager.GetComponent<Language>();
        // The listeners are added last, after HammerManager, Ranking, Setting, Language and
        // SceneManager all exist.
        OnClick(shop, "PrevBtn", hm.SelectPrevHammer);
        OnClick(shop, "NextBtn", hm.SelectNextHammer);
        OnClick(shop, "BuyBtn", hm.BuyHammer);
        // Start grabs both hammers, right then left.
        OnClick(shop, "StartBtn", () =>
        {
            hammerR.GrabHammer();
            hammerL.GrabHammer();
        });
        OnClick(board, "LeftBtn", ranking.PrevPage);
        OnClick(board, "RightBtn", ranking.NextPage);
        OnClick(resolution, "PrevBtn", settings.PrevResolution);
        OnClick(resolution, "NextBtn", settings.NextResolution);
        OnClick(vibration, "Btn", settings.NextViberation);
        OnClick(language, "PrevBtn", languages.PrevLanguage);
        OnClick(language, "NextBtn", languages.NextLanguage);
        OnClick(setting, "TitleBtn", sm.GoToTitleScene);
        OnClick(scoreMenu, "RetryBtn", sm.GoToPlayScene);
        OnClick(navi, "SelectHammerBtn", sm.GoToSelectHammerScene);
        OnClick(navi, "RankingBtn", sm.GoToRankingScene);
        OnClick(navi, "SettingBtn", sm.GoToSettingScene);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's default local placement under
    /// the parent. A null parent puts it at the scene root.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
    {
        // RectTransform is prepended so that the cast on the next line holds for every Ui object.
        GameObject go = Make(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
        var rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(x, y);
        // The sizes are in canvas units. On a canvas scaled 0.001, a 400 by 100 panel measures 0.4
        // m by 0.1 m.
        rt.sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>A text; with a language id, one that follows the language.</summary>
    static GameObject Label(string name, Transform parent, float x, float y, float width, float height, int languageId = -1)
    {
        GameObject go = Ui(name, parent, x, y, width, height, typeof(Text));
        // An id of 0 already counts as a language id; only a negative id leaves the text plain.
        if (languageId >= 0) go.AddComponent<LanguageText>().id = languageId;
        return go;
    }

    static GameObject Btn(string name, Transform parent, float x, float y, float width, float height, int labelId = -1)
    {
        GameObject go = Ui(name, parent, x, y, width, height, typeof(Image), typeof(Button));
        // A button made without a label id gets no Text child. BuyBtn's label is added by hand for
        // that reason.
        if (labelId >= 0) Label("Text", go.transform, 0, 0, width, height, labelId);
        return go;
    }

    /// <summary>
    /// The path is relative to root and may go through several levels, as in "BuyBtn/Text".
    /// </summary>
    static void OnClick(Transform root, string path, Action call) => root.Find(path).GetComponent<Button>().onClick.AddListener(call);

    static Text Text(Transform root, string path) => root.Find(path).GetComponent<Text>();

    /// <summary>A world-space canvas a metre wide that the laser can hit.</summary>
    static Transform Canvas(string name, Transform parent, Vector3 position, float yaw)
    {
        // The BoxCollider is what the laser's raycast can hit.
        GameObject go = Ui(name, parent, 0, 0, 1000, 800, typeof(Canvas), typeof(GraphicRaycaster), typeof(BoxCollider));
        go.transform.localPosition = position;
        go.transform.localEulerAngles = new Vector3(0, yaw, 0);
        // At a scale of 0.001, the 1000 by 800 canvas measures 1 m by 0.8 m in the world. Its
        // collider of 1000 by 800 by 10 units is therefore 1 cm thick.
        go.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        go.GetComponent<BoxCollider>().size = new Vector3(1000, 800, 10);
        return go.transform;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Clips(GameObject go, params (string name, float length, bool loop)[] clips)
    {
        // Each clip is added by name to the object's own Animation. Every caller here passes an
        // object made with an Animation.
        foreach (var c in clips) go.GetComponent<Animation>().AddClip(new AnimationClip { length = c.length, isLooping = c.loop }, c.name);
    }

    /// <summary>An object with hidden children of the given names, one of which is shown at a time.</summary>
    static GameObject Glyphs(string name, Transform parent, System.Collections.Generic.IEnumerable<string> glyphs, params (string, float, bool)[] clips)
    {
        GameObject go = Make(name, parent, typeof(Animation));
        Clips(go, clips);
        // The glyph children start hidden, each with a Renderer of its own.
        foreach (string g in glyphs) Make(g, go.transform, typeof(Renderer)).SetActive(false);
        return go;
    }

    static GameObject Mouse(Transform parent)
    {
        GameObject pivot = Make("Mouse", parent);
        GameObject body = Make("CakeMouseObj", pivot.transform, typeof(SphereCollider), typeof(Animation));
        body.tag = "Mouse";
        Clips(body, ("run1", 0.5f, true), ("run2", 0.5f, true), ("dance", 1f, true), ("skillDead", 0.5f, false),
            ("blackInk1", 0.6f, false), ("blackInk2", 0.6f, false));
        Transform head = body.transform;
        // Each bone name becomes a child of the previous bone, so head ends as Bip001 Head, five
        // levels below CakeMouseObj.
        foreach (string bone in new[] { "Bip001", "Bip001 Pelvis", "Bip001 Spine", "Bip001 Neck", "Bip001 Head" })
            head = Make(bone, head).transform;
        // The head sits 0.03 up and 0.03 forward of the neck.
        head.localPosition = new Vector3(0, 0.03f, 0.03f);
        // The face, coin, heart, bomb, helmet and item point are all children of the head, so they
        // sit where the head is.
        Make("Face", head, typeof(Renderer));
        Make("Coin", head, typeof(Renderer));
        Make("Heart", head, typeof(Renderer));
        Make("BombEffectPoint", Make("Bomb", head, typeof(Renderer)).transform);
        Make("Helmet", head, typeof(Renderer));
        Make("ItemPos", head);
        // HighPoly and LowPoly hang from the body, not from the head.
        Make("HighPoly", body.transform, typeof(SkinnedMeshRenderer));
        Make("LowPoly", body.transform, typeof(SkinnedMeshRenderer));
        // The pivot is returned as the prefab, not the tagged body below it.
        return pivot;
    }

    static ControllerManager Hand(string name, HandType hand, Transform rig, GameObject laser, GameObject pointer)
    {
        // Each hand gets the rig as its parent and a ControllerManager.
        ControllerManager c = Make(name, rig, typeof(ControllerManager)).GetComponent<ControllerManager>();
        c.handType = hand;
        c.laser = laser;
        c.pointer = pointer;
        return c;
    }

    static Hammer MakeHammer(string name, HandType hand, ControllerManager controller, Animation table, Material gauge)
    {
        // The hammer's root is made at the scene root, not under the rig. Its link to the hand is
        // the controller transform and manager assigned below.
        GameObject go = Make(name, null, typeof(Hammer));
        GameObject body = Make("Hammer", go.transform, typeof(Renderer));
        GameObject gaugeObj = Make("SkillGauge", body.transform, typeof(Renderer));
        gaugeObj.GetComponent<Renderer>().sharedMaterial = gauge;
        Hammer h = go.GetComponent<Hammer>();
        h.handType = hand;
        h.controller = controller.transform;
        h.controllerMgr = controller;
        h.b1 = Make("Head1", go.transform, typeof(Renderer));
        h.b2 = Make("Head2", go.transform, typeof(Renderer));
        // The chained assignment puts both heads at the same point, 0.31 along the hammer's local
        // Z.
        h.b1.transform.localPosition = h.b2.transform.localPosition = new Vector3(0, 0, 0.31f);
        h.skillGaugeObj = gaugeObj;
        h.skillMaxObj = Make("SkillMax", go.transform, typeof(Renderer));
        h.skillEffect = Make("SkillReady", go.transform, typeof(Renderer));
        // Both hammers get the same table Animation as bgAni.
        h.bgAni = table;
        h.hand = Make("Hand", go.transform, typeof(Animation));
        // The hand's two clips, ani0 and ani1, each last one second and do not loop.
        Clips(h.hand, ("ani0", 1f, false), ("ani1", 1f, false));
        return h;
    }
}
