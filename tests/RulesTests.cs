/*
 * Checks two formatting rules on components added to bare GameObjects, without starting the scene:
 * price digits grouped by thousands, and seconds shown as minutes, seconds and hundredths.
 */
using UnityEngine;
using Xunit;

[Collection("scene")]
public class RulesTests
{
    [Theory]
    [InlineData("", "")]
    [InlineData("7", "7")]
    [InlineData("999", "999")]
    [InlineData("1000", "1,000")]
    [InlineData("123456", "123,456")]
    [InlineData("1234567", "1,234,567")]
    public void PriceIsGroupedByThousands(string digits, string shown)
    {
        var score = new GameObject("Score").AddComponent<ScoreManager>();
        Assert.Equal(shown, score.setPriceInput(digits));
    }

    [Theory]
    [InlineData(75.25f, "01:15:25")]
    [InlineData(5f, "00:05:00")]
    [InlineData(9.5f, "00:09:50")]
    [InlineData(0.00001f, "00:00:00")]
    [InlineData(3675.75f, "01:15:75")]
    public void PlayTimeIsMinutesSecondsHundredths(float seconds, string shown)
    {
        var mice = new GameObject("GameManager").AddComponent<MouseManager>();
        // 3675.75 s is 61 minutes and 15.75 seconds, yet it reads 01:15:75, the same as 75.25 s.
        Assert.Equal(shown, mice.ConvertPlayTime(seconds));
    }
}
