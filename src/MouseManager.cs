/*
 * Runs a whack-a-mole style round on a table: pooled mice rise at the table edge, walk in to steal
 * one of eight cakes or circle with coin, heart, bomb or ink items, and flip back out, while
 * hammer hits reported through the static hitTable and hitBoss flags kill or damage them. Update
 * drives a timed pattern cycle (wave banner, three spawn patterns, a pause, a warning, a boss),
 * then steps each mouse through its MouseState machine, iterating backwards because RemoveMouse
 * takes mice out of mouseList. Hits on item mice freeze the board through the WaitStop coroutine,
 * whose StopAction steps can chain further freezes. The round ends when cakeCount drops below one,
 * and the score scene then tallies play time into coins. Reset, SetTitleMouse and SetScoreMouse
 * rebuild the board for each scene and rely on Awake having found the table, plate and UI objects
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Oculus.Platform;

/// <summary>
/// Table, plate, debugText and the hit-flag arrays are static, so every instance and any other
/// class share them; Awake fills table, plate and debugText, and Update clears the hit flags at the
/// end of each play frame.
/// </summary>
public class MouseManager : MonoBehaviour
{
    public static TextMesh debugText;

    public SceneManager sceneMgr;

    /// <summary>
    /// Two hammers; index i here matches hitTable[i] and hitBoss[i], so a hit reported in slot i
    /// credits hammer[i] with a skill count or plays its coin sound.
    /// </summary>
    public Hammer[] hammer = new Hammer[2];

    public static GameObject table;
    public static GameObject plate;

    /// <summary>
    /// Live mice. CreateMouse takes an entry from mousePoolList, or builds a new one, and appends
    /// it here; RemoveMouse moves it back to the pool and deactivates its objects, so MouseData
    /// entries are reused across spawns and rounds.
    /// </summary>
    public List<MouseData> mouseList = new List<MouseData>();
    public List<MouseData> mousePoolList = new List<MouseData>();

    public GameObject mousePrefab;
    public GameObject mouseSet;
    public GameObject mouseSetPool;


    /// <summary>
    /// Normal, bomb, blackInk and boss mice get the Normal pair; coin and heart mice both get the
    /// Coin pair.
    /// </summary>
    public Material mouseBodyMatNormal;
    public Material mouseFaceMatNormal;
    public Material mouseBodyMatCoin;
    public Material mouseFaceMatCoin;
    public Material mouseBodyMatHeart;
    public Material mouseFaceMatHeart;

    /// <summary>
    /// Tint for the boss while it flashes after a hit and for mice killed by CheckSkillHitMouse;
    /// CreateMouse and the 0.1 s boss flash timeout set colours back to white.
    /// </summary>
    private Color hitColor = new Color(1, 0.5f, 0.5f);

    public AudioClip acHeart;
    public AudioClip acBomb;
    public AudioClip acHelmetBreak;
    /// <summary>
    /// Created in Awake on the table with spatialBlend 1, so these sounds play fully 3D from the
    /// table's position; each plays its matching public clip.
    /// </summary>
    private AudioSource asHeart;
    private AudioSource asBomb;
    private AudioSource asHelmetBreak;

    /// <summary>
    /// Time.time when Reset ran. playTime is recomputed from it each play frame while cakes remain,
    /// so it stops growing once the round is lost; it also raises spawn speeds and sets the
    /// end-of-round coin reward.
    /// </summary>
    private float startPlayTime;
    public float playTime;
    public Text playTimeUIText;

    /// <summary>
    /// Copy of playTime that the score scene counts down at 50 s per real second to animate the
    /// tally.
    /// </summary>
    public float scorePlayTime;
    public Text scorePlayTimeUIText;
    public Text scoreCoinsUIText;
    public Text scoreHammerCoinsUIText;

    public GameObject cakePrefab;
    public Texture2D cakeDiffuseMap;
    public Texture2D cakeDiffuseHMap;
    /// <summary>
    /// Cakes still in play. It starts at 8, drops when a mouse leaves with a cake or when a bomb
    /// freeze ends (StopAction 4), goes to 0 when the boss escapes, and rises when a heart returns
    /// a cake; Update ends the round when it falls below 1.
    /// </summary>
    public int cakeCount = 8;
    public List<CakeData> cakeList = new List<CakeData>();

    public Effect1 effect1;
    public Effect2 effect2;
    public Effect3 effect3;
    public Effect4 effect4;
    public Effect5 effect5;
    public Effect6 effect6;
    public Effect7 effect7;

    public AudioSource audioSourceCoin;

    /// <summary>
    /// Floating +100 marker placed 0.02 above a killed coin mouse and hidden by Update one second
    /// after plus100CoinCreateTime.
    /// </summary>
    public GameObject plus100Coin;
    private float plus100CoinCreateTime;
    private Vector3 plus100CoinY = new Vector3(0, 0.02f, 0);

    /// <summary>
    /// Coins earned from coin mice this round, 100 each; added to the score-scene coin tally on top
    /// of the time reward.
    /// </summary>
    private int getCoinFromMouse = 0;

    /// <summary>
    /// Ink blob carried by a blackInk mouse and later flown to the camera. blackInkPart is 0 when
    /// idle, 1 while the blob flies and 2 while blackInkPlaneRend holds and fades.
    /// </summary>
    public GameObject blackInk;
    private int blackInkPart;
    private float blackInkStartTime;
    private Vector3 blackInkStartPos;
    public Renderer blackInkPlaneRend;

    /// <summary>
    /// True while a WaitStop freeze runs: mouse walking, flipping, dead-mouse removal, spawn timers
    /// and animations are held. helmetBreaking marks a running helmet freeze so the end of a heart
    /// or bomb freeze does not lift it early.
    /// </summary>
    private bool stop = false;
    private float stopDuration;
    private bool helmetBreaking = false;

    /// <summary>
    /// Local heights of a mouse body above its pivot; Update uses the higher one within 0.12 of the
    /// table centre.
    /// </summary>
    private Vector3 mouseFloorPos1 = new Vector3(0, 0.046f, 0);
    private Vector3 mouseFloorPos2 = new Vector3(0, 0.052f, 0);

    /// <summary>
    /// Per-hammer hit flags and positions for the table surface and for the boss, indexed like
    /// hammer; they are read during one play frame and then cleared.
    /// </summary>
    public static bool[] hitTable = new bool[2];
    public static Vector3[] hitTablePos = new Vector3[2];

    public static bool[] hitBoss = new bool[2];
    public static Vector3[] hitBossPos = new Vector3[2];
    /// <summary>
    /// Boss state: bossHP drains by 5 × HammerManager.power per hit, the bossGauge width is bossHP
    /// / bossMaxHP × 500, and bossDamageColor with lastBossHit reverts the hit tint after 0.1 s.
    /// </summary>
    private MouseData bossMouse;
    private bool bossCreated = false;
    private float bossHP;
    private float bossMaxHP;
    private bool bossDamageColor;
    private GameObject bossInfoUI;
    private RectTransform bossGauge;
    private float lastBossHit;
    /// <summary>
    /// Wave number, raised each time the pattern cycle reaches 0; it shortens spawn intervals,
    /// lengthens patterns 1-3, enables helmets above 2 and raises boss HP.
    /// </summary>
    private int wave;

    private float coinsCalcTime;

    /// <summary>
    /// Current step of the spawn cycle: -1 idle, 0 wave banner, 1-3 spawn patterns, 4 pause, 5
    /// warning, 6 boss. Update advances it once lastCreateMousePatternChange +
    /// createMousePatternChangeDuration has passed.
    /// </summary>
    public int createMousePattern = -1;
    public float lastCreateMousePatternChange;
    public float createMousePatternChangeDuration;
    /// <summary>
    /// CreateMousePatternRandomSeed is redrawn on every pattern change and fixes the angles used by
    /// pattern 3; CreateMousePatternTR flips after each pattern-3 or boss-flank spawn to alternate
    /// sides.
    /// </summary>
    private float CreateMousePatternRandomSeed;
    private bool CreateMousePatternTR;
    /// <summary>
    /// Angle for pattern 2, raised by 15 degrees per spawn; Reset leaves it alone, so the sweep
    /// continues from where it stopped.
    /// </summary>
    private float lastCreateMouseAngle = 180;
    public float lastCreateMouseTime;
    private float lastCreateItemMouseTime;
    private int createItemPattern;
    /// <summary>
    /// Seconds between spawns for the current pattern, recomputed every frame in patterns 1-3 and
    /// set to 2 in pattern 6.
    /// </summary>
    private float createMouseInterval;

    private float lastPlayCoinSoundTime;

    /// <summary>
    /// create: rising through the table edge; run1: on the table; hide: flipping back out; dead:
    /// squashed for about 1 s; skillDead: flung for 0.5 s; blackInk1 and blackInk2: the two ink
    /// throw animations; pool: parked.
    /// </summary>
    public enum MouseState {
        create,
        run1,
        run2,
        hide,
        dead,
        pool,
        skillDead,
        blackInk1,
        blackInk2
    }

    public enum MouseType {
        normal,
        coin,
        heart,
        bomb,
        blackInk,
        boss
    }

    /// <summary>
    /// Per-mouse record reused through the pool. centerPivot sits at the table centre and sets the
    /// spawn angle, pivot is the instantiated prefab that walks and flips, and obj is the animated
    /// body under it whose localPosition sets the floor height.
    /// </summary>
    public class MouseData {
        public MouseState state;
        public MouseType type;
        public SkinnedMeshRenderer lowBodyRend;
        public SkinnedMeshRenderer highBodyRend;
        public Renderer faceRend;
        public GameObject centerPivot;
        public GameObject pivot;
        public GameObject obj;
        public GameObject lowPoly;
        public GameObject highPoly;
        public SphereCollider col;
        public Animation ani;
        public Transform head;
        public float speed;
        public Vector3 angle;
        public float mouseXAngle;
        public float deadTime;
        public CakeData targetCake;
        public bool hasCake;
        public Vector3 hidePos;
        public float lastCreateSmokeTime;
        public float randomSeed;
        public GameObject objCoin;
        public GameObject objHeart;
        public GameObject objBomb;
        public GameObject objHelmet;
        public Transform objBombEffectPoint;
        public Transform itemPos;
    }

    /// <summary>
    /// One of the eight cake slices. onMouse is true while a mouse carries it and after it has left
    /// play; center is the point mice walk to and effectPos is where pick-up and heart effects
    /// spawn.
    /// </summary>
    public class CakeData {
        public GameObject obj;
        public Transform center;
        public Transform effectPos;
        public Material mat;
        public bool onMouse;
        public int onMouseIndex;
    }

    /// <summary>
    /// Spawns a mouse at angle degrees around the table on its rim, upside down, so the create
    /// state can roll it up at speed × 360 degrees per second. A pooled entry already carries all
    /// child references, which only the new-entry branch looks up.
    /// </summary>
    private void CreateMouse(MouseType type, float angle, float speed)
    {
        MouseData mouse;

        // No spare entry: instantiate the prefab under a fresh centerPivot and cache child
        // transforms and renderers by path; the paths must match the prefab hierarchy or Find
        // returns null.
        if (mousePoolList.Count < 1)
        {
            mouse = new MouseData();

            mouse.centerPivot = new GameObject();
            mouse.pivot = Object.Instantiate(mousePrefab);
            mouse.obj = mouse.pivot.transform.Find("CakeMouseObj").gameObject;
            mouse.col = mouse.obj.GetComponent<SphereCollider>();
            mouse.ani = mouse.obj.GetComponent<Animation>();

            mouse.pivot.transform.parent = mouse.centerPivot.transform;

            mouse.head = mouse.obj.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head");
            mouse.highPoly = mouse.obj.transform.Find("HighPoly").gameObject;
            mouse.lowPoly = mouse.obj.transform.Find("LowPoly").gameObject;
            
            mouse.highBodyRend = mouse.highPoly.GetComponent<SkinnedMeshRenderer>();
            mouse.lowBodyRend = mouse.lowPoly.GetComponent<SkinnedMeshRenderer>();
            mouse.faceRend = mouse.head.transform.Find("Face").GetComponent<Renderer>();
            mouse.objCoin = mouse.head.transform.Find("Coin").gameObject;
            mouse.objHeart = mouse.head.transform.Find("Heart").gameObject;
            mouse.objBomb = mouse.head.transform.Find("Bomb").gameObject;
            mouse.objHelmet = mouse.head.transform.Find("Helmet").gameObject;
            mouse.objBombEffectPoint = mouse.objBomb.transform.Find("BombEffectPoint");
            mouse.itemPos = mouse.head.transform.Find("ItemPos").transform;
        }
        else
        {
            // Reuse the most recently pooled entry, removing from the end so no elements shift.
            mouse = mousePoolList[mousePoolList.Count - 1];
            mousePoolList.RemoveAt(mousePoolList.Count - 1);
            mouse.centerPivot.SetActive(true);
        }
        mouse.type = type;
        switch (mouse.type)
        {
            case MouseType.normal:
                mouse.highPoly.SetActive(false);
                mouse.lowPoly.SetActive(true);
                mouse.lowBodyRend.sharedMaterial = mouseBodyMatNormal;
                mouse.faceRend.sharedMaterial = mouseFaceMatNormal;
                mouse.objCoin.SetActive(false);
                mouse.objHeart.SetActive(false);
                mouse.objBomb.SetActive(false);
                // From wave 3 onwards about one normal mouse in four gets a helmet, which absorbs
                // the first hammer hit in CheckHitMouse.
                if (wave > 2)
                {
                    if (UnityEngine.Random.value > 0.75f)
                    {
                        mouse.objHelmet.SetActive(true);
                    }
                    else
                    {
                        mouse.objHelmet.SetActive(false);
                    }
                }
                else
                {
                    mouse.objHelmet.SetActive(false);
                }
                mouse.ani.Play("run1");
                ResumeAni(mouse.ani);
                break;
            case MouseType.coin:
                mouse.highPoly.SetActive(false);
                mouse.lowPoly.SetActive(true);
                mouse.lowBodyRend.sharedMaterial = mouseBodyMatCoin;
                mouse.faceRend.sharedMaterial = mouseFaceMatCoin;
                mouse.objCoin.SetActive(true);
                mouse.objHeart.SetActive(false);
                mouse.objBomb.SetActive(false);
                mouse.objHelmet.SetActive(false);
                mouse.ani.Play("run2");
                ResumeAni(mouse.ani);
                break;
            case MouseType.heart:
                mouse.highPoly.SetActive(false);
                mouse.lowPoly.SetActive(true);
                mouse.lowBodyRend.sharedMaterial = mouseBodyMatCoin;
                mouse.faceRend.sharedMaterial = mouseFaceMatCoin;
                mouse.objCoin.SetActive(false);
                mouse.objHeart.SetActive(true);
                mouse.objBomb.SetActive(false);
                mouse.objHelmet.SetActive(false);
                mouse.ani.Play("run2");
                ResumeAni(mouse.ani);
                break;
            case MouseType.bomb:
                mouse.highPoly.SetActive(false);
                mouse.lowPoly.SetActive(true);
                mouse.lowBodyRend.sharedMaterial = mouseBodyMatNormal;
                mouse.faceRend.sharedMaterial = mouseFaceMatNormal;
                mouse.objCoin.SetActive(false);
                mouse.objHeart.SetActive(false);
                mouse.objBomb.SetActive(true);
                mouse.objHelmet.SetActive(false);
                mouse.ani.Play("run2");
                ResumeAni(mouse.ani);
                // The bomb effect stays on while a bomb mouse exists; Update moves it to
                // objBombEffectPoint each frame and RemoveMouse turns it off.
                effect6.effectOn = true;
                break;
            case MouseType.blackInk:
                mouse.highPoly.SetActive(false);
                mouse.lowPoly.SetActive(true);
                mouse.lowBodyRend.sharedMaterial = mouseBodyMatNormal;
                mouse.faceRend.sharedMaterial = mouseFaceMatNormal;
                mouse.objCoin.SetActive(false);
                mouse.objHeart.SetActive(false);
                mouse.objBomb.SetActive(false);
                mouse.objHelmet.SetActive(false);
                // The single shared blackInk object is reparented to this mouse's itemPos and
                // reset to its local origin.
                blackInk.SetActive(true);
                blackInk.transform.parent = mouse.itemPos;
                blackInk.transform.localPosition = Vector3.zero;
                blackInk.transform.localEulerAngles = new Vector3(0, 0, 0);
                blackInk.transform.localScale = Vector3.one;
                mouse.ani.Play("run2");
                ResumeAni(mouse.ani);
                break;
            case MouseType.boss:
                mouse.highPoly.SetActive(true);
                mouse.lowPoly.SetActive(false);
                mouse.highBodyRend.sharedMaterial = mouseBodyMatNormal;
                mouse.faceRend.sharedMaterial = mouseFaceMatNormal;
                mouse.objCoin.SetActive(false);
                mouse.objHeart.SetActive(false);
                mouse.objBomb.SetActive(false);
                mouse.objHelmet.SetActive(false);
                // The boss is doubled in size and keeps its collider, sized from
                // HammerManager.headSize; with headSize 1 the sphere has centre y 0 and radius
                // 0.07.
                mouse.obj.transform.localScale = new Vector3(2f, 2f, 2f);
                mouse.col.enabled = true;
                mouse.col.center = new Vector3(0f, 0.02f - HammerManager.headSize * 0.02f, 0f);
                mouse.col.radius = 0.05f + HammerManager.headSize * 0.02f;

                bossMouse = mouse;

                bossCreated = true;
                // HP grows by 3 per wave, e.g. wave 3 gives 95; the gauge is reset to its full 500
                // width.
                bossHP = 86 + wave * 3;
                bossMaxHP = bossHP;
                bossGauge.sizeDelta = new Vector2(500, 100);
                
                mouse.ani.Play("run1");
                ResumeAni(mouse.ani);

                break;
        }
        // Only the boss keeps an enabled collider; other mice are hit by the distance test in
        // CheckHitMouse.
        if (mouse.type != MouseType.boss)
        {
            mouse.obj.transform.localScale = Vector3.one;
            mouse.col.enabled = false;
        }
        mouse.lowBodyRend.material.color = Color.white;
        mouse.faceRend.material.color = Color.white;
        mouse.faceRend.material.mainTextureOffset = Vector2.zero;
        mouse.state = MouseState.create;
        mouse.centerPivot.transform.parent = mouseSet.transform;
        // Place centerPivot at the table centre, turn it to the spawn angle, push pivot 0.47 along
        // -z and roll it -180 degrees about x, so the mouse starts upside down at the rim; once
        // the roll reaches 0, pivot's forward points at the centre.
        mouse.centerPivot.transform.position = table.transform.position;
        mouse.angle = new Vector3(0, angle, 0);
        mouse.centerPivot.transform.localEulerAngles = mouse.angle;
        mouse.pivot.transform.localEulerAngles = Vector3.zero;
        mouse.pivot.transform.localPosition = Vector3.zero;
        mouse.pivot.transform.Translate(0, 0, -0.47f);
        mouse.mouseXAngle = -180;
        mouse.pivot.transform.localEulerAngles = new Vector3(mouse.mouseXAngle, 0, 0);
        mouse.obj.transform.localPosition = mouseFloorPos1;
        mouse.obj.transform.localEulerAngles = Vector3.zero;
        // speed is both walking speed in table units per second and flip rate; 0.5 gives 180
        // degrees per second, so the rise takes one second.
        mouse.speed = speed;
        mouse.hasCake = false;
        mouseList.Add(mouse);
    }

    /// <summary>
    /// Parks a mouse: it leaves mouseList, joins mousePoolList and is hidden under mouseSetPool.
    /// Side effects depend on type, so callers that must not lose cakes clear hasCake before
    /// calling.
    /// </summary>
    void RemoveMouse(MouseData mouse)
    {
        mouse.state = MouseState.pool;
        mouse.centerPivot.transform.parent = mouseSetPool.transform;
        mouse.centerPivot.SetActive(false);
        switch (mouse.type)
        {
            case MouseType.normal:
                // A normal mouse still holding its cake takes it out of play: the slice goes back
                // under the plate hidden, keeps onMouse true and cakeCount falls by one; a later
                // heart can restore it.
                if (mouse.hasCake)
                {
                    if (mouse.targetCake.onMouse)
                    {
                        mouse.targetCake.obj.transform.parent = plate.transform;
                        mouse.targetCake.obj.SetActive(false);
                        cakeCount--;
                    }
                }
                break;
            case MouseType.boss:
                // A boss removed while carrying the plate takes every slice and sets cakeCount to
                // 0, which ends the round in Update; a boss removed without it sets
                // createMousePattern to 0 instead.
                if (mouse.hasCake)
                {
                    for(int i = 0;i < cakeList.Count;i++)
                    {
                        CakeData c = cakeList[i];
                        c.obj.transform.parent = plate.transform;
                        c.obj.SetActive(false);
                    }
                    cakeCount = 0;
                    createMousePattern = -1;
                }
                else
                {
                    createMousePattern = 0;
                }
                bossCreated = false;
                bossInfoUI.SetActive(false);
                bossInfoUI.transform.localPosition = Vector3.zero;
                break;
            case MouseType.bomb:
                effect6.effectOn = false;
                break;
            case MouseType.blackInk:
                // Release the ink blob only if it is still on this mouse; after a throw it has
                // been detached and is driven by the blackInkPart animation.
                if (blackInk.transform.parent == mouse.itemPos)
                {
                    blackInk.transform.parent = null;
                    blackInk.SetActive(false);
                }
                break;
        }
        // Cleared after the switch so the type cases above can still read the carried cake.
        mouse.targetCake = null;
        mouse.hasCake = false;
        mousePoolList.Add(mouse);
        mouseList.Remove(mouse);
    }

    /// <summary>
    /// Removes every live mouse without cake loss: hasCake is cleared before RemoveMouse, and the
    /// loop runs backwards because RemoveMouse shrinks mouseList.
    /// </summary>
    private void RemoveAllMouse()
    {
        for (int i = mouseList.Count - 1; -1 < i; i--)
        {
            MouseData mouse = mouseList[i];
            mouse.targetCake = null;
            mouse.hasCake = false;
            RemoveMouse(mouse);
        }
    }

    /// <summary>
    /// Starts a fresh round: empties the board, restores all eight cakes, zeroes wave and timers,
    /// resets scores and hammers, and sets the table rotation back to (90, 0, 0). SetTitleMouse and
    /// the left Control key during play call it.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Reset");

        RemoveAllMouse();
        ResetCake();
        wave = 0;
        createMousePattern = -1;
        // Backdating the last pattern change by 5 s lets the cycle leave -1 within the first play
        // frames, instead of a full interval later, when the current duration is 5 s or less.
        lastCreateMousePatternChange = Time.time - 5;
        lastCreateItemMouseTime = Time.time;
        createItemPattern = 0;
        bossCreated = false;

        sceneMgr.scoreMgr.Reset();

        hammer[0].Reset();
        hammer[1].Reset();

        startPlayTime = Time.time;
        playTime = 0;
        getCoinFromMouse = 0;
        table.transform.localEulerAngles = new Vector3(90, 0, 0);
    }

    /// <summary>
    /// Builds the eight slices once: each is a prefab instance under the plate, turned i × 45
    /// degrees (slice 3 faces 135), with a center point 0.05 below and behind it as the walk target
    /// and an effectPos 0.05 above.
    /// </summary>
    void CreateCake()
    {
        for (int i = 0; i < 8; i++)
        {
            CakeData cake = new CakeData();
            cake.obj = Instantiate(cakePrefab);
            cake.obj.name = "Cake" + i;

            cake.center = new GameObject().transform;
            cake.center.name = "center";
            cake.center.parent = cake.obj.transform;
            cake.center.localPosition = new Vector3(0, -0.05f, -0.05f);

            cake.effectPos = new GameObject().transform;
            cake.effectPos.parent = cake.obj.transform;
            cake.effectPos.localPosition = new Vector3(0, 0.05f, -0.05f);

            cake.obj.transform.parent = plate.transform;
            cake.obj.transform.localPosition = new Vector3(0, 0.05f, 0);
            cake.obj.transform.localEulerAngles = new Vector3(0, i * 45, 0);
            // Caches the renderer's material so ResetCake and hearts can swap its texture later.
            cake.mat = cake.obj.GetComponent<Renderer>().material;

            cakeList.Add(cake);
        }
    }

    /// <summary>
    /// Returns all slices to the plate in their i × 45 degree places with the cakeDiffuseMap
    /// texture and sets cakeCount to 8. The plate is reparented to the table too, because a boss
    /// that took it leaves it on its head.
    /// </summary>
    void ResetCake()
    {
        for (int i = 0; i < cakeList.Count; i++)
        {
            CakeData cake = cakeList[i];
            cake.onMouse = false;
            cake.obj.SetActive(true);

            plate.transform.parent = table.transform;
            plate.transform.localPosition = Vector3.zero;
            plate.transform.localEulerAngles = Vector3.zero;
            plate.transform.localScale = Vector3.one;
            cake.obj.transform.parent = plate.transform;
            cake.obj.transform.localPosition = new Vector3(0, 0.05f, 0);
            cake.obj.transform.localEulerAngles = new Vector3(0, i * 45, 0);
            cake.obj.transform.localScale = Vector3.one;
            cake.mat.SetTexture("_MainTex", cakeDiffuseMap);
        }
        cakeCount = 8;
    }

    /// <summary>
    /// Looks up scene objects by name or path, so the scene must contain BG/x003 with a plate
    /// child, EffectManager, BossInfo, DebugText and the listed canvases. It also builds the audio
    /// sources, the MouseSet parent and the eight cakes that CreateMouse and Reset need.
    /// </summary>
    void Awake()
    {
        sceneMgr = gameObject.GetComponent<SceneManager>();
        table = GameObject.Find("BG/x003");
        plate = table.transform.Find("plate").gameObject;
        effect1 = GameObject.Find("EffectManager").GetComponent<Effect1>();
        effect2 = GameObject.Find("EffectManager").GetComponent<Effect2>();
        effect3 = GameObject.Find("EffectManager").GetComponent<Effect3>();
        effect4 = GameObject.Find("EffectManager").GetComponent<Effect4>();
        effect5 = GameObject.Find("EffectManager").GetComponent<Effect5>();
        effect7 = GameObject.Find("EffectManager").GetComponent<Effect7>();

        bossInfoUI = GameObject.Find("BossInfo");
        bossGauge = (RectTransform)GameObject.Find("BossInfo/HP/Gauge").transform;
        bossInfoUI.SetActive(false);
        bossInfoUI.transform.localPosition = Vector3.zero;

        asHeart = table.AddComponent<AudioSource>();
        asHeart.clip = acHeart;
        asHeart.spatialBlend = 1;
        asHeart.playOnAwake = false;

        asBomb = table.AddComponent<AudioSource>();
        asBomb.clip = acBomb;
        asBomb.spatialBlend = 1;
        asBomb.playOnAwake = false;

        asHelmetBreak = table.AddComponent<AudioSource>();
        asHelmetBreak.clip = acHelmetBreak;
        asHelmetBreak.spatialBlend = 1;
        asHelmetBreak.playOnAwake = false;

        mouseSet = new GameObject();
        mouseSet.name = "MouseSet";
        // MouseSet is a child of the table so live mice follow its rotation; MouseSetPool stays at
        // the scene root.
        mouseSet.transform.parent = table.transform;
        mouseSet.transform.localPosition = Vector3.zero;

        mouseSetPool = new GameObject();
        mouseSetPool.name = "MouseSetPool";

        playTimeUIText = GameObject.Find("Canvases/Canvas1/TimePannel/TimeText").GetComponent<Text>();
        debugText = GameObject.Find("DebugText").GetComponent<TextMesh>();

        scorePlayTimeUIText = GameObject.Find("Canvases/Canvas2/ScoreMenuPannel/TimeText").GetComponent<Text>();
        scoreCoinsUIText = GameObject.Find("Canvases/Canvas2/ScoreMenuPannel/CoinsText").GetComponent<Text>();
        scoreHammerCoinsUIText = GameObject.Find("Canvases/Canvas2/ScoreMenuPannel/TimeText/HammerGetCoinsText").GetComponent<Text>();

        CreateCake();

        lastCreateMousePatternChange = Time.time;
        blackInkPlaneRend.enabled = false;
    }

    /// <summary>
    /// Applies this frame's hits to one mouse. Non-boss mice are hit when a hammer's table-hit
    /// point lies within 0.75 × headWidth × headSize of the body; the boss takes damage from any
    /// hitBoss flag with no distance test here.
    /// </summary>
    private void CheckHitMouse(MouseData mouse)
    {
        if (mouse.type != MouseType.boss)
        {
            for (int i = 0; i < 2; i++)
            {
                if (hitTable[i])
                {
                    // Example: with headWidth 0.1 and headSize 1 the kill radius is 0.075.
                    if (Vector3.Distance(hitTablePos[i], mouse.obj.transform.position) < HammerManager.headWidth * 0.75f * HammerManager.headSize)
                    {
                        // Without a helmet the mouse dies: flattened to 10% height, animation
                        // frozen, and removed by Update about one second later once no freeze is
                        // running.
                        if (!mouse.objHelmet.activeSelf)
                        {
                            mouse.state = MouseState.dead;
                            mouse.deadTime = Time.time;
                            mouse.obj.transform.localScale = new Vector3(1, 0.1f, 1);
                            PauseAni(mouse.ani);
                            switch (mouse.type)
                            {
                                case MouseType.normal:
                                    // Normal kills feed the striking hammer's skill count and
                                    // score 50, or 100 if the mouse was carrying a cake.
                                    hammer[i].PlusSkillCount();
                                    if (!mouse.hasCake)
                                    {
                                        sceneMgr.scoreMgr.SetScore(50);
                                    }
                                    else
                                    {
                                        sceneMgr.scoreMgr.SetScore(100);
                                    }
                                    break;
                                case MouseType.coin:
                                    PlayerInfo.SetCoins(PlayerInfo.coins + 100);
                                    getCoinFromMouse += 100;
                                    hammer[i].audioSourceGetCoin.Play();
                                    plus100Coin.SetActive(true);
                                    plus100Coin.transform.position = mouse.obj.transform.position + plus100CoinY;
                                    plus100CoinCreateTime = Time.time;
                                    break;
                                case MouseType.heart:
                                    // Heart and bomb kills start a 0.5 s freeze; StopAction 1 then
                                    // restores a cake and StopAction 2 takes one away. blackInk
                                    // kills give no reward.
                                    StartCoroutine(WaitStop(0.5f, 1));
                                    break;
                                case MouseType.bomb:
                                    StartCoroutine(WaitStop(0.5f, 2));
                                    break;
                                case MouseType.blackInk:
                                    break;
                            }
                            // Each kill of an unhelmeted mouse adds one to four platform
                            // achievement counters.
                            Oculus.Platform.Achievements.AddCount("100kills", 1);
                            Oculus.Platform.Achievements.AddCount("1000kills", 1);
                            Oculus.Platform.Achievements.AddCount("5000kills", 1);
                            Oculus.Platform.Achievements.AddCount("10000kills", 1);
                        }
                        else
                        {
                            // A helmeted mouse survives: the helmet breaks with effect and sound,
                            // the face texture shifts by -0.25 and the board freezes for 0.35 s;
                            // the next hit on it kills it.
                            effect7.StartEffect7(mouse.objHelmet.transform.position);
                            helmetBreaking = true;
                            mouse.objHelmet.SetActive(false);
                            asHelmetBreak.Play();
                            mouse.faceRend.material.mainTextureOffset = new Vector2(0, -0.25f);
                            StartCoroutine(WaitStop(0.35f, 5));
                        }
                        // One hit a frame: a second hammer striking the same mouse adds nothing.
                        break;
                    }
                }
            }
        }
        else
        {
            // Reverts the boss hit tint and face offset 0.1 s after the last hit.
            if(bossDamageColor)
            {
                if (lastBossHit + 0.1f < Time.time)
                {
                    mouse.highBodyRend.material.color = Color.white;
                    mouse.faceRend.material.color = Color.white;
                    bossDamageColor = false;
                    mouse.faceRend.material.mainTextureOffset = Vector2.zero;
                }
            }
            for (int i = 0; i < 2; i++)
            {
                if (hitBoss[i])
                {
                    // The boss takes damage only before it has the plate. Example: wave 3 gives 95
                    // HP; with power 1 each hit removes 5, so the gauge falls to 90 / 95 × 500 ≈
                    // 474 after one hit and 19 hits kill it.
                    if (!mouse.hasCake)
                    {
                        bossHP -= 5 * HammerManager.power;
                        bossGauge.sizeDelta = new Vector2(bossHP / bossMaxHP * 500, 100);
                        mouse.highBodyRend.material.color = hitColor;
                        mouse.faceRend.material.color = hitColor;
                        bossDamageColor = true;
                        mouse.faceRend.material.mainTextureOffset = new Vector2(0, -0.25f);
                        lastBossHit = Time.time;

                        // At 0 HP the boss is flattened and stopped, scores 300, plays music track
                        // 0 and puts the cycle back to -1 with a 1 s duration before it advances
                        // again.
                        if (bossHP <= 0)
                        {
                            mouse.state = MouseState.dead;
                            mouse.deadTime = Time.time;
                            mouse.obj.transform.localScale = new Vector3(2, 0.1f, 2);
                            mouse.ani.Stop();
                            Debug.Log("Boss Dead.");

                            bossCreated = false;

                            sceneMgr.scoreMgr.SetScore(300);
                            sceneMgr.bgmMgr.PlayBGM(0);

                            createMousePattern = -1;
                            lastCreateMousePatternChange = Time.time;
                            lastCreateMouseTime = Time.time;
                            createMousePatternChangeDuration = 1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Freezes the board for duration seconds, then runs StopAction(action); steps that start
    /// another WaitStop keep stop true in between.
    /// </summary>
    IEnumerator WaitStop(float duration,int action)
    {
        StartStop();
        yield return new WaitForSeconds(duration);
        StopAction(action);
    }

    /// <summary>
    /// Pauses by zeroing the speed of every clip state so the current pose holds; ResumeAni sets
    /// them back to 1.
    /// </summary>
    private void PauseAni(Animation ani)
    {
        foreach (AnimationState a in ani)
        {
            a.speed = 0;
        }
    }

    private void ResumeAni(Animation ani)
    {
        foreach (AnimationState a in ani)
        {
            a.speed = 1;
        }
    }

    /// <summary>
    /// Sets stop and pauses every live mouse's animation; Update then skips most movement and
    /// pushes spawn timers forward.
    /// </summary>
    void StartStop()
    {
        stop = true;
        for (int i = mouseList.Count - 1; -1 < i; i--)
        {
            MouseData mouse = mouseList[i];
            PauseAni(mouse.ani);
        }
    }

    /// <summary>
    /// Clears stop and resumes animations, except for dead mice, which stay frozen flat until
    /// removed.
    /// </summary>
    void EndStop()
    {
        stop = false;
        for (int i = mouseList.Count - 1; -1 < i; i--)
        {
            MouseData mouse = mouseList[i];
            if (mouse.state != MouseState.dead)
            {
                ResumeAni(mouse.ani);
            }
        }
    }

    /// <summary>
    /// Second stage of a freeze: 1 heart, 2 bomb, 3 end after heart, 4 end after bomb, 5 end of a
    /// helmet break. Steps 3 and 4 leave the freeze on while a helmet break runs, so step 5 ends
    /// it.
    /// </summary>
    public void StopAction(int action)
    {
        switch (action)
        {
            case 1:
                // Heart: restore the first slice that has left play (onMouse and inactive) with
                // the cakeDiffuseHMap texture; slices on a live mouse's head are active and
                // skipped. At most one slice is restored.
                for (int i = 0; i < cakeList.Count; i++)
                {
                    CakeData cake = cakeList[i];
                    if (cake.onMouse)
                    {
                        if(!cake.obj.activeSelf)
                        {
                            cake.onMouse = false;
                            cake.obj.SetActive(true);
                            cake.obj.transform.parent = plate.transform;
                            cake.obj.transform.localPosition = new Vector3(0, 0.05f, 0);
                            cake.obj.transform.localEulerAngles = new Vector3(0, i * 45, 0);
                            cake.obj.transform.localScale = Vector3.one;
                            cake.mat.SetTexture("_MainTex", cakeDiffuseHMap);
                            effect5.StartEffect5(cake.effectPos.position);
                            asHeart.Play();
                            cakeCount++;
                            break;
                        }
                    }
                }
                StartCoroutine(WaitStop(0.5f, 3));
                break;
            case 2:
                // Bomb: the first slice still on the plate is hidden and marked onMouse at once,
                // but cakeCount drops only in step 4 half a second later, so any game over waits
                // for that step.
                for (int i = 0; i < cakeList.Count; i++)
                {
                    CakeData cake = cakeList[i];
                    if (!cake.onMouse)
                    {
                        effect4.StartEffect4(cake.effectPos.position);
                        cake.onMouse = true;
                        cake.obj.SetActive(false);
                        break;
                    }
                }
                asBomb.Play();
                StartCoroutine(WaitStop(0.5f, 4));
                break;
            case 3:
                if(!helmetBreaking)
                {
                    EndStop();
                }
                break;
            case 4:
                cakeCount--;
                if (!helmetBreaking)
                {
                    EndStop();
                }
                break;
            case 5:
                helmetBreaking = false;
                EndStop();
                break;
        }
    }

    /// <summary>
    /// Skill attack from transform t: kills normal and blackInk mice in an active state whose
    /// distance from t lies between size × 0.5 and size, a ring rather than a disc. Example: size
    /// 0.2 hits mice from 0.1 to 0.2 away.
    /// </summary>
    public void CheckSkillHitMouse(Transform t, float size)
    {
        Vector3 p = t.position;
        for (int i = 0; i < mouseList.Count; i++)
        {
            MouseData mouse = mouseList[i];
            if ((mouse.type == MouseType.normal || mouse.type == MouseType.blackInk) &&
                (
                (mouse.state == MouseState.run1 || mouse.state == MouseState.run2 || mouse.state == MouseState.create || mouse.state == MouseState.blackInk1 || mouse.state == MouseState.blackInk2
                ) && Vector3.Distance(p, mouse.obj.transform.position) < size && Vector3.Distance(p, mouse.obj.transform.position) > size*0.5f
                ))
            {
                mouse.state = MouseState.skillDead;
                mouse.ani.Play("skillDead");
                ResumeAni(mouse.ani);
                mouse.deadTime = Time.time;

                mouse.lowBodyRend.material.color = hitColor;
                mouse.faceRend.material.color = hitColor;

                // Turn the mouse to face t with yaw only, so the backward drift in skillDead
                // carries it away from t; randomSeed, 0.25 to 1.25, sets how fast it rises.
                mouse.pivot.transform.LookAt(t);
                mouse.pivot.transform.localEulerAngles = new Vector3(0, mouse.pivot.transform.localEulerAngles.y, 0);
                mouse.obj.transform.localEulerAngles = new Vector3(0, Random.value * 360, 0);
                mouse.randomSeed = Random.value + 0.25f;

                if (!mouse.hasCake)
                {
                    sceneMgr.scoreMgr.SetScore(50);
                }
                else
                {
                    sceneMgr.scoreMgr.SetScore(100);
                }

                Oculus.Platform.Achievements.AddCount("100kills", 1);
                Oculus.Platform.Achievements.AddCount("1000kills", 1);
                Oculus.Platform.Achievements.AddCount("5000kills", 1);
                Oculus.Platform.Achievements.AddCount("10000kills", 1);
            }
        }
    }

    /// <summary>
    /// Points a mouse at the nearest slice still on the plate, measured from its pivot, turning on
    /// yaw only. If every slice is taken, targetCake stays null and run1 calls this again every
    /// frame.
    /// </summary>
    void TargetCake(MouseData mouse)
    {
        float distance  = 100f;
        mouse.targetCake = null;
        for (int i = 0; i < cakeList.Count; i++)
        {
            CakeData cake = cakeList[i];
            if (!cake.onMouse)
            {
                float tmpD = Vector3.Distance(cake.center.position, mouse.pivot.transform.position);
                if (tmpD < distance)
                {
                    distance = tmpD;
                    mouse.targetCake = cake; 
                }
            }
        }

        if (mouse.targetCake != null)
        {
            mouse.pivot.transform.LookAt(mouse.targetCake.center);
            mouse.pivot.transform.localEulerAngles = new Vector3(0, mouse.pivot.transform.localEulerAngles.y, 0);
        }
    }

    /// <summary>
    /// Title scene: resets the round, then shows one high-poly mouse 0.3 from the centre, turned
    /// sideways and carrying slice 0. Update's title case only spins it and emits smoke; its run1
    /// state is not processed there.
    /// </summary>
    public void SetTitleMouse()
    {
        Reset();

        CreateMouse(MouseType.normal, 0, 0.5f);
        MouseData mouse = mouseList[0];
        mouse.highPoly.SetActive(true);
        mouse.lowPoly.SetActive(false);
        mouse.highBodyRend.sharedMaterial = mouseBodyMatNormal;
        mouse.faceRend.sharedMaterial = mouseFaceMatNormal;
        mouse.state = MouseState.run1;
        mouse.pivot.transform.localEulerAngles = new Vector3(0, 90, 0);
        mouse.pivot.transform.localPosition = new Vector3(0, 0, 0.3f);
        mouse.ani.Play("run2");
        ResumeAni(mouse.ani);
        // The slice is marked carried; RemoveAllMouse, used by Reset and SetScoreMouse, clears
        // hasCake before removal, so this slice is not lost.
        mouse.hasCake = true;
        mouse.targetCake = cakeList[0];
        mouse.targetCake.onMouse = true;
        mouse.targetCake.obj.transform.parent = mouse.head;
        mouse.targetCake.obj.transform.localEulerAngles = new Vector3(100, 270, 0);
        mouse.targetCake.obj.transform.localPosition = new Vector3(-0.024f, -0.07f, 0);
    }

    /// <summary>
    /// Score scene: clears the board, shows one dancing mouse and fills the final time and coin
    /// texts; the tally in Update starts a second later.
    /// </summary>
    public void SetScoreMouse()
    {
        RemoveAllMouse();
        ResetCake();
        table.transform.localEulerAngles = new Vector3(90, 0, 0);
        CreateMouse(MouseType.normal, 180, 0.5f);
        MouseData mouse = mouseList[0];
        mouse.state = MouseState.run1;
        mouse.pivot.transform.localEulerAngles = Vector3.zero;
        mouse.pivot.transform.localPosition = new Vector3(0, 0, 0.2f);
        mouse.ani.Play("dance");
        ResumeAni(mouse.ani);

        coinsCalcTime = Time.time + 1;
        scorePlayTime = playTime;
        scorePlayTimeUIText.text = ConvertPlayTime(playTime);
        scoreCoinsUIText.text = getCoinFromMouse.ToString();
        scoreHammerCoinsUIText.text = HammerManager.getCoins.ToString();

        // Only for a finished round is the time reward floor(playTime × getCoins) paid out, e.g.
        // 100 s at 2 coins per second gives 200. Coin-mouse coins were already paid when each was
        // hit.
        if (SceneManager.playEnd)
        {
            PlayerInfo.SetCoins(PlayerInfo.coins + Mathf.FloorToInt(playTime * HammerManager.getCoins));
        }
    }

    /// <summary>
    /// Formats as mm:ss:ff. Hours are dropped, and ss takes two digits after "0." from the
    /// fraction written with eight decimals; for example, 75.25 s gives "01:15:25".
    /// </summary>
    public string ConvertPlayTime(float p)
    {
        int t = Mathf.FloorToInt(p);

        // t % 3600 drops whole hours, so 3725 s shows as 02 minutes 05 seconds.
        string m = ((t % 3600) / 60).ToString();
        string s = ((t % 3600) % 60).ToString();
        string ss = (p - Mathf.Floor(p)).ToString("0.00000000");
        if (m.Length == 1) { m = "0" + m; }
        if (s.Length == 1) { s = "0" + s; }
        if (ss.Length > 3) { ss = ss.Substring(2, 2); }

        return m + ":" + s + ":" + ss;
    }

    /// <summary>
    /// Per-frame driver, split by SceneManager.scene. In play it handles hit effects, the spawn
    /// cycle, item mice, every mouse's state, game over and clearing the hit flags, in that order;
    /// the ink animation at the end runs in every scene.
    /// </summary>
    void Update()
    {
        if (plus100Coin.activeSelf)
        {
            if(plus100CoinCreateTime+1 < Time.time)
            {
                plus100Coin.SetActive(false);
            }
        }

        switch (SceneManager.scene)
        {
            // Title: the mouse's centerPivot turns +50 degrees per second while the table turns
            // -50, with smoke every 0.05 s.
            case Scene.title:
                if (mouseList.Count > 0)
                {
                    MouseData mouse = mouseList[0];
                    mouse.centerPivot.transform.Rotate(0, 50 * Time.deltaTime, 0);
                    table.transform.Rotate(0, -50 * Time.deltaTime, 0);

                    if (mouse.lastCreateSmokeTime + 0.05f < Time.time)
                    {
                        effect2.StartEffect2(mouse.obj.transform.position);
                        mouse.lastCreateSmokeTime = Time.time;
                    }
                }
                break;

            case Scene.play:
                // During a freeze the spawn and pattern timers are pushed forward by the frame
                // time, so no time elapses for them while stop is true.
                if (stop)
                {
                    lastCreateMouseTime += Time.deltaTime;
                    lastCreateMousePatternChange += Time.deltaTime;
                    lastCreateItemMouseTime += Time.deltaTime;
                }

                for (int i = 0; i < 2; i++)
                {
                    if (hitTable[i])
                    {
                        effect1.StartEffect1(hitTablePos[i],HammerManager.headSize);
                    }
                    if (hitBoss[i])
                    {
                        effect1.StartEffect1(hitBossPos[i],HammerManager.headSize);
                    }
                }

                switch (createMousePattern)
                {
                    case -1:
                        break;
                    case 0:
                        //何も生成しない
                        break;
                    case 1:
                        // Pattern 1: random angles. The interval falls 0.05 s per wave and is
                        // clamped at 0.2 s: wave 3 gives 0.7 s, wave 13 and later 0.2 s. Speed
                        // grows with play time, e.g. 0.46 after 100 s.
                        createMouseInterval = 0.85f - wave * 0.05f;
                        if(createMouseInterval < 0.2f)
                        {
                            createMouseInterval = 0.2f;
                        }
                        if (lastCreateMouseTime + createMouseInterval < Time.time)
                        {
                            CreateMouse(MouseType.normal, Random.value * 360, 0.4f + playTime * 0.0006f);
                            lastCreateMouseTime = Time.time;
                        }
                        break;
                    case 2:
                        createMouseInterval = 0.65f - wave * 0.05f;
                        if (createMouseInterval < 0.2f)
                        {
                            createMouseInterval = 0.2f;
                        }
                        if (lastCreateMouseTime + createMouseInterval < Time.time)
                        {
                            // Pattern 2: same speed rule, interval 0.65 − 0.05 × wave, spawning 15
                            // degrees further round each time.
                            lastCreateMouseAngle += 15;
                            CreateMouse(MouseType.normal, lastCreateMouseAngle, 0.4f + playTime * 0.0006f);
                            lastCreateMouseTime = Time.time;
                        }
                        break;
                    case 3:
                        createMouseInterval = 0.75f - wave * 0.05f;
                        if (createMouseInterval < 0.2f)
                        {
                            createMouseInterval = 0.2f;
                        }
                        if (lastCreateMouseTime + createMouseInterval < Time.time)
                        {
                            // Pattern 3: alternate between the angle seed × 360 and the point 180
                            // degrees away; seed 0.25 gives 90 then -90.
                            if(CreateMousePatternTR)
                            {
                                CreateMouse(MouseType.normal, CreateMousePatternRandomSeed * 360, 0.4f + playTime * 0.0006f);
                                CreateMousePatternTR = false;
                            }
                            else
                            {
                                CreateMouse(MouseType.normal, CreateMousePatternRandomSeed * 360-180, 0.4f + playTime * 0.0006f);
                                CreateMousePatternTR = true;
                            }
                            lastCreateMouseTime = Time.time;
                        }
                        break;
                    case 4:
                        //なんちゃってポーズ
                        lastCreateItemMouseTime += Time.deltaTime;
                        break;
                    case 5://WARNING!
                        //なんちゃってポーズ
                        lastCreateItemMouseTime += Time.deltaTime;
                        break;
                    case 6:
                        // Pattern 6: the boss appears at minus the table's world yaw once 2 s have
                        // passed since the last spawn.
                        if (!bossCreated && lastCreateMouseTime + 2 < Time.time)
                        {
                            CreateMouse(MouseType.boss, -table.transform.eulerAngles.y, 0.4f);
                        }
                        else
                        {
                            // While the boss lives, and during the 2 s wait, the pattern timer is
                            // held at now so the cycle cannot leave pattern 6; it moves on only
                            // after CheckHitMouse or RemoveMouse changes createMousePattern.
                            lastCreateMousePatternChange = Time.time;

                            lastCreateItemMouseTime += Time.deltaTime;

                            createMouseInterval = 2;
                            // From wave 3, normal mice also arrive every 2 s at speed 0.5,
                            // alternating 45 degrees either side of minus the table's current
                            // world yaw.
                            if (wave > 2)
                            {
                                if (lastCreateMouseTime + createMouseInterval < Time.time)
                                {
                                    if (CreateMousePatternTR)
                                    {
                                        CreateMouse(MouseType.normal, -table.transform.eulerAngles.y+45, 0.5f);
                                        CreateMousePatternTR = false;
                                    }
                                    else
                                    {
                                        CreateMouse(MouseType.normal, -table.transform.eulerAngles.y-45, 0.5f);
                                        CreateMousePatternTR = true;
                                    }
                                    lastCreateMouseTime = Time.time;
                                }
                            }
                        }
                        break;
                }

                //バッドアイテム生成
                if(!bossCreated && 0 < createMousePattern && createMousePattern < 4 && lastCreateItemMouseTime+7 < Time.time)
                {
                    // Item mice: every 7 s while no boss exists and the cycle is in patterns 1-3.
                    // After a Reset createItemPattern runs 1, 2, 0 (coin or heart, bomb, ink),
                    // each mouse entering at a random angle between 90 and 270 degrees.
                    lastCreateItemMouseTime = Time.time;
                    createItemPattern++;
                    if (createItemPattern > 2)
                    {
                        createItemPattern = 0;
                    }
                    switch(createItemPattern)
                    {
                        case 0://インク
                            CreateMouse(MouseType.blackInk, UnityEngine.Random.value * 180 + 90, 0.5f + playTime * 0.002f);
                            break;
                        case 1://コイン or 体力回復
                            // A coin mouse while all eight cakes are in play, otherwise a heart
                            // that can restore one.
                            if(cakeCount == 8)
                            {
                                CreateMouse(MouseType.coin, UnityEngine.Random.value * 180 + 90, 0.5f + playTime * 0.002f);
                            }
                            else
                            {
                                CreateMouse(MouseType.heart, UnityEngine.Random.value * 180 + 90, 0.5f + playTime * 0.002f);
                            }
                            break;
                        case 2://爆弾
                            CreateMouse(MouseType.bomb, UnityEngine.Random.value * 180 + 90, 0.5f + playTime * 0.001f);
                            break;
                    }
                }

                // Advance the cycle when the current pattern's duration has run out; 6 wraps to 0,
                // which starts a new wave.
                if (lastCreateMousePatternChange + createMousePatternChangeDuration < Time.time)
                {
                    createMousePattern++;
                    if (createMousePattern > 6)
                    {
                        createMousePattern = 0;
                    }
                    switch (createMousePattern)
                    {
                        case 0://停止
                            // Entering 0 raises the wave, records a new best in PlayerInfo and
                            // shows the wave banner for 2 s.
                            wave++;
                            if (PlayerInfo.bestWave < wave)
                            {
                                PlayerInfo.bestWave = wave;
                            }
                            Title3DTextManager.ShowText("WAVE " + wave, new Vector3(-0.175f, 0, 0.4f), new Vector3(-10f, 180, 0), new Vector3(1, 1, 1), sceneMgr.camObj.transform, 0.1f, 0);
                            createMousePatternChangeDuration = 2;
                            break;
                        case 1://ノーマル
                            Title3DTextManager.HideText();
                            // Durations grow by one second per wave for patterns 1-3, e.g. wave 2
                            // gives 6, 6 and 4 s.
                            createMousePatternChangeDuration = 4 + wave;
                            break;
                        case 2://径が変わるノーマル
                            createMousePatternChangeDuration = 4 + wave;
                            break;
                        case 3://左右からやってくるノーマル
                            createMousePatternChangeDuration = 2 + wave;
                            break;
                        case 4://好きなモーション
                            createMousePatternChangeDuration = 2;
                            break;
                        case 5://ビックウェーブ予告
                            Title3DTextManager.ShowText("WARNING!", new Vector3(-0.22f, 0, 0.4f), new Vector3(-10f, 180, 0), new Vector3(1, 1, 1), sceneMgr.camObj.transform, 0.05f, 0);
                            sceneMgr.bgmMgr.PlayBGM(1);
                            createMousePatternChangeDuration = 2;
                            break;
                        case 6:
                            Title3DTextManager.HideText();
                            createMousePatternChangeDuration = 2;
                            break;
                    }

                    CreateMousePatternRandomSeed = Random.value;

                    lastCreateMousePatternChange = Time.time;
                }

                //マウスの生成とか
                for (int i = mouseList.Count - 1; -1 < i; i--)
                {
                    // The state machine runs over mouseList backwards because RemoveMouse takes
                    // the current entry out of the list.
                    MouseData mouse = mouseList[i];
                    switch (mouse.state)
                    {
                        case MouseState.create:
                            if (!stop)
                            {
                                // create: roll pivot up from -180 to 0 degrees at speed × 360 per
                                // second; at 0 the mouse starts running and its rim position is
                                // kept as hidePos, the exit point a cake carrier or the boss turns
                                // back toward.
                                if (mouse.mouseXAngle < 0)
                                {
                                    mouse.mouseXAngle += mouse.speed * 360 * Time.deltaTime;
                                    if (0 <= mouse.mouseXAngle)
                                    {
                                        mouse.mouseXAngle = 0;
                                        mouse.state = MouseState.run1;

                                        mouse.hidePos = mouse.pivot.transform.position;

                                        if(mouse.type == MouseType.boss)
                                        {
                                            // The boss walks at 0.1 + 0.0016 × playTime, e.g. 0.42
                                            // after 200 s, and its HP panel appears only now.
                                            mouse.speed = 0.1f + playTime * 0.0016f;

                                            bossInfoUI.SetActive(true);
                                        }
                                    }
                                    mouse.pivot.transform.localEulerAngles = new Vector3(mouse.mouseXAngle, 0, 0);

                                    // A normal mouse picks its cake only once fully upright; this
                                    // runs on the very frame it becomes upright because the angle
                                    // was clamped to exactly 0.
                                    if(mouse.mouseXAngle == 0)
                                    {
                                        if(mouse.type == MouseType.normal)
                                        {
                                            TargetCake(mouse);
                                        }
                                    }
                                }
                            }
                            break;
                            
                        case MouseState.run1:
                            if (!stop)
                            {
                                // run1: walk forward along pivot's local z; everything in this
                                // block is skipped during a freeze, but hits are still checked
                                // below.
                                mouse.pivot.transform.Translate(0, 0, mouse.speed * Time.deltaTime);
                                
                                if (!mouse.hasCake && mouse.type == MouseType.normal)
                                {//ケーキ持ってないマウス

                                    if (mouse.targetCake != null)
                                    {
                                        if (!mouse.targetCake.onMouse)
                                        {
                                            // Within 0.05 of the slice's center the mouse grabs
                                            // it: turns back toward hidePos, moves the slice onto
                                            // its head and switches to run2. From then on it takes
                                            // the curving last branch below.
                                            if (Vector3.Distance(mouse.pivot.transform.position, mouse.targetCake.center.position) < 0.05f)
                                            {
                                                mouse.pivot.transform.LookAt(mouse.hidePos);
                                                mouse.pivot.transform.localEulerAngles = new Vector3(0, mouse.pivot.transform.localEulerAngles.y, 0);

                                                effect3.StartEffect3(mouse.targetCake.effectPos.position);
                                                mouse.hasCake = true;
                                                mouse.targetCake.onMouse = true;
                                                mouse.targetCake.onMouseIndex = i;

                                                mouse.targetCake.obj.transform.parent = mouse.head;
                                                mouse.targetCake.obj.transform.localEulerAngles = new Vector3(100, 270, 0);
                                                mouse.targetCake.obj.transform.localPosition = new Vector3(-0.024f, -0.07f, 0);
                                                mouse.ani.Play("run2");
                                                ResumeAni(mouse.ani);
                                            }
                                        }
                                        else
                                        {
                                            TargetCake(mouse);
                                        }
                                    }
                                    else
                                    {
                                        TargetCake(mouse);
                                    }

                                    // An empty-handed mouse that walks past the rim radius 0.47 is
                                    // snapped onto the rim in its current direction, facing
                                    // outward, and starts hiding.
                                    if (0.47f < Vector3.Distance(mouse.pivot.transform.position, table.transform.position))
                                    {

                                        mouse.hidePos = mouse.pivot.transform.position;
                                        mouse.pivot.transform.localPosition = Vector3.zero;
                                        mouse.pivot.transform.LookAt(mouse.hidePos);
                                        mouse.pivot.transform.localEulerAngles = new Vector3(0, mouse.pivot.transform.localEulerAngles.y, 0);
                                        mouse.pivot.transform.Translate(0, 0, 0.47f);
                                        mouse.state = MouseState.hide;
                                        
                                    }
                                }
                                else if (mouse.type == MouseType.boss)
                                {//ボス
                                    bossInfoUI.transform.position = mouse.obj.transform.position + new Vector3(-0.2f, 0.1f, 0.1f);

                                    if (!mouse.hasCake)
                                    {
                                        // Within 0.1 of the centre the boss takes the whole plate:
                                        // every slice still free is marked carried, the plate is
                                        // parented to its head and it runs back at speed 1.
                                        if (Vector3.Distance(mouse.pivot.transform.position, table.transform.position) < 0.1f)
                                        {
                                            mouse.pivot.transform.LookAt(mouse.hidePos);
                                            mouse.pivot.transform.localEulerAngles = new Vector3(0, mouse.pivot.transform.localEulerAngles.y, 0);

                                            effect3.StartEffect3(table.transform.position+new Vector3(0,0.05f,0));
                                            mouse.speed = 1f;
                                            mouse.hasCake = true;
                                            for(int j = 0;j < cakeList.Count;j++)
                                            {
                                                CakeData c = cakeList[j];
                                                //欠けててもいいから根こそぎ持っていく
                                                if(!c.onMouse)
                                                {
                                                    c.onMouse = true;
                                                    c.onMouseIndex = i;
                                                }
                                            }
                                            
                                            plate.transform.parent = mouse.head;
                                            plate.transform.localPosition = new Vector3(-0.015f, -0.005f, 0);
                                            plate.transform.localEulerAngles = new Vector3(100,270,0);
                                            mouse.ani.Play("run2");
                                            ResumeAni(mouse.ani);
                                        }
                                    }
                                    else if (0.47f < Vector3.Distance(mouse.pivot.transform.position, table.transform.position))
                                    {
                                        // Once the plate carrier passes 0.47 it is set on the rim
                                        // facing outward and hides; its removal then empties
                                        // cakeCount.
                                        mouse.pivot.transform.LookAt(mouse.centerPivot.transform);
                                        mouse.pivot.transform.localEulerAngles = new Vector3(0, mouse.pivot.transform.localEulerAngles.y + 180, 0);
                                        mouse.pivot.transform.localPosition = Vector3.zero;
                                        mouse.pivot.transform.Translate(0, 0, 0.47f);
                                        bossInfoUI.SetActive(false);
                                        bossInfoUI.transform.localPosition = Vector3.zero;
                                        mouse.state = MouseState.hide;
                                    }
                                }
                                else if (mouse.type == MouseType.blackInk)
                                {//黒インク
                                    // Ink mouse: curves at speed × 100 degrees per second, hides
                                    // past the rim, and within 0.3 of the centre turns to the
                                    // camera and starts the throw, but only while run2 plays;
                                    // after a throw it plays run1, so it throws once.
                                    mouse.pivot.transform.Rotate(0, mouse.speed * 100 * Time.deltaTime, 0);
                                    if (0.47f < Vector3.Distance(mouse.pivot.transform.position, table.transform.position))
                                    {
                                        mouse.pivot.transform.LookAt(mouse.centerPivot.transform);
                                        mouse.pivot.transform.localEulerAngles = new Vector3(0, mouse.pivot.transform.localEulerAngles.y + 180, 0);
                                        mouse.pivot.transform.localPosition = Vector3.zero;
                                        mouse.pivot.transform.Translate(0, 0, 0.47f);
                                        mouse.state = MouseState.hide;
                                    }
                                    else if(Vector3.Distance(mouse.pivot.transform.position, table.transform.position) < 0.3f)
                                    {
                                        if(mouse.ani.IsPlaying("run2"))
                                        {
                                            mouse.pivot.transform.LookAt(sceneMgr.camObj.transform);
                                            mouse.pivot.transform.localEulerAngles = new Vector3(
                                                    0, mouse.pivot.transform.localEulerAngles.y, 0
                                                );
                                            mouse.ani.Play("blackInk1");
                                            mouse.state = MouseState.blackInk1;
                                        }
                                    }
                                }
                                else
                                {
                                    // Coin, heart and bomb mice, and normal mice carrying a cake,
                                    // curve at speed × 100 degrees per second (50 at speed 0.5)
                                    // until they cross the rim and hide.
                                    mouse.pivot.transform.Rotate(0, mouse.speed*100*Time.deltaTime, 0);
                                    if (0.47f < Vector3.Distance(mouse.pivot.transform.position, table.transform.position))
                                    {
                                        mouse.pivot.transform.LookAt(mouse.centerPivot.transform);
                                        mouse.pivot.transform.localEulerAngles = new Vector3(0, mouse.pivot.transform.localEulerAngles.y + 180, 0);
                                        mouse.pivot.transform.localPosition = Vector3.zero;
                                        mouse.pivot.transform.Translate(0, 0, 0.47f);
                                        mouse.state = MouseState.hide;
                                        
                                    }
                                }
                                
                                // Within 0.12 of the centre the body height rises from 0.046 to
                                // 0.052.
                                if (0.12f < Vector3.Distance(mouse.pivot.transform.position, table.transform.position))
                                {
                                    mouse.obj.transform.localPosition = mouseFloorPos1;
                                }
                                else
                                {
                                    mouse.obj.transform.localPosition = mouseFloorPos2;
                                }

                                if (mouse.lastCreateSmokeTime + 0.05f < Time.time)
                                {
                                    effect2.StartEffect2(mouse.obj.transform.position);
                                    mouse.lastCreateSmokeTime = Time.time;
                                }
                            }

                            // Checked even while frozen, so hammers can still hit during a freeze.
                            CheckHitMouse(mouse);

                            break;

                        case MouseState.hide:
                            if (!stop)
                            {
                                // The flip goes from 0° to 180° at the same rate as the rise; when
                                // it reaches 180 the mouse is pooled. The angle set afterwards
                                // applies to an object that is already inactive.
                                if (mouse.mouseXAngle < 180)
                                {
                                    mouse.mouseXAngle += mouse.speed * 360 * Time.deltaTime;
                                    if (180 <= mouse.mouseXAngle)
                                    {
                                        mouse.mouseXAngle = 180;
                                        mouse.state = MouseState.pool;
                                        RemoveMouse(mouse);
                                    }
                                    if(mouse.type == MouseType.normal)
                                    {
                                        if (mouse.hasCake)
                                        {
                                            mouse.pivot.transform.localEulerAngles = new Vector3(mouse.mouseXAngle, 180, 0);
                                        }
                                        else
                                        {
                                            mouse.pivot.transform.localEulerAngles = new Vector3(mouse.mouseXAngle, 0, 0);
                                        }
                                    }
                                    else
                                    {
                                        mouse.pivot.transform.Rotate(mouse.speed * 360 * Time.deltaTime, 0,  0);
                                    }
                                }
                            }
                            break;

                        // dead: removed once a second has passed since the kill and no freeze is
                        // running.
                        case MouseState.dead:
                            if (!stop)
                            {
                                if(mouse.deadTime+1 < Time.time)
                                {
                                    RemoveMouse(mouse);
                                }
                            }
                            break;

                        case MouseState.skillDead:
                            // skillDead ignores the freeze: the mouse rises by randomSeed and
                            // drifts back 0.35 per second, then is pooled after 0.5 s.
                            mouse.pivot.transform.Translate(0, mouse.randomSeed * Time.deltaTime, -0.35f * Time.deltaTime);
                            if (mouse.deadTime + 0.5f < Time.time)
                            {
                                RemoveMouse(mouse);
                            }
                            break;

                        case MouseState.pool:
                            RemoveMouse(mouse);
                            break;
                        case MouseState.blackInk1:
                            // When the first throw animation ends, the blob is detached and
                            // blackInkPart 1 starts its flight to the camera while the mouse plays
                            // blackInk2. Hits stay checked in both throw states.
                            if(!mouse.ani.isPlaying)
                            {
                                blackInk.transform.parent = null;

                                blackInkStartTime = Time.time;
                                blackInkStartPos = blackInk.transform.position;
                                blackInkPart = 1;

                                mouse.ani.Play("blackInk2");
                                mouse.state = MouseState.blackInk2;
                            }
                            CheckHitMouse(mouse);
                            break;
                        case MouseState.blackInk2:
                            if(!mouse.ani.isPlaying)
                            {
                                mouse.ani.Play("run1");
                                mouse.state = MouseState.run1;
                            }
                            CheckHitMouse(mouse);
                            break;
                    }
                    if(mouse.type == MouseType.bomb)
                    {
                        effect6.transform.position = mouse.objBombEffectPoint.position;
                    }
                }

                //デバッグ用リスタート
                if (Input.GetKeyDown(KeyCode.LeftControl))
                {
                    // Left Control restarts the round at once.
                    Reset();
                }

                // No cakes left: fade to the score scene and mark the round finished; playTime is
                // no longer updated, so the result keeps the time at which the last cake went.
                if (cakeCount < 1)//ゲームオーバー
                {
                    SceneManager.SetFadeScene(Scene.score, 1);
                    SceneManager.playEnd = true;

                    if(blackInkPlaneRend.enabled)
                    {
                        blackInkPlaneRend.enabled = false;
                    }
                }
                else
                {

                    playTime = Time.time - startPlayTime;

                    playTimeUIText.text = ConvertPlayTime(playTime);
                }

                // Clearing after every mouse was processed means each reported hit is applied in
                // one frame only.
                for (int i = 0; i < 2; i++)
                {
                    hitTable[i] = false;
                    hitBoss[i] = false;
                }
                break;

            case Scene.score:
                // Score tally: after the one-second delay scorePlayTime falls 50 s per second,
                // clamped at 0, while the coin text shows the reward for the time counted so far
                // plus coin-mouse coins.
                if(0 < scorePlayTime && coinsCalcTime < Time.time)
                {
                    scorePlayTime -= 50 * Time.deltaTime;
                    if (scorePlayTime < 0)
                    {
                        scorePlayTime = 0;
                        scorePlayTimeUIText.text = "00:00:00";
                    }
                    else
                    {
                        scorePlayTimeUIText.text = ConvertPlayTime(scorePlayTime);
                    }

                    // Example: playTime 100, getCoins 2 and 300 mouse coins show 300 at the start
                    // and 500 when the count reaches 0.
                    scoreCoinsUIText.text = Mathf.FloorToInt((playTime - scorePlayTime)* HammerManager.getCoins + getCoinFromMouse).ToString();

                    if(Time.time > lastPlayCoinSoundTime + 0.1f)
                    {
                        audioSourceCoin.time = 0;
                        audioSourceCoin.Play();
                        lastPlayCoinSoundTime = Time.time;
                    }
                }
                break;
        }

        // Ink flight, phase 1: the blob moves in a straight line from its release point to the
        // camera over 0.5 s, reaching the midpoint at 0.25 s.
        if(blackInkPart == 1)
        {
            if (Time.time < blackInkStartTime + 0.5f)
            {
                blackInk.transform.position = blackInkStartPos + (sceneMgr.camObj.transform.position - blackInkStartPos) * ((Time.time-blackInkStartTime) / 0.5f);
            }
            else
            {
                blackInkPart = 2;
                blackInk.SetActive(false);
                // Phase 2: the blob disappears and the plane shows fully opaque; the start time is
                // set 0.5 s ahead so the splat holds before fading.
                blackInkPlaneRend.enabled = true;
                blackInkPlaneRend.material.color = new Color(1, 1, 1, 1);
                blackInkStartTime = Time.time + 0.5f;
            }
        }
        else if(blackInkPart == 2)
        {
            if(blackInkStartTime < Time.time)
            {
                // Alpha falls linearly over 1.5 s after the hold, e.g. 0.5 at 0.75 s, then the
                // plane is hidden and the ink cycle returns to 0.
                blackInkPlaneRend.material.color = new Color(1, 1, 1, 1 - ((Time.time - blackInkStartTime) / 1.5f));
                if(blackInkStartTime + 1.5f < Time.time)
                {
                    blackInkPlaneRend.enabled = false;
                    blackInkPart = 0;
                }
            }
        }
    }
}
