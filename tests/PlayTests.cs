/*
 * Drives the built game scene through the Play helpers to check a round from the shop's start
 * button to the boss. Each test begins with Play.ToShop or Play.ToPlay, which rebuild the scene
 * and reset the game's static fields. Running finds a mouse of a type that still runs without a
 * cake. Defend uses it to strike normal mice until a condition holds. ToTheBoss builds on Defend
 * to reach the boss, noting each mouse pattern with its music and each banner on the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Mouse = MouseManager.MouseData;
using State = MouseManager.MouseState;
using Type = MouseManager.MouseType;

/// <summary>
/// The test classes in the scene collection share one game scene and its static state, so they must
/// not run at the same time.
/// </summary>
[Collection("scene")]
public class PlayTests
{
    /// <summary>
    /// These are looked up on each read, so they reach the objects of the scene that the latest
    /// Play.Start built.
    /// </summary>
    static MouseManager Mice => Play.Manager.GetComponent<MouseManager>();
    static ScoreManager Score => Play.Get<ScoreManager>("Score");
    static Hammer HammerR => Play.Get<Hammer>("HammerR");

    /// <summary>The hammer's sounds: high, low, skill, coin.</summary>
    static AudioSource Sound(int i) => HammerR.gameObject.GetComponents<AudioSource>()[i];

    /// <summary>
    /// Null when no mouse of the type is running; mice that carry a cake are left out.
    /// </summary>
    static Mouse Running(Type type) => Mice.mouseList.FirstOrDefault(m => m.type == type && m.state == State.run1 && !m.hasCake);

    /// <summary>Whacks every normal mouse that runs until the condition holds.</summary>
    static void Defend(Func<bool> until, float seconds)
    {
        // The deadline is read from Time.time, so the loop ends only as the steps and strikes
        // below advance the game clock.
        float end = Time.time + seconds;
        while (!until() && Time.time < end)
        {
            Mouse m = Running(Type.normal);
            // One frame when no normal mouse runs; otherwise Strike steps six frames, five with
            // the hammer lifted and one with its head down.
            if (m == null) Engine.Step();
            else Play.Strike(m.obj.transform);
        }
        // Checked once more so that running out of time fails the test with a message.
        Assert.True(until(), "not reached in " + seconds + " s");
    }

    [Fact]
    public void StartButtonGrabsTheHammersAndFadesIntoARound()
    {
        Play.ToShop();
        Vector3 shopPose = HammerR.transform.position;
        // A controller pose away from the shop pose, so the hammer has to travel to the hand.
        OVRInput.SetControllerPose(OVRInput.Controller.RHand, new Vector3(0.2f, -0.4f, 0.3f), Quaternion.identity);
        Play.Ui("Canvas1/SelectHammerPannel/StartBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // At this point the grab animation is expected to be playing, with the hammer at the
        // midpoint between its shop pose and the controller, within one centimetre.
        Play.Seconds(0.375f);
        Assert.True(HammerR.hand.GetComponent<Animation>().IsPlaying("ani1"));
        Vector3 halfway = (shopPose + HammerR.controller.position) * 0.5f;
        Assert.True(Vector3.Distance(halfway, HammerR.transform.position) < 0.01f);
        // 1.525 seconds after the press the round has begun, with all eight cakes on the plate.
        Play.Seconds(1.15f);
        Assert.Equal(Scene.play, SceneManager.scene);
        Assert.Equal(8, Mice.cakeList.Count(c => c.obj.activeInHierarchy && c.obj.transform.parent == MouseManager.plate.transform));
        Assert.Equal(0, Score.score);
        Play.Seconds(1f);
        // One second into the round, the timer shows minutes, seconds and hundredths, such as
        // 00:01:02.
        Assert.Matches(@"^00:01:\d\d$", Mice.playTimeUIText.text);
        Assert.Equal(HammerR.controller.position, HammerR.transform.position);
        Play.NoExceptions();
    }

    [Fact]
    public void AHitKillsOnlyWithinReach()
    {
        Play.ToPlay();
        Play.Until(() => Running(Type.normal) != null, 10);
        Mouse mouse = Running(Type.normal);
        var aside = new GameObject("Aside").transform;
        // A point 0.12 m to the side of the mouse, where the head hits the table but misses the
        // mouse.
        aside.position = mouse.obj.transform.position + new Vector3(0.12f, 0, 0);
        Play.Strike(aside);
        Assert.Equal(State.run1, mouse.state);
        Assert.Equal(0, Score.score);
        Assert.NotEmpty(Play.Get<Effect1>("EffectManager").effect1List);
        Assert.True(MouseManager.table.GetComponent<Animation>().IsPlaying("hit"));
        Assert.True(Sound(1).isPlaying);
        Engine.Step();
        Assert.True(OVRInput.GetControllerVibration(OVRInput.Controller.RTouch) > 0.5f);

        // A 0.5 m lift, then a direct hit: the kill gives 50 points, one skill count and the high
        // sound.
        Play.Strike(mouse.obj.transform, 0.5f);
        Assert.Equal(State.dead, mouse.state);
        Assert.Equal(50, Score.score);
        Assert.Equal(1, HammerR.skillCurrentCount);
        Assert.True(Sound(0).isPlaying);
        Play.NoExceptions();
    }

    [Fact]
    public void CoinMouseGivesCoinsAndTheSign()
    {
        Play.ToPlay();
        // Normal mice are struck meanwhile, so none takes a cake while the test waits up to 15
        // seconds for a coin mouse.
        Defend(() => Running(Type.coin) != null, 15);
        Mouse coin = Running(Type.coin);
        Play.Strike(coin.obj.transform);
        Assert.Equal(100f, PlayerInfo.coins);
        Assert.Equal("100", PlayerInfo.coinsUIText.text);
        Assert.True(Mice.plus100Coin.activeSelf && Sound(3).isPlaying);
        Play.Seconds(1.05f);
        Assert.False(Mice.plus100Coin.activeSelf);
    }

    [Fact]
    public void HeartMouseRestoresALostCake()
    {
        Play.ToPlay();
        Play.Until(() => Running(Type.heart) != null, 15);
        Play.Strike(Running(Type.heart).obj.transform);
        // The cake count is read right after the strike, before the restore that follows within
        // 0.55 seconds.
        int cakes = Mice.cakeCount;
        Play.Seconds(0.55f);
        Assert.Equal(cakes + 1, Mice.cakeCount);
        Assert.NotEmpty(Play.Get<Effect5>("EffectManager").effect5List);
        Assert.Contains(Mice.cakeList, c => c.mat.GetTexture("_MainTex") == Mice.cakeDiffuseHMap && c.obj.activeSelf);
    }

    [Fact]
    public void BombMouseDestroysACake()
    {
        Play.ToPlay();
        // Normal mice are kept off the cakes, so the one cake that goes missing below is the
        // bomb's.
        Defend(() => Running(Type.bomb) != null, 25);
        Assert.True(Mice.effect6.effectOn);
        Play.Seconds(0.1f);
        Assert.NotEmpty(Mice.effect6.effect6List);
        Play.Strike(Running(Type.bomb).obj.transform);
        // 0.55 s after the strike one cake is hidden; 0.5 s later the count follows and effect6 is
        // off.
        Play.Seconds(0.55f);
        Assert.Equal(7, Mice.cakeList.Count(c => c.obj.activeSelf));
        Assert.NotEmpty(Play.Get<Effect4>("EffectManager").effect4List);
        Play.Seconds(0.5f);
        Assert.Equal(7, Mice.cakeCount);
        Assert.False(Mice.effect6.effectOn);
    }

    [Fact]
    public void HelmetBreaksFirstAndFreezesTheMice()
    {
        Play.ToPlay();
        Play.Until(() => Running(Type.normal) != null, 10);
        Mouse mouse = Running(Type.normal);
        mouse.objHelmet.SetActive(true);
        Play.Strike(mouse.obj.transform);
        Assert.False(mouse.objHelmet.activeSelf);
        Assert.Equal(State.run1, mouse.state);
        Assert.NotEmpty(Play.Get<Effect7>("EffectManager").effect7List);
        // After the helmet breaks, the mouse holds still for at least 0.3 seconds and moves again
        // by 0.4.
        Vector3 frozen = mouse.obj.transform.position;
        Play.Seconds(0.3f);
        Assert.Equal(frozen, mouse.obj.transform.position);
        Play.Seconds(0.1f);
        Assert.NotEqual(frozen, mouse.obj.transform.position);
        Play.Strike(mouse.obj.transform);
        Assert.Equal(State.dead, mouse.state);
    }

    [Fact]
    public void FullGaugeFiresTheSkillRingOnTheNextTableHit()
    {
        Play.ToPlay();
        // Twenty counts fill the gauge; then the full-gauge marker blinks and the vibration
        // changes from frame to frame.
        for (int i = 0; i < 20; i++) HammerR.PlusSkillCount();
        GameObject flashing = HammerR.skillMaxObj;
        bool shown = flashing.activeSelf;
        Play.Seconds(0.12f);
        Assert.NotEqual(shown, flashing.activeSelf);
        float pulse = OVRInput.GetControllerVibration(OVRInput.Controller.RTouch);
        Engine.Step();
        Assert.NotEqual(pulse, OVRInput.GetControllerVibration(OVRInput.Controller.RTouch));

        Play.Until(() => Running(Type.normal) != null, 10);
        Mouse mouse = Running(Type.normal);
        var spot = new GameObject("Spot").transform;
        Vector3 at = mouse.obj.transform.position;
        // Halfway between the mouse and the world origin in x and z, at the mouse's height; a
        // mouse at (0.8, y, 0.4) gives (0.4, y, 0.2).
        spot.position = new Vector3(at.x / 2, at.y, at.z / 2);
        Play.Strike(spot);
        Assert.Single(Play.Get<SkillEffect>("EffectManager").skillEffectList);
        Assert.Equal(0, HammerR.skillCurrentCount);
        Assert.True(Sound(2).isPlaying);
        Play.Seconds(0.1f);
        // The ring kills the mouse within 0.1 s, and the mouse may already be back in the pool by
        // then.
        Assert.True(mouse.state == State.skillDead || mouse.state == State.pool);
        Assert.True(Score.score >= 50);
    }

    /// <summary>
    /// Joins the names of the active banner characters in order; active ones named W, A, V, E and 1
    /// give WAVE1, and none gives an empty string.
    /// </summary>
    static string Banner() => string.Concat(Play.Get<Title3DTextManager>("Title3DTextManager").textDatas
        .Where(t => t.chrObj != null && t.chrObj.activeInHierarchy).Select(t => t.chrObj.name));

    /// <summary>Defends the cakes through wave 1 until the boss runs, noting each pattern with its music, and the banners.</summary>
    static Mouse ToTheBoss(List<string> seen, HashSet<string> banners)
    {
        Play.ToPlay();
        int pattern = -1;
        Defend(() =>
        {
            banners.Add(Banner());
            // Pattern and music id are noted only on a change, so seen holds the order of the
            // patterns, each with the music it began under.
            if (Mice.createMousePattern != pattern)
            {
                pattern = Mice.createMousePattern;
                seen.Add(pattern + " " + Play.Get<BGMManager>("BGMManager").playId);
            }
            return Running(Type.boss) != null;
        }, 40);
        return Running(Type.boss);
    }

    [Fact]
    public void WavesRunInOrderToTheBossWhoDiesUnderTheHammer()
    {
        var seen = new List<string>();
        var banners = new HashSet<string>();
        Mouse boss = ToTheBoss(seen, banners);
        // Patterns 0 to 4 run under music 0, and patterns 5 and 6 run under music 1, before the
        // boss appears.
        Assert.Equal(new[] { "0 0", "1 0", "2 0", "3 0", "4 0", "5 1", "6 1" }, seen);
        Assert.Contains("WAVE1", banners);
        Assert.Contains("WARNINGExclamationMark", banners);
        Assert.True(GameObject.Find("BossInfo") != null);
        RectTransform gauge = (RectTransform)GameObject.Find("BossInfo/HP/Gauge").transform;
        // Boss strikes bring the head down to 0.15 m instead of 0.03 m; one hit shrinks the HP
        // gauge and tints the body.
        Play.Strike(boss.obj.transform, 0.3f, 0.15f);
        Assert.Equal(500f * 84 / 89, gauge.sizeDelta.x, 2);
        Assert.Equal(1f, boss.highBodyRend.material.color.r);
        Assert.Equal(0.5f, boss.highBodyRend.material.color.g);
        int score = Score.score;
        while (boss.state != State.dead) Play.Strike(boss.obj.transform, 0.3f, 0.15f);
        Assert.Equal(score + 300, Score.score);
        Assert.Equal(0, Play.Get<BGMManager>("BGMManager").playId);
        // 1.6 s later wave 2 begins at pattern 0, with its banner.
        Play.Seconds(1.6f);
        Assert.Equal(0, Mice.createMousePattern);
        Assert.Equal("WAVE2", Banner());
        Play.NoExceptions();
    }

    [Fact]
    public void BossReachingTheCentreTakesThePlateAndEndsTheRound()
    {
        Mouse boss = ToTheBoss(new List<string>(), new HashSet<string>());
        Play.Until(() => boss.hasCake, 10);
        // Once the boss has the cake, the plate hangs from its head with every cake on it.
        Assert.Same(boss.head, MouseManager.plate.transform.parent);
        Assert.All(Mice.cakeList, c => Assert.True(c.onMouse));
        Play.Until(() => Mice.cakeCount == 0, 10);
        // The cakes run out first, then the score scene follows within a second.
        Play.Until(() => SceneManager.scene == Scene.score, 1);
        Assert.True(Play.Ui("Canvas2").gameObject.activeSelf);
        Play.NoExceptions();
    }
}
