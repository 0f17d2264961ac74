/*
 * Checks the settings menu: resolution and language choices that wrap at each end, and the
 * vibration switch. It also checks that saved choices come back when the game starts again in the
 * same Play.Data folder. Other tests cover the first-start language taken from the UI culture,
 * relabelling after a switch, and recentring.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

[Collection("scene")]
public class SettingTests
{
    /// <summary>
    /// Invokes the button's onClick handlers directly, without the laser.
    /// </summary>
    static void Click(string path) => Play.Ui(path).GetComponent<Button>().onClick.Invoke();
    static string Text(string path) => Play.Ui(path).GetComponent<Text>().text;

    [Fact]
    public void SettingsWrapAndAreReadBackAtTheNextStart()
    {
        Play.ToShop();
        Click("Canvas3/NaviPannel/SettingBtn");
        Play.Seconds(1.1f);
        Assert.Equal(Scene.setting, SceneManager.scene);
        Assert.True(Play.Ui("Canvas1/SettingPannel").gameObject.activeSelf && !Play.Ui("Canvas1/SelectHammerPannel").gameObject.activeSelf);
        // 1.5X is the last resolution: Next wraps to 0.75X, and from there Prev goes to 1.5X and
        // then 1X.
        Assert.Equal("1.5X", Text("Canvas1/SettingPannel/ResolutionTab/Text"));
        Click("Canvas1/SettingPannel/ResolutionTab/NextBtn");
        Assert.Equal("0.75X", Text("Canvas1/SettingPannel/ResolutionTab/Text"));
        Assert.Equal(0.75f, XRSettings.eyeTextureResolutionScale);
        Click("Canvas1/SettingPannel/ResolutionTab/PrevBtn");
        Click("Canvas1/SettingPannel/ResolutionTab/PrevBtn");
        Assert.Equal("1X", Text("Canvas1/SettingPannel/ResolutionTab/Text"));
        Click("Canvas1/SettingPannel/ViberationTab/Btn");
        Assert.Equal("OFF", Text("Canvas1/SettingPannel/ViberationTab/Text"));
        Click("Canvas1/SettingPannel/LanguageTab/PrevBtn");
        Assert.Equal("日本語", Text("Canvas1/SettingPannel/LanguageTab/Text"));

        // Play.Start with the same folder keeps the saved files, so 1X, vibration off and Japanese
        // come back.
        Play.Start(Play.Data);
        Play.Seconds(0.1f);
        Assert.Equal(1f, XRSettings.eyeTextureResolutionScale);
        Assert.Equal(0, Setting.viberation);
        Assert.Equal(LanguageType.japanese, Setting.language);
        Assert.Equal("1X", Play.Manager.GetComponent<Setting>().resolutionText.text);
    }

    [Fact]
    public void LanguageSwitchChangesLabelsLogoAndHammerName()
    {
        Play.ToShop();
        Click("Canvas3/NaviPannel/SettingBtn");
        Play.Seconds(1.1f);
        Click("Canvas1/SettingPannel/LanguageTab/NextBtn");
        Assert.Equal("한국어", Text("Canvas1/SettingPannel/LanguageTab/Text"));
        Assert.Equal("랭킹", Text("Canvas3/NaviPannel/RankingBtn/Text"));
        // The best score label is rebuilt in the new language, keeping the same score.
        Assert.Equal("<size=35>최고 점수 : </size>0", PlayerInfo.bestScoreUIText.text);
        Click("Canvas1/SettingPannel/TitleBtn");
        Play.Seconds(1.1f);
        Assert.Equal(Scene.title, SceneManager.scene);
        Assert.True(GameObject.Find("Logo/ko") != null && GameObject.Find("Logo/en") == null);
        Input.PressKey(KeyCode.Space);
        Play.Seconds(1.1f);
        Assert.Equal("뿅망치", Play.Manager.GetComponent<HammerManager>().hammerText.text);
        Assert.Equal("시작!", Text("Canvas1/SelectHammerPannel/StartBtn/Text"));
    }

    [Fact]
    public void FirstStartTakesTheMachinesLanguage()
    {
        // beforeBegin runs after Play.Start has set en-US and before Engine.Begin, so the fresh
        // folder starts under a Korean UI culture.
        Play.Start(null, () => CultureInfo.CurrentUICulture = new CultureInfo("ko-KR"));
        Play.Seconds(0.1f);
        Assert.Equal(LanguageType.korean, Setting.language);
        Assert.True(GameObject.Find("Logo/ko") != null);
        // No entitlement is granted here, unlike in Play.PastTitle, so the logo text shows the
        // failed check in Korean.
        Assert.Equal("오큘러스 권한 검사 실패.", Play.Get<Text>("Logo/Canvas/Text").text);
    }

    [Fact]
    public void RecentreReplacesTheCameraForTheScreen()
    {
        Play.ToShop();
        Transform rig = GameObject.Find("CameraRig").transform;
        GameObject.Find("CameraRig/Camera").transform.localPosition = new Vector3(0.1f, 0.2f, 0);
        OVRManager.display.RecenterPose();
        // Compared as printed strings, so float error below the printed precision does not fail
        // the test.
        Assert.Equal(new Vector3(-0.1f, 1.55f, -1.25f).ToString(), rig.position.ToString());
    }
}
