using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("scene")]
public class ComponentTests
{
    /// <summary>
    /// Makes an object named after T with the listed components added ahead of T, then returns its
    /// T, so the listed siblings already exist when T is added.
    /// </summary>
    static T Placed<T>(params System.Type[] with) where T : Component =>
        new GameObject(typeof(T).Name, with.Append(typeof(T)).ToArray()).GetComponent<T>();

    [Fact]
    public void HapticTestShowsTheConfigAndPlaysItsClipOnEachHand()
    {
        Play.Start();
        var go = new GameObject("Haptics");
        go.SetActive(false);
        var haptics = go.AddComponent<OVRHapticTest>();
        var envelope = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        // The private envelope is set through reflection while the object is inactive, so it is in
        // place before the object is activated on the next line.
        typeof(OVRHapticTest).GetField("_ampEnv", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(haptics, envelope);
        go.SetActive(true);
        Assert.Equal("1\n256\n20\n320\n1\n", Play.Get<TextMesh>("DebugText").text);
        // A press of the left hand trigger must reach only the left channel; the right channel
        // must get the very same clip object once its own trigger is pressed.
        OVRInput.PressButton(OVRInput.Button.PrimaryHandTrigger);
        Engine.Step();
        OVRHapticsClip clip = OVRHaptics.LeftChannel.preempted;
        Assert.Equal(160, clip.Count);
        // The cast truncates: 0.95 × 255 = 242.25 gives 242.
        Assert.Equal((byte)(0.95f * 255), clip.Samples[8]);
        Assert.Equal(0, clip.Samples[24]);
        Assert.Null(OVRHaptics.RightChannel.preempted);
        OVRInput.PressButton(OVRInput.Button.SecondaryHandTrigger);
        Engine.Step();
        Assert.Same(clip, OVRHaptics.RightChannel.preempted);
    }

    [Fact]
    public void UrlImageLoadsTheNewestAndKeepsItOnError()
    {
        Play.Start();
        var image = Placed<URLImage>(typeof(RawImage));
        File.WriteAllBytes(Play.Data + "/a.png", new byte[] { 1 });
        File.WriteAllBytes(Play.Data + "/b.png", new byte[] { 2 });
        // Both loads start before any step, so the check after the step shows that the later URL
        // wins.
        image.SetURLImage("file://" + Play.Data + "/a.png");
        image.SetURLImage("file://" + Play.Data + "/b.png");
        Engine.Step();
        Texture shown = image.rawImage.texture;
        Assert.Equal(new byte[] { 2 }, ((Texture2D)shown).bytes);
        // A load that fails must leave the texture shown before in place and log a line naming the
        // file.
        image.SetURLImage("file://" + Play.Data + "/missing.png");
        Engine.Step();
        Assert.Same(shown, image.rawImage.texture);
        Assert.Contains(Play.Log, l => l.text.Contains("missing.png"));
    }

    [Fact]
    public void SmallAnimatorsFollowTheClock()
    {
        Play.Start();
        var text = Placed<AutoResizeTextWidth>(typeof(RectTransform), typeof(Text));
        text.r.sizeDelta = new Vector2(10, 30);
        text.t.text = "HELLO";
        var mover = Placed<TransformAni>();
        mover.aniPos = new Vector3(0, 1, 0);
        mover.aniAngles = new Vector3(0, 90, 0);
        var scroller = Placed<UVAni>(typeof(Renderer));
        scroller.aniVector = new Vector2(0.5f, 0);
        // Each expectation is a rate times 1.5 s: y 1 × 1.5 = 1.5, angle 90 × 1.5 = 135, offset
        // 0.5 × 1.5 = 0.75; the 35 is the stub Text's preferredWidth, 5 letters × font size 14 ×
        // 0.5, with the height 30 kept.
        Play.Seconds(1.5f);
        Assert.Equal(new Vector2(35, 30).ToString(), text.r.sizeDelta.ToString());
        Assert.Equal(1.5f, mover.transform.localPosition.y, 2);
        Assert.Equal(135f, mover.transform.localEulerAngles.y, 1);
        Assert.Equal(0.75f, scroller.GetComponent<Renderer>().material.mainTextureOffset.x, 2);
    }

    [Fact]
    public void LookAtCamFacesTheRenderingCameraWithItsRoll()
    {
        Play.Start();
        var sprite = Placed<LookAtCam>(typeof(Renderer));
        // Read before any step, so the offset has to be set as soon as the component is added.
        Vector2 offset = sprite.GetComponent<Renderer>().material.GetTextureOffset("_SecondTex");
        float a = sprite.angle * Mathf.PI / 180;
        Assert.Equal(-Mathf.Sin(a) * 0.1f, offset.x, 4);
        Assert.Equal(-Mathf.Sin(a + Mathf.PI / 2) * 0.1f, offset.y, 4);
        Engine.Step();
        Quaternion expected = Camera.main.transform.rotation * Quaternion.Euler(0, 0, sprite.angle);
        // Two directions are compared instead of the quaternions, since q and -q give the same
        // rotation and would fail a direct comparison; text comparison also rounds away float
        // noise.
        Assert.Equal((expected * Vector3.forward).ToString(), (sprite.transform.rotation * Vector3.forward).ToString());
        Assert.Equal((expected * Vector3.up).ToString(), (sprite.transform.rotation * Vector3.up).ToString());
    }

    [Fact]
    public void LanguageTextRefreshesWhenEnabledAndOnASwitch()
    {
        Play.Start();
        var go = new GameObject("Label", typeof(Text));
        go.SetActive(false);
        LanguageText label = go.AddComponent<LanguageText>();
        // The id and the language switch both happen while the object is inactive, so the text can
        // only be right if it is refreshed on activation.
        label.id = 9;
        Play.Manager.GetComponent<Language>().NextLanguage();
        go.SetActive(true);
        Assert.Equal("설정", go.GetComponent<Text>().text);
        // No step follows, so the switch itself must update the label.
        Play.Manager.GetComponent<Language>().PrevLanguage();
        Assert.Equal("SETTING", go.GetComponent<Text>().text);
    }

    [Fact]
    public void BgmFadesOneTrackInAndTheOthersOut()
    {
        Play.Start();
        BGMManager bgm = Play.Get<BGMManager>("BGMManager");
        // The halfway checks take a range because the clock moves in whole steps.
        Play.Seconds(1.1f);
        bgm.PlayBGM(1);
        Play.Seconds(0.5f);
        Assert.InRange(bgm.bgms[1].source.volume, 0.45f, 0.55f);
        Assert.InRange(bgm.bgms[0].source.volume, 0.45f, 0.55f);
        Play.Seconds(0.6f);
        Assert.False(bgm.bgms[0].source.isPlaying);
        Assert.Equal(1f, bgm.bgms[1].source.volume);
        bgm.PlayBGM(-1);
        Play.Seconds(1.1f);
        Assert.All(bgm.bgms, b => Assert.False(b.source.isPlaying));
    }

    [Fact]
    public void ScoreDigitsRedrawOnlyWhatChanged()
    {
        Play.Start();
        Engine.Step();
        ScoreManager score = Play.Get<ScoreManager>("Score");
        score.setNumberObjs(1234);
        // Name of the one active child under digit i, or null when none is active; index 0 is the
        // lowest digit, so 1234 reads n4, n3, n2 upward.
        string Glyph(int i) => score.numberObjs[i].transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).SingleOrDefault();
        Assert.Equal(new[] { "n4", "n3", "n2", "rest", "n1", null }, Enumerable.Range(0, 6).Select(Glyph));
        Play.Seconds(0.3f);
        // Only the lowest digit changes from 1234 to 1235, so only it may show the new glyph and
        // play its clip.
        score.setNumberObjs(1235);
        Assert.Equal("n5", Glyph(0));
        Assert.True(score.numberObjs[0].GetComponent<Animation>().IsPlaying("apear"));
        Assert.False(score.numberObjs[1].GetComponent<Animation>().IsPlaying("apear"));
    }

    [Fact]
    public void Title3DTextShowsLettersOneByOneOrAllAtOnce()
    {
        Play.Start();
        Engine.Step();
        Transform parent = new GameObject("Board").transform;
        var letters = Play.Get<Title3DTextManager>("Title3DTextManager").textDatas;
        int Shown() => letters.Count(l => l.chrObj != null && l.chrObj.activeInHierarchy);
        // With 0 as the last argument, the three letters appear over time: one after the first
        // step, all three 0.25 s later. With 1, further down, both letters show with no step at
        // all.
        Title3DTextManager.ShowText("GO!", Vector3.zero, Vector3.zero, Vector3.one, parent, 0.1f, 0);
        Engine.Step();
        Assert.Equal(1, Shown());
        Play.Seconds(0.25f);
        Assert.Equal(3, Shown());
        // A new text replaces the old one, so only its 2 letters are shown.
        Title3DTextManager.ShowText("OK", Vector3.zero, Vector3.zero, Vector3.one, parent, 0.1f, 0);
        Play.Seconds(0.25f);
        Assert.Equal(2, Shown());
        Title3DTextManager.HideText();
        Play.Seconds(1f);
        Assert.Equal(0, Shown());
        Title3DTextManager.ShowText("OK", Vector3.zero, Vector3.zero, Vector3.one, parent, 0.1f, 1);
        Assert.Equal(2, Shown());
        Title3DTextManager.HideText();
        Assert.Equal(0, Shown());
    }

    [Fact]
    public void PlayerInfoDebugFlagsActOnceOnTheNextFrame()
    {
        Play.Start();
        Oculus.Platform.Entitlements.GrantForTest();
        Play.Seconds(0.2f);
        PlayerInfo info = Play.Manager.GetComponent<PlayerInfo>();
        PlayerPrefs.SetInt("x", 1);
        // Three flags go up in one frame and the save flag one step later; by the end every flag
        // must be back to false, so each acted once.
        info.plus1000Coins = info.delPlayerInfo = info.showPlayerInfo = true;
        Engine.Step();
        info.savePlayerInfo = true;
        Engine.Step();
        Engine.Step();
        Assert.Equal(1000f, PlayerInfo.coins);
        // The coins are read back from the second line of the save file under the cloud path.
        Assert.Equal("1000", File.ReadAllLines(OculusPlatformManager.cloudPath + "/save.dat")[1]);
        Assert.False(PlayerPrefs.HasKey("x"));
        Assert.Contains(Play.Log, l => l.text == "coins - 0");
        Assert.False(info.plus1000Coins || info.savePlayerInfo || info.delPlayerInfo || info.showPlayerInfo);
    }
}
