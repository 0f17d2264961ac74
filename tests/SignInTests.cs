/*
 * Tests the signed-in start and how the game reads its save file. Each test starts a scene with
 * the entitlement granted and reads or writes save.dat in the cloud path. A first start writes a
 * default save, and any button then fades the screen to the hammer-select scene. A save whose
 * first line is 1 restores coins, best score and wave, owned hammers, the chosen hammer and the
 * user picture. A save whose first line is 2 is not loaded, and the title stays.
 */
using System.IO;
using Oculus.Platform;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("scene")]
public class SignInTests
{
    /// <summary>
    /// Status text on the title logo, used for the prompt and for error messages.
    /// </summary>
    static Text TitleText => Play.Get<Text>("Logo/Canvas/Text");
    /// <summary>
    /// Looks up a child of the navigation panel on the third canvas by its path.
    /// </summary>
    static Transform Navi(string name) => GameObject.Find("Canvases").transform.Find("Canvas3/NaviPannel/" + name);

    /// <summary>A start behind the granted entitlement, run until the save is read.</summary>
    static void SignedInStart(string data = null)
    {
        // A null data argument starts fresh; passing Play.Data restarts on the directory an
        // earlier start wrote.
        Play.Start(data);
        Entitlements.GrantForTest();
        Play.Seconds(0.2f);
    }

    [Fact]
    public void FirstStartWritesAZeroSaveAndAnyKeyFadesToTheShop()
    {
        SignedInStart();
        Assert.Equal(Users.signedIn, PlayerInfo.userName);
        Assert.Contains(Play.Log, l => l.text == "Empty URL");
        string[] save = File.ReadAllLines(OculusPlatformManager.cloudPath + "/save.dat");
        // Fresh save: version, coins, best score, best wave, one hammer-ownership flag per digit
        // with only the first set, and hammer index 0.
        Assert.Equal(new[] { "1", "0", "0", "0", "1000000000000", "0" }, save);
        Assert.Equal("PRESS ANY BUTTON TO CONTINUE.", TitleText.text);

        Renderer fade = Play.Get<Renderer>("CameraRig/Camera/Fade");
        Input.PressKey(KeyCode.JoystickButton0);
        Play.Seconds(0.25f);
        // At 0.25 s the fade is about half dark and the scene is still the title; by 0.52 s it has
        // switched scenes nearly opaque, then clears within the next 0.5 s.
        Assert.InRange(fade.material.color.a, 0.4f, 0.6f);
        Assert.Equal(Scene.title, SceneManager.scene);
        Play.Seconds(0.27f);
        Assert.Equal(Scene.selectHammer, SceneManager.scene);
        Assert.InRange(fade.material.color.a, 0.9f, 1f);
        Play.Seconds(0.5f);
        Assert.Equal(0f, fade.material.color.a);
        Play.NoExceptions();
    }

    [Fact]
    public void SaveOfThisVersionIsReadBackWithThePicture()
    {
        SignedInStart();
        string data = Play.Data;
        File.WriteAllLines(OculusPlatformManager.cloudPath + "/save.dat", new[] { "1", "1500", "3200", "4", "1010000000000", "2" });
        Directory.CreateDirectory(data + "/pictures");
        File.WriteAllBytes(data + "/pictures/" + Users.signedIn + ".png", new byte[] { 1, 2, 3 });

        SignedInStart(data);
        Assert.Equal(1500f, PlayerInfo.coins);
        Assert.Equal(4, PlayerInfo.bestWave);
        // The digits 1,0,1,0 of the fifth line become ownership flags for the first four hammers.
        Assert.Equal(new[] { true, false, true, false }, PlayerInfo.holdHammer.GetRange(0, 4));
        Assert.Equal(2, HammerManager.currentHammerIndex);
        Assert.Equal("1500", Navi("CoinsText").GetComponent<Text>().text);
        Assert.Equal("<size=35>BEST SCORE : </size>3200", Navi("BestScoreText").GetComponent<Text>().text);
        Assert.Equal(Users.signedIn, Navi("UserNameText").GetComponent<Text>().text);
        var picture = (Texture2D)Navi("UserImage").GetComponent<RawImage>().texture;
        Assert.Equal(new byte[] { 1, 2, 3 }, picture.bytes);
        Assert.True(SceneManager.titleSkip);
    }

    [Fact]
    public void SaveOfANewerVersionIsNotReadAndTheTitleStays()
    {
        SignedInStart();
        // Version 2 is above the supported 1, so coins stay at 0.
        File.WriteAllLines(OculusPlatformManager.cloudPath + "/save.dat", new[] { "2", "1500", "3200", "4", "11", "1" });
        SignedInStart(Play.Data);
        Assert.Equal(0f, PlayerInfo.coins);
        Assert.Equal("PLEASE UPADATE THE APP.", TitleText.text);
        Input.PressKey(KeyCode.Space);
        // Even 1.2 s after a key press the scene does not leave the title.
        Play.Seconds(1.2f);
        Assert.Equal(Scene.title, SceneManager.scene);
    }
}
