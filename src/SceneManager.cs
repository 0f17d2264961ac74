/*
 * Switches the VR app between its title, hammer selection, play, score and setting screens by
 * moving the camera rig, logo, canvases, panels, navigation buttons and hammers and by showing a
 * 3D headline. Scene changes are normally requested through SetFadeScene, which only records a
 * target and a start time in static fields. Update then darkens a fade renderer over the first
 * half of the duration, calls SetScene once the midpoint passes, and clears the fade over the
 * second half. Awake collects scene objects by hierarchy path. Start enters the title scene and
 * hooks headset recentring so that recenteredPose can redo the camera placement for whatever scene
 * is current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;


public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Set to this component in Awake, giving static access to the scene manager.
    /// </summary>
    public static SceneManager instance;
    /// <summary>
    /// Written only by SetScene, so during a fade it still holds the old scene until the midpoint;
    /// Update and recenteredPose switch on it.
    /// </summary>
    public static Scene scene;
    public static HandType currentUIHand;
    /// <summary>
    /// When true, any key press while the title scene is current starts a one second fade to hammer
    /// selection; this class only reads it.
    /// </summary>
    public static bool titleSkip;

    public MouseManager mouseMgr;
    public BGMManager bgmMgr;
    public GameObject camPivot;
    public GameObject camObj;
    public GameObject logo;
    public GameObject canvases;
    public GameObject canvas1;
    public GameObject canvas2;
    public GameObject canvas3;
    public GameObject timePannel;
    public GameObject rankingPannel;
    public GameObject selectHammerPannel;
    public GameObject settingPannel;
    public RectTransform selectHammerBtn;
    public RectTransform rankingBtn;
    public RectTransform settingBtn;

    public ScoreManager scoreMgr;
    public HammerManager hammerMgr;
    public Hammer hammerR;
    public Hammer hammerL;
    public Ranking ranking;

    public Renderer fadeRend;
    /// <summary>
    /// Static so that the static SetFadeScene can write it. While fadeStart is true, further fade
    /// requests are dropped, and Update clears it when the fade ends.
    /// </summary>
    private static bool fadeStart;
    private static float fadeStartTime;
    private static float fadeDuration;
    private static Scene fadeNextScene;

    /// <summary>
    /// Target head positions for each scene. The title value is applied with Translate in the
    /// rotated space of the first mouse's pivot; the others are used as plain positions after the
    /// pivot is detached. The setting scene uses camPosScore.
    /// </summary>
    private Vector3 camPosTitle = new Vector3(0f, 0.15f, -0.4f);
    private Vector3 camPosPlay = new Vector3(0f, 1.45f, -0.55f);
    private Vector3 camPosScore = new Vector3(0f, 1.2f, -1.1f);
    private Vector3 camPosSetting = new Vector3(0.5f, 1.6f, 0.85f);
    private Vector3 camPosSelectHammer = new Vector3(0f, 1.75f, -1.25f);

    /// <summary>
    /// Read and cleared only in the score case of SetScene. It has to be true before that case runs
    /// for the round's score to be saved and sent; otherwise the score scene only fetches the
    /// leaderboard.
    /// </summary>
    public static bool playEnd;

    public TextMesh debugText;

    /// <summary>
    /// Applies a scene at once, with no fade; Update calls it at a fade's midpoint. Each case sets
    /// only the objects it lists, so anything a case leaves alone keeps what the previous scene
    /// set; for example, the score and setting cases leave the logo as it was.
    /// </summary>
    public void SetScene(Scene s)
    {
        scene = s;
        bgmMgr.PlayBGM(0);
        switch (scene)
        {
            case Scene.title:
                mouseMgr.SetTitleMouse();
                MouseManager.table.transform.localEulerAngles = new Vector3(90, 0, 0);
                MouseManager.table.transform.Rotate(0, 90f, 0);
                // In the title scene the camera rides on the first mouse's pivot. The rig is
                // zeroed, turned 150 degrees about y, then moved by camPosTitle and back by the
                // head's tracked offset. Translate works in local axes, so both moves follow that
                // turn.
                camPivot.transform.parent = mouseMgr.mouseList[0].pivot.transform;
                camPivot.transform.localPosition = Vector3.zero;
                camPivot.transform.localEulerAngles = new Vector3(0f, 150f, 0f);
                camPivot.transform.Translate(camPosTitle);
                camPivot.transform.Translate(-camObj.transform.localPosition);
                logo.SetActive(true);
                // Parented to the same pivot, so the logo keeps its place in the title view as the
                // mouse moves.
                logo.transform.parent = mouseMgr.mouseList[0].pivot.transform;
                logo.transform.localPosition = new Vector3(0.3f, -0.02f, -0.475f);
                logo.transform.localEulerAngles = new Vector3(0f, -30f, 0f);
                scoreMgr.transform.localPosition = new Vector3(0.4f, -2f, 0.6f);
                selectHammerPannel.SetActive(false);
                rankingPannel.SetActive(false);
                settingPannel.SetActive(false);
                hammerR.HideHammer();
                hammerL.HideHammer();
                canvas1.SetActive(false);
                canvas2.SetActive(false);
                canvas3.SetActive(false);
                Title3DTextManager.HideText();
                break;
            case Scene.selectHammer:
                // With no parent, localPosition is a world position. Subtracting camObj's local
                // offset puts the tracked head, not the rig origin, at the preset. For example,
                // with (0, 1.75, -1.25) and a head offset of (0, 1.6, 0) at unit scale, the rig
                // goes to (0, 0.15, -1.25) and the head lands on the preset.
                camPivot.transform.parent = null;
                camPivot.transform.localEulerAngles = Vector3.zero;
                camPivot.transform.localPosition = camPosSelectHammer;
                camPivot.transform.localPosition -= camObj.transform.localPosition;
                logo.transform.parent = null;
                logo.SetActive(false);
                canvas1.SetActive(true);
                canvas2.SetActive(false);
                canvas3.SetActive(true);
                canvases.transform.localPosition = new Vector3(0f, 1.75f, -0f);
                canvases.transform.localEulerAngles = Vector3.zero;
                scoreMgr.transform.localPosition = new Vector3(0.4f, -1f, 0.6f);
                selectHammerPannel.SetActive(true);
                rankingPannel.SetActive(false);
                timePannel.SetActive(false);
                settingPannel.SetActive(false);
                rankingBtn.gameObject.SetActive(true);
                // Here the selection button is hidden and the ranking button sits at anchored y
                // 280; the setting scene hides the setting button instead and puts the ranking
                // button at y 160.
                rankingBtn.anchoredPosition = new Vector3(0, 280, 0);
                selectHammerBtn.gameObject.SetActive(false);
                settingBtn.gameObject.SetActive(true);
                hammerMgr.SetSelectHammerScreen(HammerManager.currentHammerIndex);
                // Type 1 shows every letter at once; Title3DTextManager then replays each letter's
                // animation, starting 0.1 s apart.
                Title3DTextManager.ShowText("SELECT HAMMER!", new Vector3(-0.43f, 0.52f, 0f), new Vector3(0f, 180f, 0f), new Vector3(1.3f, 1.3f, 1.3f), canvases.transform, 0.1f, 1);
                break;
            case Scene.play:
                // The chosen hammer index is written and flushed to PlayerPrefs as the round
                // starts, so it persists across launches.
                PlayerPrefs.SetInt("currentHammerIndex", HammerManager.currentHammerIndex);
                PlayerPrefs.Save();
                mouseMgr.Reset();
                camPivot.transform.parent = null;
                camPivot.transform.localEulerAngles = Vector3.zero;
                camPivot.transform.localPosition = camPosPlay;
                camPivot.transform.localPosition -= camObj.transform.localPosition;
                logo.transform.parent = null;
                logo.SetActive(false);
                canvas1.SetActive(true);
                canvas2.SetActive(false);
                canvas3.SetActive(false);
                canvases.transform.localPosition = new Vector3(0f, 0.5f, 0.55f);
                canvases.transform.localEulerAngles = Vector3.zero;
                scoreMgr.transform.localPosition = new Vector3(0.4f, 1.05f, 0.55f);
                scoreMgr.transform.localEulerAngles = new Vector3(0, 180f, 0);
                selectHammerPannel.SetActive(false);
                rankingPannel.SetActive(false);
                timePannel.SetActive(true);
                settingPannel.SetActive(false);
                hammerR.ShowHammer();
                hammerL.ShowHammer();
                Title3DTextManager.HideText();
                break;
            case Scene.score:
                mouseMgr.SetScoreMouse();
                camPivot.transform.parent = null;
                camPivot.transform.localEulerAngles = Vector3.zero;
                camPivot.transform.localPosition = camPosScore;
                camPivot.transform.localPosition -= camObj.transform.localPosition;
                canvas1.SetActive(true);
                canvas3.SetActive(true);
                canvases.transform.localPosition = new Vector3(0f, 1.4f, 0.15f);
                canvases.transform.localEulerAngles = new Vector3(0, 0, 0);
                rankingBtn.gameObject.SetActive(false);
                selectHammerBtn.gameObject.SetActive(true);
                settingBtn.gameObject.SetActive(true);

                // After a round, the score display is repositioned, the best score is raised only
                // if it was beaten, player info is saved either way, and the score is sent to the
                // ranking. Clearing playEnd means a later visit from the navigation buttons shows
                // the leaderboard without sending the score again.
                if (playEnd)
                {
                    canvas2.SetActive(true);
                    scoreMgr.transform.localPosition = Vector3.zero;
                    scoreMgr.transform.localEulerAngles = new Vector3(0, 150, 0);
                    scoreMgr.transform.Translate(0.47f, 1.5f, -0.3f);
                    if (scoreMgr.score > PlayerInfo.bestScore)
                    {
                        PlayerInfo.SetBestScore(scoreMgr.score);
                    }
                    PlayerInfo.SavePlayerInfo();
                    ranking.SendScore(scoreMgr.score);
                    playEnd = false;
                }
                else
                {
                    canvas2.SetActive(false);
                    // Without a finished round, only score list 0 is requested and canvas2 stays
                    // hidden.
                    ranking.GetScoreList(0);
                }

                selectHammerPannel.SetActive(false);
                rankingPannel.SetActive(true);
                timePannel.SetActive(false);
                settingPannel.SetActive(false);
                // The play case is the only one here that shows the hammers; score and setting
                // reset and hide them.
                hammerR.Reset();
                hammerL.Reset();
                hammerR.HideHammer();
                hammerL.HideHammer();
                Title3DTextManager.ShowText("LEADER BOARD!", new Vector3(-0.43f, 0.52f, 0f), new Vector3(0f, 180f, 0f), new Vector3(1.3f, 1.3f, 1.3f), canvases.transform, 0.1f, 1);
                break;
            case Scene.setting:
                mouseMgr.SetScoreMouse();
                camPivot.transform.parent = null;
                camPivot.transform.localEulerAngles = Vector3.zero;
                camPivot.transform.localPosition = camPosScore;
                camPivot.transform.localPosition -= camObj.transform.localPosition;
                canvas1.SetActive(true);
                canvas3.SetActive(true);
                canvases.transform.localPosition = new Vector3(0f, 1.4f, 0.15f);
                canvases.transform.localEulerAngles = new Vector3(0, 0, 0);
                scoreMgr.transform.localPosition = new Vector3(0.4f, -1f, 0.6f);
                rankingBtn.gameObject.SetActive(true);
                rankingBtn.anchoredPosition = new Vector3(0, 160, 0);
                selectHammerBtn.gameObject.SetActive(true);
                settingBtn.gameObject.SetActive(false);


                canvas2.SetActive(false);
                selectHammerPannel.SetActive(false);
                rankingPannel.SetActive(false);
                timePannel.SetActive(false);
                settingPannel.SetActive(true);
                hammerR.Reset();
                hammerL.Reset();
                hammerR.HideHammer();
                hammerL.HideHammer();
                Title3DTextManager.ShowText("SETTING!", new Vector3(-0.43f, 0.52f, 0f), new Vector3(0f, 180f, 0f), new Vector3(1.3f, 1.3f, 1.3f), canvases.transform, 0.1f, 1);
                break;
        }
    }

    /// <summary>
    /// Only records the request; Update performs the fade and the scene switch. While a fade runs,
    /// every call is ignored whatever its target, so repeated presses cannot restart or redirect
    /// it.
    /// </summary>
    public static void SetFadeScene(Scene s, float duration)
    {
        if (!fadeStart)
        {
            fadeStart = true;
            fadeStartTime = Time.time;
            fadeDuration = duration;
            fadeNextScene = s;
        }
    }

    /// <summary>
    /// Button entry points; each asks for a one second fade, half of it to black and half back.
    /// </summary>
    public void GoToTitleScene()
    {
        SetFadeScene(Scene.title, 1f);
    }

    public void GoToRankingScene()
    {
        SetFadeScene(Scene.score, 1f);
    }
    public void GoToSelectHammerScene()
    {
        SetFadeScene(Scene.selectHammer, 1f);
    }

    public void GoToPlayScene()
    {
        SetFadeScene(Scene.play, 1f);
    }

    public void GoToSettingScene()
    {
        SetFadeScene(Scene.setting, 1f);
    }

    /// <summary>
    /// These lookups replace any inspector values. GameObject.Find returns null for a missing path
    /// and the chained GetComponent calls then throw, so the hierarchy paths must match the scene
    /// exactly.
    /// </summary>
    void Awake()
    {
        instance = this;
        XRSettings.eyeTextureResolutionScale = 1.5f;
        mouseMgr = gameObject.GetComponent<MouseManager>();
        scoreMgr = GameObject.Find("Score").GetComponent<ScoreManager>();
        bgmMgr = GameObject.Find("BGMManager").GetComponent<BGMManager>();
        canvases = GameObject.Find("Canvases");
        canvas1 = GameObject.Find("Canvases/Canvas1");
        canvas2 = GameObject.Find("Canvases/Canvas2");
        canvas3 = GameObject.Find("Canvases/Canvas3");
        selectHammerPannel = GameObject.Find("Canvases/Canvas1/SelectHammerPannel");
        rankingPannel = GameObject.Find("Canvases/Canvas1/RankingPannel");
        timePannel = GameObject.Find("Canvases/Canvas1/TimePannel");
        settingPannel = GameObject.Find("Canvases/Canvas1/SettingPannel");
        ranking = gameObject.GetComponent<Ranking>();
        selectHammerBtn = GameObject.Find("Canvases/Canvas3/NaviPannel/SelectHammerBtn").GetComponent<RectTransform>();
        rankingBtn = GameObject.Find("Canvases/Canvas3/NaviPannel/RankingBtn").GetComponent<RectTransform>();
        settingBtn = GameObject.Find("Canvases/Canvas3/NaviPannel/SettingBtn").GetComponent<RectTransform>();
    }

    void Start()
    {
        // Entering the title first gives scene a value before the recentre handler is attached and
        // a recentre is requested.
        SetScene(Scene.title);

        // Attached before RecenterPose, so the camera is placed again for the current scene when
        // the recentre is reported.
        OVRManager.display.RecenteredPose += recenteredPose;
        OVRManager.display.RecenterPose();
    }

    /// <summary>
    /// Repeats only the camera placement from SetScene, because recentring changes the tracked head
    /// offset the placement subtracts. The setting scene is placed as the score scene is.
    /// </summary>
    public void recenteredPose()
    {
        switch (scene)
        {
            case Scene.title:
                camPivot.transform.parent = mouseMgr.mouseList[0].pivot.transform;
                camPivot.transform.localPosition = Vector3.zero;
                camPivot.transform.localEulerAngles = new Vector3(0f, 150f, 0f);
                camPivot.transform.Translate(camPosTitle);
                camPivot.transform.Translate(-camObj.transform.localPosition);
                break;
            case Scene.selectHammer:
                camPivot.transform.parent = null;
                camPivot.transform.localEulerAngles = Vector3.zero;
                camPivot.transform.localPosition = camPosSelectHammer;
                camPivot.transform.localPosition -= camObj.transform.localPosition;
                break;
            case Scene.play:
                camPivot.transform.parent = null;
                camPivot.transform.localEulerAngles = Vector3.zero;
                camPivot.transform.localPosition = camPosPlay;
                camPivot.transform.localPosition -= camObj.transform.localPosition;
                break;
            case Scene.score:
            case Scene.setting:
                camPivot.transform.parent = null;
                camPivot.transform.localEulerAngles = Vector3.zero;
                camPivot.transform.localPosition = camPosScore;
                camPivot.transform.localPosition -= camObj.transform.localPosition;
                break;
        }
    }

    void Update()
    {
        switch (scene)
        {
            case Scene.title:
                if (titleSkip)
                {
                    if (Input.anyKeyDown)
                    {
                        SetFadeScene(Scene.selectHammer, 1f);
                    }
                }
                break;
        }

        // Alpha rises over the first half and falls over the second. For a one second fade started
        // at t, alpha is 0.25 / 0.5 = 0.5 at t + 0.25. At t + 0.6 the scene has already switched
        // and alpha is 1 - 0.1 / 0.5 = 0.8. After t + 1, alpha is set to 0 and the fade ends.
        if (fadeStart)
        {
            float a;
            if (Time.time < fadeStartTime + fadeDuration * 0.5f)
            {
                a = (Time.time - fadeStartTime) / (fadeDuration * 0.5f);
            }
            else
            {
                // SetScene updates scene, so this runs once per fade; a fade to the scene already
                // current only darkens and clears the view.
                if (scene != fadeNextScene)
                {
                    SetScene(fadeNextScene);
                }
                a = 1f - (Time.time - fadeStartTime - fadeDuration * 0.5f) / (fadeDuration * 0.5f);
                if (Time.time > fadeStartTime + fadeDuration)
                {
                    a = 0f;
                    fadeStart = false;
                }
            }
            fadeRend.material.color = new Color(0f, 0f, 0f, a);
        }
    }
}
