/*
 * Plays rounds to their end and checks what the score scene shows and stores: coins paid for play
 * time, the best score kept in save.dat, and the ranking board read from the leaderboard under
 * Play.Data. The first test seeds other players' entries, pages the board, then corrupts its file.
 */
using System;
using System.IO;
using System.Linq;
using Oculus.Platform;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("scene")]
public class ScoreTests
{
    static MouseManager Mice => Play.Manager.GetComponent<MouseManager>();
    static Ranking Board => Play.Manager.GetComponent<Ranking>();

    /// <summary>Whacks one running mouse, then lets the mice take every cake.</summary>
    static void RoundScoring50()
    {
        // One hit is worth 50 points; after it nobody defends, so the mice carry off the cakes and
        // the round ends within 40 seconds.
        Play.Until(() => Mice.mouseList.Any(m => m.state == MouseManager.MouseState.run1 && !m.hasCake), 10);
        Play.Strike(Mice.mouseList.First(m => m.state == MouseManager.MouseState.run1 && !m.hasCake).obj.transform);
        Play.Until(() => SceneManager.scene == Scene.score, 40);
    }

    /// <summary>
    /// The name of the one active child of a digit glyph, or null when none is active.
    /// </summary>
    static string Digit(GameObject glyph) =>
        glyph.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).SingleOrDefault();

    [Fact]
    public void RoundEndPaysCoinsKeepsTheBestAndPostsTheScore()
    {
        Play.Start();
        Entitlements.GrantForTest();
        for (int i = 1; i <= 12; i++)
        {
            // Entries for player1 to player12 score 100 to 1200, each with i % 13 as its extra
            // bytes.
            Users.signedIn = "player" + i;
            Leaderboards.WriteEntry("Ranking", i * 100, BitConverter.GetBytes(i % 13), false);
            Engine.Step();
        }
        // Back to the machine's user name, whose 50 points will rank last of thirteen.
        Users.signedIn = Environment.UserName;
        Play.Seconds(0.2f);
        Input.PressKey(KeyCode.Space);
        Play.Seconds(1.1f);
        Play.Ui("Canvas1/SelectHammerPannel/StartBtn").GetComponent<Button>().onClick.Invoke();
        Play.Seconds(1.6f);
        RoundScoring50();

        ScoreManager score = Play.Get<ScoreManager>("Score");
        // 50 shows as n0 then n5, ones digit first, with the third glyph blank.
        Assert.Equal(new[] { "n0", "n5", null }, score.numberObjs.Take(3).Select(Digit));
        // Coins paid are the round's play time in whole seconds, rounded down.
        int paid = Mathf.FloorToInt(Mice.playTime * 1);
        Assert.Equal(paid, PlayerInfo.coins);
        Assert.Equal(50f, PlayerInfo.bestScore);
        Assert.Equal("50", File.ReadAllLines(OculusPlatformManager.cloudPath + "/save.dat")[2]);
        Text coinsText = Play.Ui("Canvas2/ScoreMenuPannel/CoinsText").GetComponent<Text>();
        Play.Seconds(1.1f);
        // 1.1 s on, the coin counter is still climbing toward the play time, with its sound
        // playing.
        Assert.True(Mice.scorePlayTime < Mice.playTime && int.Parse(coinsText.text) > 0 && Mice.audioSourceCoin.isPlaying);

        // Ten of the thirteen entries fit on the first page; player12 heads it, and its extra
        // bytes of 12 pick the Hammer12Thum sprite.
        Assert.Equal(10, Board.rankPartList.Count(r => r.rt.gameObject.activeSelf));
        Assert.Equal(new[] { "1", "player12", "1200" }, new[] { Board.rankPartList[0].rankNumText.text, Board.rankPartList[0].rankNameText.text, Board.rankPartList[0].rankScoreText.text });
        Assert.Equal("Textures/Hammer12Thum", Board.rankPartList[0].rankHammerImage.sprite.name);
        Assert.Same(Board.userImage, Board.rankPartList[0].rankUserImage.texture);
        Assert.True(Board.rightBtn.activeSelf && !Board.leftBtn.activeSelf);
        // The second page holds the other three, with the user third, and only the left button
        // remains.
        Board.rightBtn.GetComponent<Button>().OnPointerClick(null);
        Play.Seconds(0.05f);
        Assert.Equal(3, Board.rankPartList.Count(r => r.rt.gameObject.activeSelf));
        Assert.Equal(Environment.UserName, Board.rankPartList[2].rankNameText.text);
        Assert.True(!Board.rightBtn.activeSelf && Board.leftBtn.activeSelf);
        Board.leftBtn.GetComponent<Button>().OnPointerClick(null);
        Play.Seconds(0.05f);
        Assert.Equal("player12", Board.rankPartList[0].rankNameText.text);

        // A board file that cannot be read makes the board show Error without logging an
        // exception.
        File.WriteAllText(Play.Data + "/leaderboards/Ranking.txt", "not a board");
        Board.GetScoreList(0);
        Play.Seconds(0.05f);
        Assert.Equal("Error", Board.messegeText.text);
        Play.NoExceptions();
    }

    [Fact]
    public void ALowerScoreLeavesTheBestScore()
    {
        Play.ToPlay();
        RoundScoring50();
        Play.Seconds(0.6f);
        Play.Ui("Canvas2/ScoreMenuPannel/RetryBtn").GetComponent<Button>().onClick.Invoke();
        Play.Seconds(1.1f);
        Assert.Equal(Scene.play, SceneManager.scene);
        Play.Until(() => SceneManager.scene == Scene.score, 40);
        // The retried round ends at 0 with no hit, so the best score, its label and the board's
        // top row all stay at 50.
        Assert.Equal(0, Play.Get<ScoreManager>("Score").score);
        Assert.Equal(50f, PlayerInfo.bestScore);
        Assert.Equal("<size=35>BEST SCORE : </size>50", PlayerInfo.bestScoreUIText.text);
        Play.Seconds(0.1f);
        Assert.Equal("50", Board.rankPartList[0].rankScoreText.text);
    }

    [Fact]
    public void MenuLeadsToTheFirstPageOfTheBoard()
    {
        Play.ToShop();
        // Only a single entry exists, so the first page shows exactly one row and no message,
        // while the round result canvas stays hidden.
        Leaderboards.WriteEntry("Ranking", 700, BitConverter.GetBytes(3), false);
        Play.Ui("Canvas3/NaviPannel/RankingBtn").GetComponent<Button>().onClick.Invoke();
        Play.Seconds(1.1f);
        Assert.Equal(Scene.score, SceneManager.scene);
        Assert.False(Play.Ui("Canvas2").gameObject.activeSelf);
        Assert.Equal(1, Board.rankPartList.Count(r => r.rt.gameObject.activeSelf));
        Assert.Equal("700", Board.rankPartList[0].rankScoreText.text);
        Assert.False(Board.messegeText.gameObject.activeSelf);
    }
}
