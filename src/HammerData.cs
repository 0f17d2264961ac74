using UnityEngine;

/// <summary>
/// Per-hammer stats; headSize and skillCount are read from HammerManager's static fields while
/// playing.
/// </summary>
public class HammerData
{
    public float headSize;
    public float power;
    public int skillCount;
    public float getCoins;
    public Color gaugeColor;
    public int price;
    public bool metal;
    public Color metalColor;
}
