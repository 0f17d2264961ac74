/*
 * Runs the platform start-up chain as a series of callbacks. Start initialises the platform and
 * asks for an entitlement check. On success, it fetches the logged-in user and stores the name, ID
 * and picture URL in static fields for PlayerInfo. It then asks for the user's cloud storage
 * directory and stores it in cloudPath before PlayerInfo loads the save file. The title message
 * shows a localised string at each stage, and any failure stops the chain at that step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Oculus;


public class OculusPlatformManager : MonoBehaviour
{
    static public string userName;
    static public string uID;
    static public string uPicURL;

	void Start ()
	{
        // Found here, before any callback can use it.
        playerInfo = GameObject.Find ("GameManager").GetComponent<PlayerInfo>();
        Oculus.Platform.Core.AsyncInitialize("YOUR_OCULUS_APP_ID");
        Oculus.Platform.Entitlements.IsUserEntitledToApplication().OnComplete(EntitlementCallback);
        PlayerInfo.titleMessege.text = Language.languageList[(int)Setting.language].strs[16];
    }

    void EntitlementCallback (Oculus.Platform.Message msg)
    {
        if (msg.IsError) 
        {
            Debug.LogError ("You are NOT entitled to use this app.");
            // The chain ends here, so no user info is set and no save is loaded.
            PlayerInfo.titleMessege.text = Language.languageList[(int)Setting.language].strs[19];
        }
        else 
        {
            Debug.Log ("You are entitled to use this app.");
            Oculus.Platform.Users.GetLoggedInUser().OnComplete(GetLoggedInUserCallback);
        }
    }

    void GetLoggedInUserCallback (Oculus.Platform.Message<Oculus.Platform.Models.User> msg)
    {
        if (msg.IsError)
        {
            Debug.LogError ("Could not get the logged-in user.");
            // Leaves the static user fields unset and never asks for the storage path, so no save
            // is loaded.
            return;
        }
        userName = msg.Data.OculusID;
        uID = msg.Data.ID.ToString();
        uPicURL = msg.Data.ImageURL;

        uID = uID.Replace("*","＊").Replace(",","¸");

        Debug.Log(userName);
        Debug.Log(uID);
        Debug.Log(uPicURL);

        PlayerInfo.titleMessege.text = Language.languageList[(int)Setting.language].strs[17];

        // SetUserInfo reads the static fields assigned just above, so it must come after them.
        playerInfo.SetUserInfo ();

        Oculus.Platform.CloudStorage2.GetUserDirectoryPath().OnComplete(GetCloudStoragePathCallBack);
    }

    void GetCloudStoragePathCallBack (Oculus.Platform.Message<string> msg)
    {
        if (msg.IsError)
        {
            Debug.LogError ("Could not get the cloud storage path.");
            return;
        }
        // Must be set before LoadPlayerInfo, which builds the save file path from it.
        cloudPath = msg.GetString();
        playerInfo.LoadPlayerInfo();
    }

    public string dummyUserName = "";
    public string dummyUID = "";

    static public string cloudPath;
    public PlayerInfo playerInfo;

    void Update ()
    {
        
    }
}
