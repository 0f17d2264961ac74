/// <summary>
/// Declares two plain enums, one listing scene values and one choosing right or left hand.
/// </summary>
public enum Scene
{
    title,
    selectHammer,
    play,
    score,
    setting,
    fade
}

public enum HandType
{
    right,
    left
}
