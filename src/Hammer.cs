/*
 * Drives one hand's hammer in a VR game, together with the hand model that holds it. Outside play,
 * the hammer waits at a fixed select-screen pose until GrabHammer starts a 0.75 s glide to the
 * controller; one second after the grab, Update fades into the play scene. In play, Update follows
 * the controller and flattens the roll near the table. It ray-casts down the handle to find the
 * table or a target tagged Mouse, keeps the head from passing through them and squashes the head
 * on contact. On each new contact it reports the hit to MouseManager, with sound and controller
 * vibration. Table strikes also fill or spend the skill gauge.
 */
using UnityEngine;

public class Hammer : MonoBehaviour
{
    public HammerManager hammerMgr;
    public HandType handType;
    public Transform controller;
    public ControllerManager controllerMgr;
    public GameObject colPivot;
    public GameObject b1;
    public GameObject b2;
    public GameObject skillMaxObj;
    public GameObject skillGaugeObj;
    public GameObject skillEffect;
    public Animation bgAni;
    private bool skillMax;
    private float skillMaxFlipTime;
    private SkillEffect skillEffectMgr;
    public GameObject hand;
    private Animation handAni;
    private AudioSource audioSourceHammerHigh;
    private AudioSource audioSourceHammerLow;
    private AudioSource audioSourceHammerSkill;
    [HideInInspector]
    public AudioSource audioSourceGetCoin;
    /// <summary>
    /// These two values set the ray length and how high the collision pivot is held above a hit
    /// surface: 0.04 + 0.06 × 0.5 = 0.07.
    /// </summary>
    private float stickHeightHalf = 0.04f;
    private float headHeight = 0.06f;
    /// <summary>
    /// Recomputed every play frame as 0.26 and 0.13 above tableY; between these heights the
    /// hammer's roll is scaled toward zero.
    /// </summary>
    private float zeroYMax = -0.12f;
    private float zeroYMin = -0.25f;
    private float tableY = -0.4f + 0.0213453f;
    private Vector3 SelectHammerScreenPosR = new Vector3(-0.145f, 1.63f, -0.2f);
    private Vector3 SelectHammerScreenAnglesR = new Vector3(-110, 43.549f, 35);
    private Vector3 SelectHammerScreenPosL = new Vector3(-0.186f, 1.584f, -0.139f);
    private Vector3 SelectHammerScreenAnglesL = new Vector3(-107.55f, 235.45f, -118.234f);
    private float grabHammerMoveDuration = 0.75f;
    /// <summary>
    /// As a float it makes skillCurrentCount / HammerManager.skillCount a fractional division,
    /// which the gauge scale uses.
    /// </summary>
    public float skillCurrentCount;
    private bool grabStart;
    private float grabTime;
    private bool grabedHammer;
    /// <summary>
    /// True while the head touched the table or a Mouse target on the last frame; a strike is
    /// counted only on the frame this turns from false to true.
    /// </summary>
    private bool prevTableHit;
    private float prevTableHitTime;
    /// <summary>
    /// Tilts the hammer 25 degrees about its local x relative to the controller.
    /// </summary>
    private Vector3 fixAngle = new Vector3(-25, 0, 0);
    private Vector3 handFixAngle = new Vector3(0, 180, 0);
    /// <summary>
    /// Highest collision-pivot height since the last strike, and when it was reached. A strike
    /// counts as hard if that peak was above 1.2 and was reached within the 0.25 s before contact.
    /// </summary>
    public float hammerMaxY;
    public float hammerMaxYTime;
    /// <summary>
    /// Controller vibration amplitude; a strike sets it to 1 or 0.7, and Update decays it.
    /// </summary>
    public float vibrationPower;

    public void HideHammer()
    {
        grabedHammer = false;
        // Parks the hammer 10 units below the origin and turns the controller's laser back on.
        transform.position = new Vector3(0, -10f, 0);
        handAni.Play("ani0");
        controllerMgr.laser.SetActive(true);
    }

    public void ShowHammer()
    {
        grabedHammer = true;
        handAni.Play("ani1");
        // Sets ani1's time to 1 second, so it shows from that point rather than playing from the
        // start.
        handAni["ani1"].time = 1;
        controllerMgr.laser.SetActive(false);
    }

    public void Reset()
    {
        b2.transform.localScale = new Vector3(HammerManager.headSize, HammerManager.headSize, HammerManager.headSize);
        b1.transform.localScale = new Vector3(HammerManager.headSize, HammerManager.headSize, HammerManager.headSize);
        skillCurrentCount = 0;
        skillGaugeObj.transform.localScale = new Vector3(1, 0, 1);
        skillMax = false;
        skillMaxObj.SetActive(false);
        skillEffect.SetActive(false);
    }

    public void SetHeadSize()
    {
        b2.transform.localScale = new Vector3(HammerManager.headSize, HammerManager.headSize, HammerManager.headSize);
        b1.transform.localScale = new Vector3(HammerManager.headSize, HammerManager.headSize, HammerManager.headSize);
    }

    public void SetSkillCount()
    {
        skillCurrentCount = 0;
        skillGaugeObj.transform.localScale = new Vector3(1, skillCurrentCount / HammerManager.skillCount, 1);
    }

    public void PlusSkillCount()
    {
        // The count stops at skillCount, so calls once the gauge is full do nothing. The gauge's y
        // scale is the filled fraction; for example, 3 of 10 gives 0.3.
        if (skillCurrentCount < HammerManager.skillCount)
        {
            skillCurrentCount++;
            skillGaugeObj.transform.localScale = new Vector3(1, skillCurrentCount / HammerManager.skillCount, 1);
            // Reaching full starts the timer Update uses to blink skillMaxObj every 0.1 s, and
            // switches vibration to a constant pulse.
            if (skillCurrentCount == HammerManager.skillCount)
            {
                skillMax = true;
                skillMaxFlipTime = Time.time;
                skillMaxObj.SetActive(true);
                skillEffect.SetActive(true);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Needs objects named GameManager and EffectManager in the scene; GameObject.Find returns
        // null otherwise, and the GetComponent calls then throw.
        hammerMgr = GameObject.Find("GameManager").GetComponent<HammerManager>();
        // ColPivot is a child placed 0.31 along the hammer's local z. It is the point used for the
        // roll band, the ray origin and the peak height.
        colPivot = new GameObject();
        colPivot.name = "ColPivot";
        colPivot.transform.parent = transform;
        ResetColPivot();
        skillGaugeObj.transform.localScale = new Vector3(1, skillCurrentCount / HammerManager.skillCount, 1);
        skillMaxObj.SetActive(false);
        skillEffect.SetActive(false);
        skillEffectMgr = GameObject.Find("EffectManager").GetComponent<SkillEffect>();
        handAni = hand.GetComponent<Animation>();

        // Four sources on this object let the high, low, skill and coin sounds overlap;
        // spatialBlend 1 makes them fully 3D at the hammer's position.
        audioSourceHammerHigh = gameObject.AddComponent<AudioSource>();
        audioSourceHammerLow = gameObject.AddComponent<AudioSource>();
        audioSourceHammerSkill = gameObject.AddComponent<AudioSource>();
        audioSourceGetCoin = gameObject.AddComponent<AudioSource>();
        audioSourceHammerHigh.clip = hammerMgr.audioClipHammerHigh;
        audioSourceHammerLow.clip = hammerMgr.audioClipHammerLow;
        audioSourceHammerSkill.clip = hammerMgr.audioClipHammerSkill;
        audioSourceGetCoin.clip = hammerMgr.audioClipGetCoin;
        audioSourceHammerHigh.spatialBlend = 1;
        audioSourceHammerLow.spatialBlend = 1;
        audioSourceHammerSkill.spatialBlend = 1;
        audioSourceGetCoin.spatialBlend = 1;
        audioSourceHammerHigh.playOnAwake = false;
        audioSourceHammerLow.playOnAwake = false;
        audioSourceHammerSkill.playOnAwake = false;
        audioSourceGetCoin.playOnAwake = false;
    }

    public void SetSelectHammerScreen()
    {
        if (handType == HandType.right)
        {
            transform.position = SelectHammerScreenPosR;
            transform.eulerAngles = SelectHammerScreenAnglesR;
        }
        else
        {
            transform.position = SelectHammerScreenPosL;
            transform.eulerAngles = SelectHammerScreenAnglesL;
        }
        grabedHammer = false;
    }

    public void GrabHammer()
    {
        // Repeated calls during a grab are ignored; grabStart is cleared only when Update starts
        // the fade to play.
        if (!grabStart)
        {
            handAni.Play("ani1");
            grabStart = true;
            grabTime = Time.time;
            controllerMgr.laser.SetActive(false);
        }
    }

    private void ResetColPivot()
    {
        colPivot.transform.localPosition = new Vector3(0, 0, 0.31f);
        colPivot.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Maps each Euler angle above 180 to its negative equivalent (for example, 300 becomes -60),
    /// so controller angles blend with the signed select-screen angles.
    /// </summary>
    private Vector3 GetPlusVector3(Vector3 v3)
    {
        Vector3 newV3 = v3;
        if (v3.x > 180)
        {
            newV3.x = v3.x - 360;
        }
        if (v3.y > 180)
        {
            newV3.y = v3.y - 360;
        }
        if (v3.z > 180)
        {
            newV3.z = v3.z - 360;
        }
        return newV3;
    }

    // Update is called once per frame
    void Update()
    {
        // vibrationPower decays at 5 per second, so a hard strike's 1 fades out in 0.2 s and a
        // soft strike's 0.7 in 0.14 s. With the gauge full, it instead oscillates between 0 and 1
        // about three times a second.
        if (Setting.viberation == 1)
        {
            if (!skillMax)
            {
                if (vibrationPower > 0)
                {
                    vibrationPower -= 5.0f * Time.deltaTime;
                    if (vibrationPower < 0)
                    {
                        vibrationPower = 0;
                    }
                    if (handType == HandType.right)
                    {
                        OVRInput.SetControllerVibration(1, vibrationPower, OVRInput.Controller.RTouch);
                    }
                    else
                    {
                        OVRInput.SetControllerVibration(1, vibrationPower, OVRInput.Controller.LTouch);
                    }
                }
            }
            else
            {
                vibrationPower = 0.5f + Mathf.Sin(Time.time * 20.0f) * 0.5f;
                if (handType == HandType.right)
                {
                    OVRInput.SetControllerVibration(1, vibrationPower, OVRInput.Controller.RTouch);
                }
                else
                {
                    OVRInput.SetControllerVibration(1, vibrationPower, OVRInput.Controller.LTouch);
                }
            }
        }

        if (SceneManager.scene == Scene.play)
        {
            tableY = MouseManager.table.transform.position.y + 0.05f;
            if (!Setting.for3DoF)
            {
                transform.position = controller.position;
            }
            else
            {
                // In 3DoF mode the hammer eases toward the controller, closing 7 × deltaTime of
                // the gap each frame: about 12% per frame at 60 fps.
                transform.position += (controller.position - transform.position) * 7 * Time.deltaTime;
            }
            transform.eulerAngles = controller.eulerAngles;
            transform.Rotate(fixAngle);
            zeroYMax = tableY + 0.26f;
            zeroYMin = tableY + 0.13f;
            // per is the pivot's position in the band from 0.13 to 0.26 above tableY. For example,
            // a pivot 0.195 above gives per 0.5, so a controller roll of 20 degrees becomes 10.
            // Below the band the roll is 0; above it the controller's roll is kept.
            float per = (colPivot.transform.position.y - zeroYMin) / (zeroYMax - zeroYMin);
            if (0 < per && per < 1)
            {
                float poRotZ = controller.eulerAngles.z;
                if (180 < poRotZ)
                {
                    poRotZ -= 360;
                }
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, poRotZ * per);
            }
            else if (per < 0)
            {
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
            }

            // Moves the pivot 0.5 up the handle so the ray starts above the head; the ray length
            // adds that 0.5 back, giving 0.6 when headSize is 1.
            colPivot.transform.Translate(0, 0.5f, 0);

            RaycastHit[] ray = Physics.RaycastAll(colPivot.transform.position, -transform.up, stickHeightHalf + headHeight * HammerManager.headSize + 0.5f);
            bool tableHit = false;
            bool mouseHit = false;
            Vector3 hitPos = Vector3.zero;
            // RaycastAll returns hits in no set order. If both a table and a Mouse target are hit,
            // hitPos comes from whichever is listed last, and the table branch below is taken.
            for (int i = 0; i < ray.Length; i++)
            {
                RaycastHit rayHit = ray[i];
                if (rayHit.transform.tag == "Table")
                {
                    tableHit = true;
                    hitPos = rayHit.point;
                    // Playing idle first restarts hit from the start on each new table contact;
                    // while the head rests, hit plays on.
                    if (!prevTableHit)
                    {
                        bgAni.Play("idle");
                        bgAni.Play("hit");
                    }
                }
                else if (rayHit.transform.tag == "Mouse")
                {
                    mouseHit = true;
                    hitPos = rayHit.point;
                    Debug.Log("BossHit!");
                }
            }

            ResetColPivot();
            if (tableHit)
            {
                // If the pivot is less than 0.07 above tableY, the whole hammer is lifted by the
                // shortfall so the head rests on the table instead of passing through. For
                // example, a pivot 0.05 above is raised by 0.02.
                if (colPivot.transform.position.y < tableY + stickHeightHalf + headHeight * 0.5f)
                {
                    transform.position =
                        new Vector3(transform.position.x,
                        transform.position.y + (tableY - colPivot.transform.position.y + stickHeightHalf + headHeight * 0.5f),
                        transform.position.z);
                }
                // The head squash applies only when the controller's pitch is within 45 degrees of
                // level.
                if (controller.transform.localEulerAngles.x < 45 || controller.transform.localEulerAngles.x > 315)
                {
                    colPivot.transform.Translate(0, -stickHeightHalf, 0);
                    if (headHeight * 0.5f * HammerManager.headSize < colPivot.transform.position.y - hitPos.y)
                    {
                        // headY is the pivot-to-surface gap in head heights, times headSize. With
                        // headSize 1, a gap of 0.045 gives headY 0.75, an xz scale of 1.5 and a z
                        // scale of 0.75; a gap of 0.06 gives a scale of 1 on every axis.
                        float headY = (colPivot.transform.position.y - hitPos.y) / headHeight * HammerManager.headSize;
                        float xz = HammerManager.headSize + (1 - (headY / HammerManager.headSize / HammerManager.headSize - 0.5f) * 2);
                        b2.transform.localScale = new Vector3(xz, xz, headY / HammerManager.headSize);
                    }
                    ResetColPivot();
                }
                // A strike counts only on the first contact frame, and only if contact had been
                // lost for more than 0.05 s, because prevTableHitTime is refreshed on every
                // contact frame.
                if (!prevTableHit && prevTableHitTime + 0.05f < Time.time)
                {
                    MouseManager.hitTable[(int)handType] = true;
                    MouseManager.hitTablePos[(int)handType] = hitPos;
                    if (Time.time < hammerMaxYTime + 0.25f && 1.2f < hammerMaxY)
                    {
                        audioSourceHammerHigh.Play();
                        vibrationPower = 1;
                    }
                    else
                    {
                        // Soft strikes set the volume from the peak height: a peak of 1.0 gives
                        // 0.39, and a peak at or below 0.87 gives 0 or less.
                        audioSourceHammerLow.volume = (hammerMaxY - 0.87f) * 3;
                        audioSourceHammerLow.Play();
                        vibrationPower = 0.7f;
                    }
                    // Cleared so the next strike's peak is measured from now; the tracking at the
                    // end of Update sets it to the current pivot height in this same frame.
                    hammerMaxY = 0;
                    // A full gauge is spent only on table strikes. The skill effect fires at the
                    // strike point, and the gauge, blink and effect reset.
                    if (skillCurrentCount == HammerManager.skillCount)
                    {
                        skillEffectMgr.StartSkiilEffect(MouseManager.hitTablePos[(int)handType], HammerManager.headWidth);
                        skillCurrentCount = 0;
                        skillGaugeObj.transform.localScale = new Vector3(1, 0, 1);
                        skillMax = false;
                        skillMaxObj.SetActive(false);
                        skillEffect.SetActive(false);
                        audioSourceHammerSkill.Play();
                    }
                }
                prevTableHit = true;
                prevTableHitTime = Time.time;
            }
            else if (mouseHit)
            {
                // The same lift as for the table, but measured from the ray's hit point on the
                // Mouse target.
                if (colPivot.transform.position.y < hitPos.y + stickHeightHalf + headHeight * 0.5f)
                {
                    transform.position =
                        new Vector3(transform.position.x,
                        transform.position.y + (hitPos.y - colPivot.transform.position.y + stickHeightHalf + headHeight * 0.5f),
                        transform.position.z);
                }
                if (controller.transform.localEulerAngles.x < 45 || controller.transform.localEulerAngles.x > 315)
                {
                    colPivot.transform.Translate(0, -stickHeightHalf, 0);
                    if (headHeight * 0.5f * HammerManager.headSize < colPivot.transform.position.y - hitPos.y)
                    {
                        float headY = (colPivot.transform.position.y - hitPos.y) / headHeight * HammerManager.headSize;
                        float xz = HammerManager.headSize + (1 - (headY / HammerManager.headSize / HammerManager.headSize - 0.5f) * 2);
                        b2.transform.localScale = new Vector3(xz, xz, headY / HammerManager.headSize);
                    }
                    ResetColPivot();
                }
                // Shares prevTableHit with the table branch, so moving from the table straight
                // onto a target does not count as a new strike.
                if (!prevTableHit && prevTableHitTime + 0.05f < Time.time)
                {
                    MouseManager.hitBoss[(int)handType] = true;
                    MouseManager.hitBossPos[(int)handType] = hitPos;
                    if (Time.time < hammerMaxYTime + 0.25f && 1.2f < hammerMaxY)
                    {
                        audioSourceHammerHigh.Play();
                        vibrationPower = 1;
                    }
                    else
                    {
                        audioSourceHammerLow.volume = (hammerMaxY - 0.87f) * 3;
                        audioSourceHammerLow.Play();
                        vibrationPower = 0.7f;
                    }
                    hammerMaxY = 0;
                }
                prevTableHit = true;
                prevTableHitTime = Time.time;
            }
            else
            {
                // No contact: the head returns to full size, and the next contact can count as a
                // strike.
                b2.transform.localScale = new Vector3(HammerManager.headSize, HammerManager.headSize, HammerManager.headSize);
                prevTableHit = false;
            }

            hand.transform.position = transform.position;
            hand.transform.eulerAngles = transform.eulerAngles;
            hand.transform.Rotate(handFixAngle);
        }
        else
        {
            hand.transform.position = controller.position;
            hand.transform.eulerAngles = controller.eulerAngles;
            hand.transform.Rotate(handFixAngle);
            hand.transform.Rotate(-fixAngle);

            if (grabStart)
            {
                // The 1 s check comes first. After 1 s the scene fades to play and the grab ends;
                // before 0.75 s the pose glides; in between, the hammer is marked grabbed and
                // follows the controller.
                if (Time.time > grabTime + 1)
                {
                    SceneManager.SetFadeScene(Scene.play, 1);
                    grabStart = false;
                }
                else if (Time.time < grabTime + grabHammerMoveDuration)
                {
                    Vector3 controllerEularPlus = GetPlusVector3(controller.eulerAngles) + fixAngle;
                    if (handType == HandType.right)
                    {
                        // A linear blend by elapsed time t, with weight (0.75 − t)/0.75 on the
                        // select pose and t/0.75 on the controller. For example, at t = 0.3 the
                        // pose is 60% select pose and 40% controller; angles blend per component.
                        transform.position = (grabHammerMoveDuration - (Time.time - grabTime)) / grabHammerMoveDuration * SelectHammerScreenPosR + (Time.time - grabTime) / grabHammerMoveDuration * controller.position;
                        transform.eulerAngles = (grabHammerMoveDuration - (Time.time - grabTime)) / grabHammerMoveDuration * SelectHammerScreenAnglesR + (Time.time - grabTime) / grabHammerMoveDuration * controllerEularPlus;
                    }
                    else
                    {
                        transform.position = (grabHammerMoveDuration - (Time.time - grabTime)) / grabHammerMoveDuration * SelectHammerScreenPosL + (Time.time - grabTime) / grabHammerMoveDuration * controller.position;
                        transform.eulerAngles = (grabHammerMoveDuration - (Time.time - grabTime)) / grabHammerMoveDuration * SelectHammerScreenAnglesL + (Time.time - grabTime) / grabHammerMoveDuration * controllerEularPlus;
                    }
                }
                else
                {
                    grabedHammer = true;
                }
            }

            if (grabedHammer)
            {
                transform.position = controller.position;
                transform.eulerAngles = controller.eulerAngles;
                transform.Rotate(fixAngle);
            }
        }

        // While the gauge is full, skillMaxObj toggles on or off every 0.1 s.
        if (skillMax && skillMaxFlipTime + 0.1f < Time.time)
        {
            if (skillMaxObj.activeSelf)
            {
                skillMaxObj.SetActive(false);
            }
            else
            {
                skillMaxObj.SetActive(true);
            }

            skillMaxFlipTime = Time.time;
        }
        // Runs in every scene after the strike code, so hammerMaxY holds the highest pivot height
        // since the last reset for the next strike to check.
        if (hammerMaxY < colPivot.transform.position.y)
        {
            hammerMaxY = colPivot.transform.position.y;
            hammerMaxYTime = Time.time;
        }
    }
}
