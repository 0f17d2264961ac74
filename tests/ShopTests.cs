/*
 * Drives the hammer shop: laser clicks on its buttons, stepping through the hammers with
 * wrap-around at both ends, and the materials each hammer puts on the model. It also covers buying
 * with coins, handing the laser between hands, and 3DoF mode with only the dominant hand. One test
 * loads the scene a second time without Play.Start.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("scene")]
public class ShopTests
{
    static HammerManager Shop => Play.Manager.GetComponent<HammerManager>();
    static Transform Button(string name) => Play.Ui("Canvas1/SelectHammerPannel/" + name);

    [Fact]
    public void LaserClickOnNextShowsTheNextHammer()
    {
        Play.ToShop();
        Assert.Equal("SQUEAKY HAMMER", Shop.hammerText.text);
        // Click aims the right laser at the button, then pulls and releases the trigger across
        // three 0.05 s waits.
        Play.Click(OVRInput.Controller.RHand, Button("NextBtn"));
        Assert.True(GameObject.Find("Pointer") != null);
        Assert.Equal(1, HammerManager.currentHammerIndex);
        Assert.Equal("LIGHT GREEN HAMMER", Shop.hammerText.text);
        Assert.Equal("SIZE : 1.1", Shop.hammerSizeText.text);
        Assert.Equal("POWER : 1.2", Shop.hammerPowerText.text);
        Assert.Equal("19", Shop.skillText.text);
        Assert.Equal("2", Shop.hammerCoinsText.text);
        // Hammer 1 is not owned at first, so its lock and 1000-coin buy button show in place of
        // the start button.
        Assert.True(Shop.lockIcon.activeSelf && Shop.buyButton.activeSelf && !Shop.startButton.activeSelf);
        Assert.Equal("1000", Shop.buyButtonText.text);
        Play.NoExceptions();
    }

    [Fact]
    public void PrevAndNextWrapAndSwapTheMaterials()
    {
        Play.ToShop();
        HammerManager shop = Shop;
        // Prev from hammer 0 wraps to 12, the last of 13; the gold hammer puts the untextured
        // metal material on both renderers.
        shop.SelectPrevHammer();
        Assert.Equal(12, HammerManager.currentHammerIndex);
        Assert.Equal("GOLD HAMMER", shop.hammerText.text);
        Assert.Same(shop.matMetal, shop.rendR.sharedMaterial);
        Assert.Same(shop.matMetal, shop.rendLB2.sharedMaterial);
        Assert.Null(shop.matMetal.mainTexture);
        Assert.Equal(0.85f, shop.matMetal.color.g);
        shop.SelectNextHammer();
        Assert.Equal(0, HammerManager.currentHammerIndex);
        Assert.Same(shop.mat, shop.rendL.sharedMaterial);
        Assert.Equal("Textures/Hammer0", shop.mat.mainTexture.name);
        Assert.True(shop.startButton.activeSelf && !shop.lockIcon.activeSelf);
        // Three Prevs from 0 go to 12, 11 and 10.
        shop.SelectPrevHammer();
        shop.SelectPrevHammer();
        shop.SelectPrevHammer();
        Assert.Equal("Textures/Hammer10", shop.mat.mainTexture.name);
        Assert.Equal(Color.white.r, shop.gaugeMat.color.r);

        // The scene loaded again, with the static lists as the first load left them.
        Engine.Reset();
        GameScene.Build();
        Engine.Begin();
        Oculus.Platform.Entitlements.GrantForTest();
        Play.Seconds(0.2f);
        // The index is static and still 10 from above, so it is set back to 0 before Prev.
        HammerManager.currentHammerIndex = 0;
        Shop.SelectPrevHammer();
        Assert.Equal("GOLD HAMMER", Shop.hammerText.text);
        // Still 13 ownership flags after the second load, one per hammer.
        Assert.Equal(13, PlayerInfo.holdHammer.Count);
        Play.NoExceptions();
    }

    [Fact]
    public void BuyingTakesThePriceOrShowsTheMessage()
    {
        Play.ToShop();
        HammerManager shop = Shop;
        // 1500 coins against the 1000 price leave 500.
        PlayerInfo.SetCoins(1500);
        shop.SelectNextHammer();
        Play.Click(OVRInput.Controller.RHand, Button("BuyBtn"));
        Assert.Equal(500f, PlayerInfo.coins);
        Assert.True(PlayerInfo.holdHammer[1]);
        // The fifth line of save.dat holds one flag per hammer, 13 in all, with hammers 0 and 1
        // now owned.
        Assert.Equal("1100000000000", File.ReadAllLines(OculusPlatformManager.cloudPath + "/save.dat")[4]);
        Assert.Equal("500", PlayerInfo.coinsUIText.text);
        Assert.True(shop.hammerText.GetComponent<AudioSource>().isPlaying);
        Assert.NotEmpty(Play.Get<Effect3>("EffectManager").effect3List);
        Assert.True(shop.startButton.activeSelf && !shop.buyButton.activeSelf);

        shop.SelectNextHammer();
        // With 500 coins left, buying hammer 2 fails: coins and ownership stay, the lock sounds,
        // and the message shows for about a second.
        shop.BuyHammer();
        Assert.Equal(500f, PlayerInfo.coins);
        Assert.False(PlayerInfo.holdHammer[2]);
        Assert.True(shop.lockIcon.GetComponent<AudioSource>().isPlaying);
        Assert.True(shop.msgWindow.activeSelf);
        Play.Seconds(1.05f);
        Assert.False(shop.msgWindow.activeSelf);
        Play.NoExceptions();
    }

    [Fact]
    public void PullingTheOtherTriggerHandsTheLaserOver()
    {
        Play.ToShop();
        Transform laser = GameObject.Find("CameraRig/RightHand/Laser").transform;
        // A full pull and release of the left trigger hands the UI to the left hand and moves the
        // laser under it.
        OVRInput.SetAxis(OVRInput.RawAxis1D.LIndexTrigger, 1f);
        Play.Seconds(0.05f);
        OVRInput.SetAxis(OVRInput.RawAxis1D.LIndexTrigger, 0f);
        Play.Seconds(0.05f);
        Assert.Equal(HandType.left, SceneManager.currentUIHand);
        Assert.Equal("LeftHand", laser.parent.name);
        Play.Click(OVRInput.Controller.LHand, Button("NextBtn"));
        Assert.Equal(1, HammerManager.currentHammerIndex);
    }

    [Fact]
    public void In3DoFOnlyTheDominantHandIsUsed()
    {
        // Set after Play.Start has restored static fields and built the scene but before
        // Engine.Begin, so the game begins in 3DoF with a left dominant hand.
        Play.Start(null, () =>
        {
            Setting.for3DoF = true;
            OVRInput.dominantHand = OVRInput.Handedness.LeftHanded;
        });
        Play.Seconds(0.1f);
        Assert.Null(GameObject.Find("CameraRig/RightHand"));
        Assert.Equal(HandType.left, SceneManager.currentUIHand);
        Assert.Equal("LeftHand", GameObject.Find("Laser").transform.parent.name);

        Play.PastTitle();
        Play.StartRound();
        Assert.Equal(Scene.play, SceneManager.scene);
        Transform hand = GameObject.Find("CameraRig/LeftHand").transform;
        // During the round the held hand keeps its local position, compared as strings to allow
        // for float noise.
        Vector3 held = hand.localPosition;
        Play.Seconds(0.5f);
        Assert.Equal(held.ToString(), hand.localPosition.ToString());
    }
}
