/*
 * Holds the player's identity and progress, mostly in static fields that other classes read and
 * change. Awake finds the UI texts at fixed scene paths. SetUserInfo copies the user from
 * OculusPlatformManager and downloads the avatar. LoadPlayerInfo and SavePlayerInfo read and write
 * a line-based save.dat in the cloud storage directory. Start must size holdHammer before loading,
 * because loading only overwrites existing entries. Update runs debug actions toggled from the
 * inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Oculus;
using Oculus.Platform;

public class PlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Lets the static SavePlayerInfo reach the instance field appVersion; it is set in Awake.
    /// </summary>
    static public PlayerInfo _obj;
    public Text userNameText;
    public RawImage userImage;

    /////////////////////////////////////////////////
    ///  ID
    ///  UserName
    ///  Picture(url)
    /////////////////////////////////////////////////

    static public string deviceUID;
    static public string uID;
    static public string userName;

    public float saveFileVersion;
    public float appVersion;
    static public float coins;
    static public float bestScore;
    static public int bestWave;
    /// <summary>
    /// One ownership flag per entry of HammerManager.hammerList, in the same order.
    /// </summary>
    static public List<bool> holdHammer = new List<bool>();
    
    static public UnityEngine.UI.Text coinsUIText;
    static public UnityEngine.UI.Text bestScoreUIText;
    static public UnityEngine.UI.Text titleMessege;

    static public string hammersString;

    /// <summary>
    /// Kept so the next SetUserInfo call can dispose the previous download.
    /// </summary>
    static public WWW userImageW;

    /////////////////////////////////////////////////

    // 값 세팅
    public void SetUserInfo ()
    {
        uID = OculusPlatformManager.uID;
        userName = OculusPlatformManager.userName;
        userNameText.text = userName;
        if(userImageW != null)userImageW.Dispose();
        userImageW = new WWW(OculusPlatformManager.uPicURL);
        StartCoroutine(WaitUserImageW(userImageW));
    }

    private IEnumerator WaitUserImageW(WWW w)
    {
        // Yielding a WWW resumes the coroutine once the download has finished or failed.
        yield return w;
        if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log(w.error);
        }
        else
        {
            userImage.texture = w.texture;
        }
    }

    private void Awake()
    {
        _obj = gameObject.GetComponent<PlayerInfo>();
        userNameText = GameObject.Find("Canvases/Canvas3/NaviPannel/UserNameText").GetComponent<Text>();
        userImage = GameObject.Find("Canvases/Canvas3/NaviPannel/UserImage").GetComponent<RawImage>();
        deviceUID = SystemInfo.deviceUniqueIdentifier;
        coinsUIText = GameObject.Find("Canvases/Canvas3/NaviPannel/CoinsText").GetComponent<Text>();
        bestScoreUIText = GameObject.Find("Canvases/Canvas3/NaviPannel/BestScoreText").GetComponent<Text>();
        titleMessege = GameObject.Find("Logo/Canvas/Text").GetComponent<Text>();
        // Application.version must parse as a float, such as "1.5"; a three-part version makes
        // float.Parse throw.
        appVersion = float.Parse(UnityEngine.Application.version);
    }

    // Use this for initialization
    void Start ()
	{
		// Clears the list first so repeated runs don't append; only hammer 0 starts owned.
		holdHammer.Clear();
		for (int i = 0; i < HammerManager.hammerList.Count; i++)
        {
            if (i == 0)
                holdHammer.Add(true);
            else
                holdHammer.Add(false);
        }
    }

    static public void SetCoins (float _coins)
    {
        coins = _coins;
        coinsUIText.text = coins.ToString();
        
        // Only the highest threshold passed is unlocked on each call, and it must be strictly
        // exceeded: 12000 unlocks only "10000coins", while exactly 1000 unlocks nothing.
        if (coins > 10000)
        {
            Achievements.Unlock("10000coins");
        }
        else if (coins > 5000)
        {
            Achievements.Unlock("5000coins");
        }
        else if (coins > 1000)
        {
            Achievements.Unlock("1000coins");
        }
    }

    static public void SetBestScore(float _score)
    {
        bestScore = _score;
        bestScoreUIText.text = "<size=35>" + Language.languageList[(int)Setting.language].strs[5] + " : </size>" + bestScore.ToString();
    }

    static public void UpdateUIText()
    {
        coinsUIText.text = coins.ToString();
        bestScoreUIText.text = "<size=35>" + Language.languageList[(int)Setting.language].strs[5] + " : </size>" + bestScore.ToString();
    }

    // 플레이어 정보 불러오기
    public void LoadPlayerInfo()
    {
        // The file has one value per line: version, coins, best score, best wave, hammer flags as
        // a 0/1 string, current hammer index. This order must match SavePlayerInfo.
        if (System.IO.File.Exists(OculusPlatformManager.cloudPath + "/save.dat"))
        {
            using System.IO.FileStream fs = new System.IO.FileStream(OculusPlatformManager.cloudPath + "/save.dat", System.IO.FileMode.Open, System.IO.FileAccess.Read);
            using System.IO.StreamReader rd = new System.IO.StreamReader(fs);
            saveFileVersion = float.Parse(rd.ReadLine());
            // A file from the same or an older app version is read; a newer one is left unread,
            // and the title shows strs[20] without setting title skip.
            if (saveFileVersion <= appVersion)
            {
                // These values are parsed as whole numbers, so the saved text must be an integer
                // such as 1500.
                coins = System.Convert.ToInt32(rd.ReadLine());
                bestScore = System.Convert.ToInt32(rd.ReadLine());
                bestWave = System.Convert.ToInt32(rd.ReadLine());

                hammersString = rd.ReadLine();
                // Each character is one hammer. Characters beyond holdHammer.Count are ignored,
                // and a shorter string leaves the later hammers at their Start values; for
                // example, "101" with five hammers owns hammers 0 and 2.
                for (int i = 0; i < hammersString.Length; i++)
                {
                    if (i < holdHammer.Count)
                        holdHammer[i] = System.Convert.ToBoolean(System.Convert.ToInt32(hammersString.Substring(i, 1)));
                    else
                        break;
                }
                HammerManager.currentHammerIndex = System.Convert.ToInt32(rd.ReadLine());

                SetTitleSkip();
            }
            else
            {
                titleMessege.text = Language.languageList[(int)Setting.language].strs[20];
            }

            rd.Close();
            fs.Close();
        }
        else
        {
            // With no save yet, the stats start at zero and a fresh file is written at once.
            coins = 0;
            bestScore = 0;
            bestWave = 0;

            SavePlayerInfo();
            SetTitleSkip();
        }
        // Runs on every path, including the version mismatch, so the UI shows whatever values are
        // held.
        UpdateUIText(); 
    }

    // 플레이어 정보 저장
    static public void SavePlayerInfo ()
    {
        // FileMode.Create truncates any existing save.
        System.IO.FileStream fs = new System.IO.FileStream(OculusPlatformManager.cloudPath + "/save.dat", System.IO.FileMode.Create, System.IO.FileAccess.Write);
        System.IO.StreamWriter wr = new System.IO.StreamWriter(fs);
        // Writes the running app version, so a file saved here passes the version check on the
        // same build.
        wr.WriteLine(_obj.appVersion);
        wr.WriteLine(coins.ToString());
        wr.WriteLine(bestScore.ToString());
        wr.WriteLine(bestWave.ToString());

        // Rebuilt from holdHammer each time; for example, [true, false, true] becomes "101".
        hammersString = "";
        for (int i = 0; i < holdHammer.Count; i++)
        {
            if (holdHammer[i])
                hammersString += "1";
            else
                hammersString += "0";
        }
        wr.WriteLine(hammersString);
        wr.WriteLine(HammerManager.currentHammerIndex.ToString());
        wr.Close();
        fs.Close();
    }

    public void SetTitleSkip()
    {
        titleMessege.text = Language.languageList[(int)Setting.language].strs[1];
        SceneManager.titleSkip = true;
    }
	
	void Update ()
	{
		// Each debug flag is cleared after it acts, so ticking it in the inspector runs the action
		// once.
		if (showPlayerInfo)
        {
            // Reads PlayerPrefs, not save.dat.
            Debug.Log("coins - " + PlayerPrefs.GetFloat("coins"));
            Debug.Log("bestScore - " + PlayerPrefs.GetFloat("bestScore"));
            for (int i = 0; i < holdHammer.Count; i++)
            {

                Debug.Log(PlayerPrefs.GetInt("holdHammer" + i) == 1 ? true : false);
            }
            showPlayerInfo = false;
        }

        if (savePlayerInfo)
        {
            SavePlayerInfo();
            savePlayerInfo = false;
        }
        
        if (delPlayerInfo)
        {
            // Clears only PlayerPrefs; save.dat stays as it is.
            PlayerPrefs.DeleteAll();
            delPlayerInfo = false;
        }

        if (plus1000Coins)
        {
            // Goes through SetCoins so the text and achievements update; the new total is not
            // saved here.
            SetCoins(coins + 1000);
            plus1000Coins = false;
        }
    }

    public bool showPlayerInfo;
    public bool savePlayerInfo;
    public bool delPlayerInfo;
    public bool plus1000Coins;
}
